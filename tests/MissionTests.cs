using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Mission play (job 16): the MissionCommon scene with its timeline, driven by keys.</summary>
public class MissionTests : EngineTest
{
	protected GameStatus Status;
	protected Player Player;
	protected const int Second = Mission.Second;

	/// <summary>Loads MissionCommon as the loading scene would, after the menus filled CommonData.</summary>
	protected void StartMission(int weapon1 = 1001, int weapon2 = 1001, Periods period = Periods.none,
		Difficulties difficulty = Difficulties.Normal, System.Action<MissionScene> script = null)
	{
		Program.RegisterScenes();
		Application.logMessageReceived += (m, t, type) => System.IO.File.AppendAllText("/tmp/mission.log", type + ": " + m + "\n" + (type == LogType.Exception || type == LogType.Error ? t + "\n" : ""));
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

	/// <summary>Plays on until the timeline reaches frame (the opening event is skipped with Submit).</summary>
	protected void PlayTo(int frame)
	{
		StepUntil(() => MissionScene.Common.TimeManager.Time >= frame, frame + 60);
	}

	public override void Dispose()
	{
		MissionScene.Script = null;
		base.Dispose();
	}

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
		PlayTo(Mission.ClearTime);
		Assert.Equal(GameStates.MissonClear, Status.State);
		Assert.False(Status.IsControllable);
		Assert.Equal(0.5f, Time.timeScale);
		StepUntil(() => Status.GetGameStateTaskValue<bool>(GameStates.MissonClear, 0), 10 * Second);
		Assert.InRange(tm.Time, Mission.EndTime, Mission.EndTime + 2);
		Tap("Return");
		StepUntil(() => SceneManager.Requested.Contains("MenuManager"), 2 * Second);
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
}
