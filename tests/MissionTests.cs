using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Loads the mission scene and plays it.</summary>
public abstract class MissionTest : EngineTest
{
	protected GameStatus Status;
	protected Player Player;
	protected const int Second = Mission.Second;

	/// <summary>Loads MissionCommon as the loading scene would, after the menus filled CommonData.</summary>
	protected void StartMission(int weapon1 = 1001, int weapon2 = 1001, Periods period = Periods.none,
		Difficulties difficulty = Difficulties.Normal, System.Action<MissionScene> script = null)
	{
		Program.RegisterScenes();
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		common.MissionNo = common.StartMissionNo = 1;
		common.Difficulty = difficulty;
		common.Period = common.StartPeriod = period;
		common.Weapon1ID = weapon1;
		common.Weapon2ID = weapon2;
		common.Armor = 100;
		MissionScene.Script = script;
		SceneManager.LoadScene("MissionCommon");
		EngineLoop.Step(2);
		Status = MissionScene.Common.GameStatus;
		Player = MissionScene.Common.Player;
	}

	/// <summary>Plays on until the timeline reaches frame.</summary>
	protected void PlayTo(int frame)
	{
		StepUntil(() => MissionScene.Common.TimeManager.Time >= frame, frame + 60);
	}

	public override void Dispose()
	{
		MissionScene.Script = null;
		base.Dispose();
	}
}

/// <summary>Mission play: the MissionCommon scene with its timeline, driven by keys.</summary>
public class MissionTests : MissionTest
{
	[Fact]
	public void FiringKillsTheAntForScoreAndCombo()
	{
		StartMission();
		Assert.Equal(GameStates.Event, Status.State);
		Assert.False(Status.IsControllable);
		PlayTo(Mission.EventLength + 1);
		Assert.Equal(GameStates.Normal, Status.State);

		Input.Press("Z");
		StepUntil(() => CommonData.Instance.TotalScore > 0, 60 * 8);
		Input.Release("Z");
		// two hits of 10 on 20 armour: the second hit makes a combo of 1, the kill scores 100
		Assert.Equal(100, CommonData.Instance.TotalScore);
		Assert.Equal(1, Status.Combo);
		Assert.False(MissionScene.Common.TimeManager.transform.Find("ENA001").gameObject.activeSelf);
		Assert.True(Status.Energy < Status.MaxEnergy);
		// the combo ends after a second and pays its count out at level 0 (bonus 1)
		EngineLoop.Step(2 * Second);
		Assert.Equal(101, CommonData.Instance.TotalScore);
		Assert.Equal(1, CommonData.Instance.MaxCombo);
	}

	[Fact]
	public void MovesBoostsAndRunsOutOfEnergy()
	{
		StartMission();
		PlayTo(Mission.EventLength + 1);
		var start = Player.transform.localPosition;
		Input.Press("D");
		EngineLoop.Step(30);
		Input.Release("D");
		// 8 units a second, sideways 1.25 times: half a second is 5 units
		Assert.InRange(Player.transform.localPosition.x - start.x, 4.5f, 5.5f);

		// a boost covers its distance in its short time, costs energy and gives invincibility
		var before = Player.transform.localPosition.x;
		Input.Press("A");
		Input.Press("Space");
		EngineLoop.Step(3);
		Assert.True(Status.IsMuteki);
		EngineLoop.Step(20);
		Input.Release("Space");
		Input.Release("A");
		Assert.True(before - Player.transform.localPosition.x > 10f);
		Assert.True(Status.Energy < Status.MaxEnergy);

		// holding fire drains the gauge; at 0 the emergency charge blocks firing until it is full
		Input.Press("Z");
		StepUntil(() => Status.IsEmargencyCharge, 10 * Second);
		Assert.True(Status.Energy < 2f);
		Assert.False(Status.CanFire());
		Assert.False(Status.CanBoost);
		Input.Release("Z");
		StepUntil(() => !Status.IsEmargencyCharge, 5 * Second);
		Assert.True(Status.Energy > Status.MaxEnergy - 5f);
		EngineLoop.Step(10);
		Assert.True(Status.CanFire());
	}

	[Fact]
	public void KilledAntDropsARecoveryThePlayerPicksUp()
	{
		StartMission();
		PlayTo(Mission.EventLength + 1);
		Status.Damage(30);
		Assert.Equal(70f, Status.Armor);
		// the second ant walks down the left lane carrying a recovery item
		Input.Press("A");
		EngineLoop.Step(24);
		Input.Release("A");
		var ant = MissionScene.Common.TimeManager.transform.Find("ENA001 (1)").gameObject;
		PlayTo(4 * Second + 1);
		Assert.True(ant.activeSelf);
		Input.Press("Z");
		StepUntil(() => !ant.activeSelf, 8 * Second);
		Input.Release("Z");
		var item = MissionScene.Common.ItemManager.GetComponentsInChildren<ItemBox>().Single();
		Assert.Equal(ItemTypes.Recovery, item.ItemType);
		Input.Press("W");
		StepUntil(() => Status.Armor > 70f, 10 * Second);
		Input.Release("W");
		Assert.Equal(90f, Status.Armor);
		Assert.False(item.gameObject.activeSelf);
	}

	[Fact]
	public void AnAntHitOnTheFrameItAppearsBleeds()
	{
		StartMission();
		var ant = MissionScene.Common.TimeManager.transform.Find("ENA001 (1)").GetComponent<EnemyObject>();
		// the timeline shows it in this frame's update; its Start runs only in the next frame
		StepUntil(() => ant.gameObject.activeSelf, 5 * Second);
		ant.Damage(Status.MasterData.WeaponMaster[1001], ant.transform.position, Vector3.back);
		Assert.False(ant.IsDead);
		Assert.Equal(ant.transform.position, UiUtil.Find("MissionCommon:BloodEffectFast").transform.position);
	}

	[Fact]
	public void EachKilledAntThrowsOnePieceOfEachKind()
	{
		StartMission();
		var parts = UiUtil.Find("MissionCommon:AntParts").transform;
		foreach (var name in new[] { "ENA001", "ENA001 (1)", "ENA001 (2)" })
		{
			// each is killed once the last one's pieces are gone (back to their pools)
			var ant = MissionScene.Common.TimeManager.transform.Find(name).GetComponent<EnemyObject>();
			StepUntil(() => ant.gameObject.activeSelf && parts.GetComponentsInChildren<EnemyPart>().Length == 0, 25 * Second);
			EngineLoop.Step();
			while (!ant.IsDead) { ant.Damage(Status.MasterData.WeaponMaster[1001], ant.transform.position, Vector3.back); }
			foreach (Transform pool in parts) { Assert.Single(pool.GetComponentsInChildren<EnemyPart>()); }
		}
	}

	[Fact]
	public void AThrownPieceKeepsTheOffsetItsPartWasMadeWith()
	{
		StartMission();
		var pool = new GameObject("Pool").transform;
		var part = Mission.Child("Part", pool);
		var piece = Mission.Child("Piece", part.transform);
		piece.transform.localPosition = new Vector3(0, 0.5f, 0);
		piece.AddComponent<MeshRenderer>();
		piece.AddComponent<Rigidbody>();
		part.AddComponent<EnemyPart>();
		var parts = new GameObject("Parts").AddComponent<EnemyPartsManager>()
			.Set("parts", new[] { pool }).Set("partsList", new[] { new PartList { partNo = new[] { 0 } } });
		EngineLoop.Step();
		parts.CreateParts(new Vector3(0, 0, 10), Quaternion.identity, Vector3.one, Vector3.zero, null);
		Assert.True(part.activeSelf);
		Assert.Equal(new Vector3(0, 0.5f, 0), piece.transform.localPosition);
	}

	[Fact]
	public void SortieAtTheBossPeriodSkipsItsEventAndClearsTheMission()
	{
		StartMission(period: Periods.boss);
		var tm = MissionScene.Common.TimeManager;
		Assert.InRange(tm.Time, Mission.Period3, Mission.Period3 + 2);
		Assert.Equal(GameStates.Event, Status.State);
		Assert.Equal(Periods.boss, Status.GetPeriod());
		Assert.True(Status.GetGameStateTaskValue<bool>(GameStates.Event, 0));
		Tap("Return");
		Assert.Equal(GameStates.Normal, Status.State);
		Assert.InRange(tm.Time, Mission.Period3 + Mission.EventLength, Mission.Period3 + Mission.EventLength + 2);

		// the clear command slows the game; from the mission end on, Submit leaves for the menus
		Status.GetItem(ItemTypes.Weapon, Vector3.zero);
		PlayTo(Mission.ClearTime);
		Assert.Equal(GameStates.MissonClear, Status.State);
		Assert.False(Status.IsControllable);
		Assert.Equal(0.5f, Time.timeScale);
		StepUntil(() => Status.GetGameStateTaskValue<bool>(GameStates.MissonClear, 0), 10 * Second);
		Assert.InRange(tm.Time, Mission.EndTime, Mission.EndTime + 2);
		Tap("Return");
		// a second press during the fade leaves once, with the weapon picked up
		Tap("Return");
		StepUntil(() => SceneManager.Requested.Contains("MenuManager"), 2 * Second);
		EngineLoop.RunSeconds(2f);
		Assert.Single(SceneManager.Requested, "MenuManager");
		Assert.Single(CommonData.Instance.BootyWeaponsIds);
		Assert.Equal(MissionResuts.Clear, CommonData.Instance.MissionResult);
		Assert.True(Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Normal, 1));
	}

	[Fact]
	public void ShootUpTimeCountsKillsPaysTheBonusAndDropsTheReward()
	{
		StartMission(script: s =>
		{
			s.Main.AddPoint(Mission.State(3 * Second, GameStates.ShootUp, 1));
			s.Main.AddPoint(Mission.Label(12 * Second, "ShootUpEnd"));
		});
		PlayTo(3 * Second + 1);
		Assert.Equal(GameStates.ShootUp, Status.State);
		Assert.InRange(Player.transform.localPosition.z, -3.01f, -2.99f);
		Input.Press("Z");
		StepUntil(() => CommonData.Instance.TotalScore > 0, 5 * Second);
		Input.Release("Z");
		// after 5 s of shoot-up the timeline waits at its end label while the bonus is counted
		StepUntil(() => MissionScene.Common.TimeManager.Time == 12 * Second, 6 * Second);
		Assert.Equal(0f, MissionScene.Common.TimeManager.PlaySpeed);
		Assert.False(Status.IsShottable);
		StepUntil(() => Status.State == GameStates.Normal, 6 * Second);
		Assert.Equal(100 + 1 + 50, CommonData.Instance.TotalScore);
		Assert.Equal(1f, MissionScene.Common.TimeManager.PlaySpeed);
		// one kill reached the first reward: a recovery in front of the player
		Assert.Equal(ItemTypes.Recovery, MissionScene.Common.ItemManager.GetComponentsInChildren<ItemBox>().Single().ItemType);
	}

	[Fact]
	public void BossFightTakesTheBossLifeAndJumpsToItsLabelWhenBeaten()
	{
		// on the hardest difficulty mission 1 has one boss (BossMaster 101, life 30, label BossDown)
		StartMission(difficulty: Difficulties.Hardest, script: s =>
		{
			Mission.Enemy(s, "Boss", Mission.Ant, 2 * Second, new Vector3(0, 0, 14), new Vector3(0, 0, 4), 6 * Second).Set("boss", true);
			s.Main.AddPoint(Mission.State(3 * Second, GameStates.Mission1Boss));
			s.Main.AddPoint(Mission.Label(20 * Second, "BossDown"));
			s.Main.AddPoint(Mission.State(20 * Second, GameStates.MissonClear));
		});
		PlayTo(3 * Second + 1);
		Assert.Equal(GameStates.Mission1Boss, Status.State);
		Assert.Equal(30f, Status.GetGameStateTaskValue<float>(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePoint));
		Input.Press("Z");
		StepUntil(() => Status.GetGameStateTaskValue<bool>(GameStates.Mission1Boss, 4000), 5 * Second);
		Input.Release("Z");
		Assert.Equal(0f, Status.GetGameStateTaskValue<float>(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePoint));
		Assert.True(Status.GetGameStateTaskValue<bool>(GameStates.Mission1Boss, 1000));
		// the boss's score, and the ant that walked in front of it
		Assert.Equal(1000 + 150, CommonData.Instance.TotalScore);
		// a second after the last blow the timeline jumps to the boss's label, which clears
		var tm = MissionScene.Common.TimeManager;
		StepUntil(() => Status.State == GameStates.MissonClear, 2 * Second);
		Assert.InRange(tm.Time, 20 * Second, 20 * Second + 2);
	}
}

/// <summary>Sub-weapons: each is switched to and fired at the first ant.</summary>
public class SubWeaponTests : MissionTest
{
	[Theory]
	[InlineData(2003)]
	[InlineData(3001)]
	[InlineData(4001)]
	[InlineData(5001)]
	[InlineData(6001)]
	[InlineData(7001)]
	[InlineData(7002)]
	public void SwitchedSubWeaponKillsTheAnt(int weapon)
	{
		StartMission(weapon2: weapon);
		PlayTo(Mission.EventLength + 1);
		Tap("X");
		Assert.Equal(weapon, Status.CurrWeaponID);
		var ant = MissionScene.Common.TimeManager.transform.Find("ENA001").gameObject;
		Input.Press("Z");
		StepUntil(() => !ant.activeSelf, 12 * Second);
		Input.Release("Z");
		Assert.True(CommonData.Instance.TotalScore >= 100);
	}

	[Fact]
	public void GrenadeShellStaysWhileItsBlastPlaysThenReturnsToThePool()
	{
		StartMission(weapon2: 6001);
		PlayTo(Mission.EventLength + 1);
		Tap("X");
		var shell = MissionScene.Common.Field.Find("SubWeapon5Manager").GetChild(0).gameObject;
		Input.Press("Z");
		StepUntil(() => shell.activeSelf, Second);
		Input.Release("Z");
		StepUntil(() => CommonData.Instance.TotalScore > 0, 2 * Second);
		// the blast plays out for its delay of 1.5 s before the shell goes back to the pool
		EngineLoop.Step(Second);
		Assert.True(shell.activeSelf);
		EngineLoop.Step(Second);
		Assert.False(shell.activeSelf);
	}

	[Fact]
	public void LockOnFrameOpensWhileFiringAndLocksTheAntInIt()
	{
		StartMission(weapon2: 3001);
		var targets = MissionScene.Common.FullHD.Find("Targets").GetComponent<TargetUI>();
		PlayTo(3 * Second);
		Assert.False(targets.gameObject.activeSelf);
		Tap("X");
		Assert.True(targets.gameObject.activeSelf);
		Assert.Null(targets.GetTarget(0));

		// the frame opens above the player while fire is held; the ant in it is locked and shot at
		Input.Press("Z");
		StepUntil(() => targets.GetTarget(0) != null, Second);
		Assert.Equal("Body", targets.GetTarget(0).name);
		Assert.True(targets.transform.Find("Lock0").gameObject.activeSelf);
		Assert.Null(targets.GetTarget(1));
		StepUntil(() => CommonData.Instance.TotalScore > 0, 5 * Second);
		Input.Release("Z");
		EngineLoop.Step(2);
		Assert.Null(targets.GetTarget(0));
		Assert.False(targets.transform.Find("Lock0").gameObject.activeSelf);
		Tap("X");
		Assert.False(targets.gameObject.activeSelf);
	}
}

/// <summary>Enemy shots: every shot kind, fired by a standing ant, hits the player.</summary>
public class EnemyShotTests : MissionTest
{
	/// <summary>An ant (or a shield bearer) standing ahead of the player, facing it, from 2 s on that fires preset at 3 s.</summary>
	static void Shooter(MissionScene s, int preset, bool bearer = false)
	{
		var at = new Vector3(0, 0, 8);
		if (bearer) { Mission.ShieldBearer(s, "Shooter", Mission.Ant, 2 * Second, at, at, 4 * Second); }
		else { Mission.Enemy(s, "Shooter", Mission.Ant, 2 * Second, at, at, 4 * Second); }
		var shot = MissionScene.Point<ShootingEngine.ShotPointObject>(Second / 2, 3 * Second);
		shot.Position = at;
		shot.Rotation = new Vector3(0, 180, 0);
		shot.LookToRotation = true;
		shot.PresetID = preset;
		shot.EmitTime = Second / 2;
		MissionScene.Common.Timelines.Last().AddPoint(shot);
	}

	[Theory]
	[InlineData(EnemyShotType.AntShot)]
	[InlineData(EnemyShotType.SpiderThread)]
	[InlineData(EnemyShotType.Thunder)]
	[InlineData(EnemyShotType.HomingThunder)]
	[InlineData(EnemyShotType.EnergyShot)]
	[InlineData(EnemyShotType.LaserBeam)]
	[InlineData(EnemyShotType.HectorLaser)]
	[InlineData(EnemyShotType.HomingCannon)]
	public void ShotHitsThePlayer(EnemyShotType type)
	{
		StartMission(script: s => Shooter(s, 9000 + (int)type));
		StepUntil(() => Status.Armor < 100f, 8 * Second);
		Assert.Equal(90f, Status.Armor);
	}

	[Fact]
	public void ShieldBearersThunderSweepsOverThePlayer()
	{
		StartMission(script: s => Shooter(s, 9000 + (int)EnemyShotType.ShieldBearerThunder, true));
		StepUntil(() => Status.Armor < 100f, 8 * Second);
		Assert.Equal(90f, Status.Armor);
	}

	[Fact]
	public void MotherShipCoreShotCirclesTheCoreAndFiresAntShots()
	{
		StartMission(script: s => { if (s.Name == "MissionCommon") { Shooter(s, 9000 + (int)EnemyShotType.MSCoreShot); } });
		SceneManager.LoadScene("Mission6", LoadSceneMode.Additive);
		var field = MissionScene.Common.Field;
		StepUntil(() => field.Find("msCoreShot").GetComponentsInChildren<MotherShipCoreShot>().Any(), 4 * Second);
		// its first ant shot comes one interval (WaveAmplitude, 30 frames) after it appears
		EngineLoop.Step(Second / 2 - 3);
		Assert.Empty(field.Find("normalShot").GetComponentsInChildren<EnemyNormalShot>());
		EngineLoop.Step(5);
		Assert.Single(field.Find("normalShot").GetComponentsInChildren<EnemyNormalShot>());
		StepUntil(() => Status.Armor < 100f, 8 * Second);
		Assert.Equal(90f, Status.Armor);
	}

	[Fact]
	public void AVolleyShootsThePlayerDownAndTheMissionFails()
	{
		// three shots of 40 a half second apart: the invincibility after each hit is shorter
		StartMission(script: s => Shooter(s, 9100));
		StepUntil(() => Status.State == GameStates.MissonFailed, 8 * Second);
		Assert.Equal(0f, Status.Armor);
		Assert.True(Status.IsDead);
		Assert.True(Pauser.IsPausing);
		Assert.False(Status.IsControllable);
	}
}
