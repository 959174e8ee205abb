/*
 * Each test loads a mission with a scene script that, once the MissionCommon scene is built, lays
 * down boss commands and actors. The test then steps the engine loop and presses keys, asserting
 * on the game state, the boss task's values, the boss life gauge and the score. The script fills
 * fields and locals such as arms, ring and hector, so they can only be read after Load or
 * LoadQuest returns. The constructor's log handler fills errors, and ShootDown and most tests
 * check that it stays empty.
 */
using System.Linq;
using ShootingEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Bosses and stage pieces: the boss state task with the mother ship's parts, phase by phase.</summary>
public class BossTests : StageTest
{
	/// <summary>
	/// Timeline times are in frames, so 10 * Second + 10 means ten frames after the 10 s mark.
	/// </summary>
	const int Second = TimeManager.Fps;
	MotherShipPatrObject[] arms = new MotherShipPatrObject[2];
	/// <summary>
	/// Holds each exception's message and stack trace, so a failing assert shows where the
	/// exception came from.
	/// </summary>
	readonly System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

	public BossTests()
	{
		// Only LogType.Exception entries are kept; warnings and logged errors do not fail a test.
		Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) { errors.Add(message + trace); } };
	}

	/// <summary>
	/// Builds a timeline point on the ground plane (y = 0) with zero rotation, for example At(30 *
	/// Second, 12, 20) at frame 30 * Second and position (12, 0, 20).
	/// </summary>
	static PointObject At(int time, float x, float z) { return Mission.Point(time, new Vector3(x, 0, z), Vector3.zero); }

	/// <summary>The boss task from 1 s, its next phase at 10 s, its end at 20 s (the clear just after).</summary>
	static void BossCommands(MissionScene s)
	{
		// The StartPhase message and the clear state are each placed ten frames after their label.
		Actors.Commands(s, 0, Mission.State(Second, GameStates.Mission1Boss), Mission.Label(10 * Second, "Phase2"),
			Mission.Message(10 * Second + 10, GameStateMessages.BossTask_StartPhase), Mission.Label(20 * Second, "BossEnd"),
			Mission.State(20 * Second + 10, GameStates.MissonClear));
	}

	/// <summary>Fires the main weapon until the mission is cleared; the boss gauge falls on the way and hides at the end.</summary>
	void ShootDown(Slider gauge)
	{
		// BossCommands sets the boss state at 1 s, so a 2 s limit is enough.
		StepUntil(() => Status.State == GameStates.Mission1Boss, 2 * Second);
		Input.Press("Z");
		// Stops early on an exception so that the next assert reports its text instead of waiting
		// out the 3 s.
		StepUntil(() => gauge.value < 1f || errors.Count > 0, 3 * Second);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
		// The clear state comes at 20 s + 10 frames, well inside the 25 s limit.
		StepUntil(() => Status.State == GameStates.MissonClear, 25 * Second);
		Input.Release("Z");
		Assert.False(gauge.gameObject.activeSelf);
		Assert.Empty(errors);
	}

	void LoadMotherShip(QuestData? quest = null)
	{
		System.Action<MissionScene> script = s =>
		{
			// The script runs for every scene that is built; only MissionCommon gets the commands
			// and actors.
			if (s.Name != "MissionCommon") { return; }
			BossCommands(s);
			// the body with its core, a pair of hull panels (their pieces go to Mission6's PanelParts), off the line of fire
			Actors.MotherShip(s, 9000, 2f, 0, At(0, 12, 20), At(30 * Second, 12, 20));
			Actors.Panel(s, "Panel1", true, 0, At(0, -12, 20), At(30 * Second, -12, 20));
			Actors.Panel(s, "Panel1 (1)", false, 0, At(0, -14, 20), At(30 * Second, -14, 20));
			// At x = i * 5 - 5 the first arm stands at x = -5 and the second at x = 0, both at z =
			// 14.
			for (int i = 0; i < arms.Length; i++)
			{
				// the second arm stands in the player's line of fire
				var at = new Vector3(i * 5 - 5, 0, 14);
				// The value 601 + i (601 and 602) is what the boss task reports under key 3000 in
				// the first and the second phase, as the tests below assert.
				arms[i] = Actors.MotherShipPart(s, "ENM011_004 (" + i + ")", 6100, 601 + i, i, 0, Mission.Point(0, at, Vector3.zero), Mission.Point(30 * Second, at, Vector3.zero));
			}
		};
		// A quest load goes through LoadQuest; otherwise mission 6 loads together with its
		// Mission6 scene.
		if (quest.HasValue) { LoadQuest(quest.Value, script); } else { Load(6, script, "Mission6"); }
	}

	void Beat(MotherShipPatrObject arm)
	{
		// Three hits bring an arm down. In the phase test a single hit on the first arm leaves the
		// gauge at 2/3.
		for (int i = 0; i < 3; i++) { Shoot(arm); }
	}

	[Fact]
	public void TheMotherShipFallsPhaseByPhase()
	{
		LoadMotherShip();
		var gauge = Scene.FullHD.Find("BossLifeGauge").GetComponent<Slider>();
		StepUntil(() => Status.State == GameStates.Mission1Boss, 2 * Second);
		Assert.True(gauge.gameObject.activeSelf);
		// Key 3000 of the boss task names the current phase's part: 601, the first arm.
		Assert.Equal(601, Status.GetGameStateTaskValue(GameStates.Mission1Boss, 3000));

		Shoot(arms[1]);
		// The second arm took this shot during the first phase, and its armour reads 30
		// afterwards.
		Assert.Equal(30f, arms[1].Armor);
		Shoot(arms[0]);
		Assert.Equal(2f / 3f, gauge.value, 3);
		Beat(arms[0]);
		Assert.True(arms[0].IsDead);
		// Only the first arm has been killed so far, so the total of 1000 is its score.
		Assert.Equal(1000, CommonData.Instance.TotalScore);

		// Waits past the StartPhase message at 10 s + 10 frames.
		StepUntil(() => Scene.TimeManager.Time >= 10 * Second + 10, 2 * Second);
		// In the second phase the task points at 602, the gauge is full again and its bar is
		// yellow.
		Assert.Equal(602, Status.GetGameStateTaskValue(GameStates.Mission1Boss, 3000));
		Assert.Equal(1f, gauge.value);
		Assert.Equal(Color.yellow, gauge.transform.Find("Bar").GetComponent<Image>().color);
		// the player's shots bring the second arm down
		Input.Press("Z");
		// Key 4000 of the boss task turns true once the boss is beaten, and the second arm is then
		// dead.
		StepUntil(() => (bool)Status.GetGameStateTaskValue(GameStates.Mission1Boss, 4000), 3 * Second);
		Input.Release("Z");
		Assert.True(arms[1].IsDead);
		Assert.True(CommonData.Instance.TotalScore >= 3000);
		StepUntil(() => Status.State == GameStates.MissonClear, 2 * Second);
		Assert.False(gauge.gameObject.activeSelf);
		Assert.Empty(errors);
	}

	[Fact]
	public void TheGenocideCannonFallsToThePlayersShotsPhaseByPhase()
	{
		// The script assigns ring when MissionCommon is built; until Load returns it is null.
		MotherShipPatrObject ring = null;
		Load(6, s =>
		{
			if (s.Name != "MissionCommon") { return; }
			BossCommands(s);
			ring = Actors.MotherShipPart(s, "GenocideCannonRing", 6100, 0, 0, 0, At(0, 10, 20), At(30 * Second, 10, 20));
			Actors.GenocideCannon(s, new[] { ring }, 0, At(0, 0, 14), At(30 * Second, 0, 14));
			// A drone rides along; its actor needs the extra MissionNPC scene, which is passed to
			// Load.
			Actors.Flyer<DroneObject>(s, "Drone", Actors.DroneId, 0, At(0, -10, 10), At(30 * Second, -10, 10));
		}, "Mission6", "MissionNPC");
		ShootDown(Scene.FullHD.Find("BossLifeGauge").GetComponent<Slider>());
		Assert.True(ring.IsDead);
	}

	[Fact]
	public void ErginusShootsFromItsHornsAndFallsToThePlayersShots()
	{
		ErginusObject erginus = null;
		Load(3, s =>
		{
			if (s.Name == "MissionCommon") { BossCommands(s); }
			// HornShot(Second, 0, 9000) fires from the horns at 1 s.
			if (s.Name == "Mission3") { erginus = Actors.Erginus(s, 0, At(0, 0, 16), At(30 * Second, 0, 16), Actors.HornShot(Second, 0, 9000)); }
		}, "Mission3");
		var horn = erginus.transform.Find("Horn0").gameObject;
		// The horn is shown for the shot and hidden again within a second before the shoot-down
		// starts.
		StepUntil(() => horn.activeSelf, 2 * Second);
		StepUntil(() => !horn.activeSelf, Second);
		ShootDown(Scene.FullHD.Find("BossLifeGauge").GetComponent<Slider>());
	}

	[Fact]
	public void BeatingTheLastPhaseClearsTheBossQuest()
	{
		// The id 1026 is the one checked with IsQuestCleared at the end.
		var quest = NewQuest(1026, QuestStates.BossQuest, 0, 0f);
		quest.MissionNo = 6;
		quest.Category = "Boss";
		LoadMotherShip(quest);
		StartQuest();
		StepUntil(() => Status.State == GameStates.Mission1Boss, Second);
		Beat(arms[0]);
		// A task value of 602 means the first phase is over; the quest must still be running at
		// that point.
		StepUntil(() => Status.GetGameStateTaskValue<int>(GameStates.Mission1Boss, 3000) == 602, 3 * Second);
		Assert.Equal(QuestStates.BossQuest, Quest.State);
		Beat(arms[1]);
		// Only beating the last phase's part clears the quest and records it in SaveData.
		Assert.Equal(QuestStates.QuestClear, Quest.State);
		Assert.True(Singleton<SaveData>.Instance.IsQuestCleared(1026));
	}

	HectorObject LoadHector(bool boss = false, bool turns = true)
	{
		HectorObject hector = null;
		Load(5, s =>
		{
			// DropPart goes into the Mission5 scene, so this line runs before the MissionCommon
			// check below.
			if (s.Name == "Mission5") { Actors.DropPart(s, new Vector3(12, 0, 16), 2); }
			if (s.Name != "MissionCommon") { return; }
			// Without boss, the commands only set the Normal state at frame 1.
			if (boss) { BossCommands(s); } else { Actors.Commands(s, 0, Mission.State(1, GameStates.Normal)); }
			// the mission's other pieces ride along, off the line of fire
			var free = MissionScene.Point<FreeShotPointObject>(Second);
			free.PresetID = 9000;
			free.PositionEnabled = false;
			Actors.Flyer<GiantSpiderObject>(s, "Spider", Actors.SpiderId, 0, At(0, -12, 14), At(30 * Second, -12, 14), free);
			Actors.DeathQueen(s, 9000, 0, At(0, 12, 24), At(30 * Second, 12, 24));
			Actors.WaspEgg(s, "Egg", 0, new Vector3(-12, 0, 20));
			Actors.TrainingWingDiver(s, 0, At(0, -14, 0), At(10 * Second, -14, 20));
			Actors.Holder<StageObject, RingTimeLineObject>(s, "Rings", 0, At(0, 0, 0), At(Second, 0, 0));
			Actors.Voice<Mission1Demo_Voice_NPC>(s, Second, 1f, "E01_001");
			Actors.Text(s, TextTypes.Opening, Second, 1f, "E01_001");
			var at = new Vector3(0, 0, 20);
			var stand = new[] { Mission.Point(0, at, Vector3.zero), Mission.Point(15 * Second, at, Vector3.zero) };
			// Both stand points share one position; turns decides whether they also drive Hector's
			// rotation.
			foreach (var point in stand) { point.RotationEnabled = turns; }
			// Hector appears at 1 s. Its left arm fires from 0 for 2 s, and both arms fire from 5
			// s.
			hector = Actors.Hector(s, HectorWeaponType.PlasmaCannons, HectorWeaponType.SparkLaunchers, Second, stand[0], stand[1],
				HectorShot(0, ShotPointType.Left, 2 * Second), HectorShot(5 * Second, ShotPointType.Both));
			hector.Set("boss", boss);   // the boss fight's Hector: its life is the boss task's
		}, "Mission5", "MissionNPC", "beehive");
		// Hector appears at 1 s, so a 2 s wait is enough for it to become active.
		StepUntil(() => hector.gameObject.activeInHierarchy, 2 * Second);
		return hector;
	}

	[Fact]
	public void HectorFallsToThePlayersShots()
	{
		var arm = LoadHector(true).transform.Find("clav_L").gameObject;
		// first the left arm, beside the body: 1.5 units to the left, the shots (spreading from the camera) sweep over it and break it
		Input.Press("A");
		// Nine frames of A move the player left so the shots sweep over the left arm; nine frames
		// of D below move it back.
		EngineLoop.Step(9);
		Input.Release("A");
		Input.Press("Z");
		// Also stops on an exception so that its text is reported.
		StepUntil(() => !arm.activeSelf || errors.Count > 0, 5 * Second);
		Input.Release("Z");
		Assert.True(errors.Count == 0, string.Join("\n", errors));
		Assert.False(arm.activeSelf);
		Input.Press("D");
		EngineLoop.Step(9);
		Input.Release("D");
		ShootDown(Scene.FullHD.Find("BossLifeGauge").GetComponent<Slider>());
	}

	static HectorShotObject HectorShot(int time, ShotPointType type, int length = 0)
	{
		var shot = MissionScene.Point<HectorShotObject>(time, length);
		shot.PositionEnabled = shot.RotationEnabled = false;
		shot.Type = type;   // Both: 450 frames, the arms fire at 50
		return shot;
	}

	[Fact]
	public void HectorShowsItsArmWeaponsAndFiresFromTheHeadHalfwayThroughATwoArmAttack()
	{
		var hector = LoadHector();
		var models = hector.GetComponentsInChildren<WeaponData>(true);   // left arm's, then right arm's, in HectorWeaponType order
		// Only the second and the sixth models are active, one weapon shown on each arm.
		Assert.Equal(new[] { false, true, false, false, false, true }, models.Select(m => m.gameObject.activeSelf));
		var animator = hector.GetComponentInChildren<Animator>();
		// as the attack starts, the left arm's aim point is put half the field's width to its left
		var leftAim = hector.transform.Find("LeftAim");
		var leftArmPoint = hector.transform.Find("LeftArmPoint");
		// 1 s for Hector's appearance plus 5 s for the two-arm shot point's time.
		StepUntil(() => Scene.TimeManager.Time >= Second + 5 * Second, 10 * Second);
		float fieldWidth = UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field/FieldBox").transform.localScale.x;
		// The distance must equal half the FieldBox's x scale, to three decimals.
		Assert.Equal(fieldWidth / 2, Vector3.Distance(leftAim.position, leftArmPoint.position), 3);
		// 450 / 2 - 1 = 224 frames into the 450-frame two-arm attack: BothHead is still off there
		// and is on two frames later.
		StepUntil(() => Scene.TimeManager.Time >= Second + 5 * Second + 450 / 2 - 1, 10 * Second);
		Assert.False(animator.GetBool("BothHead"));
		EngineLoop.Step(2);
		Assert.True(animator.GetBool("BothHead"));
	}

	[Fact]
	public void HectorStandingWithoutTurnPointsKeepsItsFacing()
	{
		var hector = LoadHector(turns: false);
		var facing = hector.transform.rotation;
		EngineLoop.Step(Second);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
		// With rotation disabled on both stand points, one second of play leaves the rotation
		// unchanged.
		Assert.Equal(facing, hector.transform.rotation);
	}

	[Fact]
	public void ABlastThrowsHectorsBrokenArmAtFullSpeed()
	{
		var hector = LoadHector();
		EngineLoop.Step();
		var arm = hector.transform.Find("clav_L");
		// as the sub-weapon 5 blast hits an arm: its force multiplier is 200
		arm.GetComponent<HectorArmManager>().Damage(hector, Status.MasterData.WeaponMaster[1003], arm.position, Vector3.back, 200f);
		Assert.False(arm.gameObject.activeSelf);
		var piece = UiUtil.Find("MissionCommon:HectorLeftArmParts").GetComponentsInChildren<Rigidbody>().First();
		// The thrown piece's speed is 25 * 1.25 = 31.25, to three decimals.
		Assert.Equal(25f * 1.25f, piece.velocity.magnitude, 3);
	}

	[Theory]
	[InlineData(Periods.middle)]
	[InlineData(Periods.boss)]
	public void Mission6SetsTheStageForItsPeriod(Periods period)
	{
		// The script is empty, so only the mission's own objects and the chosen period act.
		Load(6, period, s => { }, "Mission6");
		EngineLoop.Step(2);
		Assert.True(UiUtil.Find("Mission6:DestroyedMS").activeSelf);
		var core = UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_001");
		var arm = UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (9)");
		// In the middle period the mission sits in the Event state with the core opened. In the
		// boss period the arm is open and animates at speed 100 while the core stays closed.
		if (period == Periods.middle)
		{
			Assert.Equal(GameStates.Event, Status.State);
			Assert.True(core.GetBool("OpenCore"));
			Assert.False(UiUtil.Find("Mission6:TimeManager/ENM011_001/CoreCollider").activeSelf);
			Assert.True(UiUtil.Find("Mission6:TimeManager/ENM011_001/UpperPanels").activeSelf);
			Assert.False(UiUtil.Find("Mission6:Effects").activeSelf);
		}
		else
		{
			Assert.True(arm.GetBool("Open"));
			Assert.Equal(100f, arm.speed);
			Assert.False(core.GetBool("OpenCore"));
		}
	}
}
