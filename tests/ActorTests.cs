/*
 * These tests build missions through Load, whose script adds timeline commands and actors to the
 * scenes it names, then step the engine and check what the scene's TimeManager clock has done to
 * them. Each point is a MissionScene timeline object with a time. A tank, wing diver, citizen or
 * ranger follows its points, and explosions and knock-downs take their pieces from a parts pool in
 * MissionNPC. StepUntil limits are frame counts, while the times compared against tm.Time are the
 * ones the points use. NpcPartTests loads Mission4 and calls its controller's period step directly
 * to check where the parts end up.
 */
using System.Linq;
using ShootingEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Timeline actors and commands: voices through the call window, commands, tanks.</summary>
public class ActorTests : StageTest
{
	static T Command<T>(int time) where T : TimeObject { return MissionScene.Point<T>(time); }

	static TankExplosionPoint Explosion(int time)
	{
		// Position and rotation are switched off, so only the explosion's timing acts: after it
		// fires, the tank is expected to stay at its last point, (10, 0, 20).
		var p = Command<TankExplosionPoint>(time);
		p.PositionEnabled = p.RotationEnabled = false;
		return p;
	}

	[Fact]
	public void TheTimelinePlaysItsVoiceAndCommands()
	{
		Load(1, s =>
		{
			if (s.Name != "MissionCommon") { return; }
			// The gate starts hidden so that the SetActiveObject command at 30, which names the
			// gate by scene and path, is what shows it again.
			Mission.Child("Gate", s.Canvas.transform).SetActive(false);
			var gate = Command<SetActiveObject>(30);
			gate.Target = "MissionCommon:Canvas/Gate";
			gate.Active = true;
			var speed = Command<SpeedControllObject>(60);
			speed.Speed = 2f;
			// The loop at 120 jumps back to the "Loop" label at 60, and the speed of 2 also starts
			// at 60. Past 60 the clock therefore cycles between 60 and 120 at double speed, which
			// the asserts three seconds later rely on.
			var loop = Command<LoopObject>(120);
			loop.Label = "Loop";
			// State 1 sets Normal at time 0, before the gate opens at 30.
			Actors.Commands(s, 0, Mission.State(1, GameStates.Normal), gate, Mission.Label(60, "Loop"), speed, loop);
			Actors.Voice(s, 30, 2f, "E01_001");
		});
		var text = TextManager.Instance;
		var call = Scene.FullHD.Find("Call");
		StepUntil(() => Scene.TimeManager.Time > 30, 60);
		Assert.Equal(GameStates.Normal, Status.State);
		Assert.True(Scene.Canvas.transform.Find("Gate").gameObject.activeSelf);
		// Two more frames let the voice started at 30 reach the call window, whose speaker then
		// shows as VoiceName/None.
		EngineLoop.Step(2);
		Assert.Equal(text.GetText("Voice/E01_001"), call.Find("Message").GetComponent<Text>().text);
		Assert.Equal(text.GetText("VoiceName/None"), call.Find("Name").GetComponent<Text>().text);
		Assert.True(call.GetComponent<Animation>().IsPlaying("OpenCall"));

		EngineLoop.RunSeconds(3f);
		Assert.Equal(2f, Scene.TimeManager.PlaySpeed);
		Assert.InRange(Scene.TimeManager.Time, 60, 120);
		// The voice lasts 2 s, so three seconds later the call queue is empty and the window's
		// animation has stopped.
		Assert.True(Hud.IsCallingEmpty());
		Assert.False(call.GetComponent<Animation>().isPlaying);
	}

	[Fact]
	public void TanksDriveEvenlyAndBreakIntoTheirOwnParts()
	{
		TankObject first = null;
		Transform head = null, foundation = null;
		Load(4, s =>
		{
			if (s.Name != "MissionNPC") { return; }
			var parts = Actors.TankParts(s.Object("TankParts"), "TankHead", "TankFoundation");
			head = parts.transform.Find("TankHead/TankHeadPart");
			foundation = parts.transform.Find("TankFoundation/TankFoundationPart");
			// The first tank drives from z 0 to z 20 over times 0 to 20, holds there until 60 and
			// explodes at 40. The second tank starts 11 * 60 later, with its own explosion at 40,
			// and shares the same parts.
			first = Actors.Tank(s, "Tank", parts, 0, Mission.Point(0, new Vector3(10, 0, 0), Vector3.zero), Mission.Point(20, new Vector3(10, 0, 20), Vector3.zero),
				Mission.Point(60, new Vector3(10, 0, 20), Vector3.zero), Explosion(40));
			Actors.Tank(s, "Tank (1)", parts, 11 * 60, Mission.Point(0, new Vector3(-10, 0, 0), Vector3.zero), Mission.Point(60, new Vector3(-10, 0, 0), Vector3.zero),
				Explosion(40));
		}, "MissionNPC");
		var tm = first.GetComponentInParent<TimeManager>();

		var z = new float[3];
		// Samples at times 6, 9 and 12 all fall inside the 0-to-20 drive, so equal steps in z show
		// an even speed.
		for (int i = 0; i < z.Length; i++) { StepUntil(() => tm.Time >= 6 + i * 3, 60); z[i] = first.transform.position.z; }
		Assert.Equal(z[1] - z[0], z[2] - z[1], 3);
		// Once the explosion shows the pool's head, the tank's own TankHead is hidden and the
		// pool's foundation piece is out too.
		StepUntil(() => head.gameObject.activeSelf, 60);
		Assert.Equal(new Vector3(10, 0, 20), first.transform.position);
		Assert.True(foundation.gameObject.activeSelf);
		Assert.False(first.transform.Find("TankHead").gameObject.activeSelf);
		// The first wreck's pieces go away within 11 * 60 frames. The second tank's explosion then
		// takes the same head and foundation again.
		StepUntil(() => !head.gameObject.activeSelf && !foundation.gameObject.activeSelf, 60 * 11);
		StepUntil(() => head.gameObject.activeSelf, 60 * 2);
		Assert.True(foundation.gameObject.activeSelf);
	}

	[Fact]
	public void TanksWingDiversAndCitizensKeepTheSpeedTheirPointsGive()
	{
		MoveObject[] walkers = null;
		System.Func<float, TimeObject[]> walk = x =>
		{
			// Each walker covers 30 in z over times 0 to 60, which is 0.5 per time unit, so
			// between times 20 and 40 it must move exactly 10, whatever kind of actor it is.
			var points = new[] { Mission.Point(0, new Vector3(x, 0, 0), Vector3.zero), Mission.Point(60, new Vector3(x, 0, 30), Vector3.zero) };
			foreach (var p in points) { p.TargetVelocity = 0f; }   // no speed profile: the path is spread evenly over the frames
			return points;
		};
		Load(4, s =>
		{
			if (s.Name != "MissionNPC") { return; }
			var parts = Actors.TankParts(s.Object("TankParts"), "TankHead", "TankFoundation");
			walkers = new MoveObject[] { Actors.Tank(s, "Tank", parts, 0, walk(10)), Actors.WingDiver(s, "NPC_WD", 0, walk(0)), Actors.Citizen(s, "Citizen", 0, walk(-10)) };
		}, "MissionNPC");
		var tm = walkers[0].GetComponentInParent<TimeManager>();
		StepUntil(() => tm.Time >= 20, 60);
		var z = walkers.Select(w => w.transform.position.z).ToArray();
		StepUntil(() => tm.Time >= 40, 60);
		for (int i = 0; i < walkers.Length; i++) { Assert.Equal(10f, walkers[i].transform.position.z - z[i], 3); }
	}

	[Fact]
	public void AWingDiverWalksFromPointToPoint()
	{
		WDObject wd = null;
		Load(4, s =>
		{
			if (s.Name == "MissionNPC") { wd = Actors.WingDiver(s, "NPC_WD", 0, Mission.Point(0, new Vector3(0, 0, 5), Vector3.zero), Mission.Point(60, new Vector3(0, 0, 35), Vector3.zero)); }
		}, "MissionNPC");
		var tm = wd.GetComponentInParent<TimeManager>();
		StepUntil(() => tm.Time >= 30, 60);
		// Going from z 5 to z 35 over 0 to 60 puts the midpoint, z 20, at time 30. The range
		// leaves room for an uneven speed, but at 60 the wing diver must stand on 35.
		Assert.InRange(wd.transform.position.z, 15f, 25f);
		StepUntil(() => tm.Time >= 60, 60);
		Assert.Equal(35f, wd.transform.position.z, 3);
	}

	[Fact]
	public void KnockedDownRangersThrowTheirOwnPiecesEachAtItsOwnSpeed()
	{
		Transform heads = null, bodies = null;
		Load(4, s =>
		{
			if (s.Name != "MissionNPC") { return; }
			var parts = s.Roots.Find(r => r.name == "RangerParts").transform;   // the scene's pool
			heads = parts.Find("Head");
			bodies = parts.Find("Body");
			// each ranger stands with an ant at its side: in front of the first, behind the second;
			// the third comes once the pieces are gone
			for (int i = 0; i < 3; i++)
			{
				// For i = 0, 1 and 2 the ranger stands at x -5, 0 and 5 (z 10), with its ant at z
				// 11.5, 8.5 and 11.5. Only the third ranger and its ant wait 11 * 60 to start.
				var at = new Vector3(i * 5 - 5, 0, 10);
				int start = i == 2 ? 11 * 60 : 0;
				Actors.Ranger(s, "Ranger" + i, start, at);
				at.z += i == 1 ? -1.5f : 1.5f;
				Mission.Enemy(s, "ENA001 (" + i + ")", Mission.Ant, start, at, at, 60 * 60);
			}
		}, "MissionNPC");
		// The test takes head slot 0 for the first ranger and slot 1 for the second, so slot 1
		// turning active means both have been knocked down.
		StepUntil(() => heads.GetChild(1).gameObject.activeSelf, 60);
		// each ranger's pieces fly away from its own ant: the first's back, the second's forward
		Assert.True(heads.GetChild(0).GetComponentInChildren<Rigidbody>().velocity.z < 0);
		Assert.True(heads.GetChild(1).GetComponentInChildren<Rigidbody>().velocity.z > 0);
		// The pieces are gone within 11 * 60 frames. The third ranger then starts, and its
		// knock-down brings back exactly one head and one body.
		StepUntil(() => heads.GetComponentsInChildren<RangerPart>().Length == 0, 11 * 60);
		StepUntil(() => heads.GetComponentsInChildren<RangerPart>().Length == 1, 2 * 60);
		Assert.Single(bodies.GetComponentsInChildren<RangerPart>());
	}
}

/// <summary>MissionNPC's parts as the mission code finds them: the tank pieces Mission4Controller lays out, rangers' pools, the event shots' wing divers.</summary>
public class NpcPartTests : StageTest
{
	[Fact]
	public void Mission4LaysOutTheTankWreckageAndTheEventShotsAimAtTheWingDivers()
	{
		// Only MissionNPC gets a ranger, while Mission4 is loaded as it stands, so
		// Mission4Controller comes from that scene.
		Load(4, s => { if (s.Name == "MissionNPC") { Actors.Ranger(s, "Ranger", 0, new Vector3(0, 0, 10)); } }, "Mission4", "MissionNPC");
		EngineLoop.Step(2);
		// Two frames let both scenes load. Period3 is then called directly instead of being
		// reached through the timeline.
		Mission4Controller.Period3();
		var head = UiUtil.FindTransform("MissionNPC:TankParts/PartHead/PartHead (14)/TankHead");
		Assert.True(head.parent.gameObject.activeSelf);
		Assert.True(head.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(311.6514f, head.position.x, 3);
		Assert.NotNull(Object.FindObjectOfType<Mission4Controller>());
		Assert.Equal(new Vector3(-8, 0, -4), UiUtil.FindTransform("MissionNPC:TimeManager/NPC_WD").position);
		Assert.Equal(new Vector3(8, 0, -4), UiUtil.FindTransform("MissionNPC:TimeManager/NPC_WD (1)").position);
		// partsManager is read by reflection through GameData.FindField, and a non-null value
		// shows that the ranger was given the scene's parts manager.
		Assert.NotNull(GameData.FindField(typeof(RangerObject), "partsManager").GetValue(Object.FindObjectOfType<RangerObject>()));
	}
}
