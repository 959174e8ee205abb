/*
 * Runs quest play inside the mission scene. StageTest loads MissionCommon with a timeline trimmed
 * by the test, plus any stage scenes. LoadQuest first puts the quest into the quest menu's statics
 * so that Load takes the quest's period. Each test then waits for the quest start screen, shoots
 * target enemies or lets time run, and checks QuestGameStatus, the HUD and the saved clears and
 * medals. Dispose resets MissionScene.Script, questFlag, questStartFlag and Pauser, so these
 * statics start over in the next test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A mission scene of the stage helpers' jobs: MissionCommon with the HUD and quest pieces, the
/// test's own timeline (MissionScene.Script) and, for a quest, the data the quest menu would set.
/// </summary>
public abstract class StageTest : EngineTest
{
	/// <summary>
	/// Set at the end of Load from MissionScene.Common. Status, Quest and Hud read through it, so
	/// they only work after Load.
	/// </summary>
	protected MissionScene Scene;
	protected GameStatus Status { get { return Scene.GameStatus; } }
	protected QuestGameStatus Quest { get { return Scene.QuestGameStatus; } }
	protected ShootingUI Hud { get { return Scene.Canvas.GetComponent<ShootingUI>(); } }

	protected StageTest()
	{
		// The flag is static and a test asserts it turns on during a quest load, so it is cleared
		// here and again in Dispose.
		ShootingUI.questStartFlag = false;
	}

	/// <summary>Loads MissionCommon (and the stage scenes named) as the loading scene would.</summary>
	protected void Load(int missionNo, Action<MissionScene> script, params string[] stages) { Load(missionNo, Periods.begining, script, stages); }

	protected void Load(int missionNo, Periods period, Action<MissionScene> script, params string[] stages)
	{
		Program.RegisterScenes();
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		common.MissionNo = missionNo;
		common.Difficulty = Difficulties.Normal;
		common.Weapon1ID = 1001;
		common.Weapon2ID = 1003;
		common.Armor = 100;
		// In a quest, the quest's own Period replaces the argument. NewQuest sets it to
		// Periods.none.
		common.Period = QuestSelectMenuViewModel.questFlag ? QuestSelectMenuViewModel.questData.Period : period;
		// the test's timeline instead of the default one: the camera keeps its path and labels only
		MissionScene.Script = s =>
		{
			if (s.Name == "MissionCommon")
			{
				// Keeps only timeline 0 and removes its CommandObject points, leaving the camera's
				// path and labels.
				s.Timelines.RemoveAll(t => t.ObjectIndex != 0);
				s.Timelines[0].Points.RemoveAll(p => p is ShootingEngine.CommandObject);
				s.Timelines[0].SetModified();
			}
			// The test's script runs after the trimming and once for every scene loaded, so each
			// script checks s.Name itself.
			script(s);
		};
		SceneManager.LoadScene("MissionCommon");
		// Stage scenes are added on top of MissionCommon. The two steps run before Scene is read
		// from MissionScene.Common.
		foreach (var stage in stages) { SceneManager.LoadScene(stage, LoadSceneMode.Additive); }
		EngineLoop.Step(2);
		Scene = MissionScene.Common;
	}

	/// <summary>Sets the quest as the quest menu's start does, then loads its mission.</summary>
	protected void LoadQuest(QuestData quest, Action<MissionScene> script)
	{
		QuestSelectMenuViewModel.questData = quest;
		QuestSelectMenuViewModel.questFlag = true;
		// Mission 6 also needs its Mission6 scene. Other quest missions load MissionCommon alone.
		Load(quest.MissionNo, script, quest.MissionNo == 6 ? new[] { "Mission6" } : new string[0]);
	}

	/// <summary>A quest of mission 1 from its start label: no medals, limits or designations.</summary>
	protected static QuestData NewQuest(int id, QuestStates type, int count, float time, QuestType sub = QuestType.None)
	{
		// -1 and "None" leave the medal, limit and designation fields unset. Tests assign only the
		// fields they check after this call.
		return new QuestData
		{
			Id = id, MainType = type, SubType = sub, ThirdType = QuestType.None, AchievementConditionCount = count, AchievementConditionTime = time,
			WeaponMedal1 = -1, WeaponMedal2 = -1, ArmorMedal = -1, TimeMedal = -1, CountMedal = -1, LimitTime = -1, Armor = 100,
			EnemyDesignation = "None", Weapon1Designation = -1, Weapon2Designation = -1, EnergyRestriction = -1,
			Difficulty = Difficulties.Normal, MissionNo = 1, StartPeriod = -1, Category = "Quest", Period = Periods.none, Label = "Period1",
			Title = "Title", Description = "Description",
		};
	}

	/// <summary>Waits for the quest start screen to take Submit, then presses it.</summary>
	protected void StartQuest()
	{
		StepUntil(() => Hud.questActiveButton, 60 * 5);
		Tap("Return");
	}

	/// <summary>An enemy's hit as a shot of the weapon gives it.</summary>
	protected void Shoot(EnemyObject enemy, int weaponId = 1001)
	{
		// The hit uses the weapon's master row, the enemy's own position and Vector3.back. Score
		// and kill counting therefore go through the enemy's Damage method.
		enemy.Damage(Status.MasterData.WeaponMaster[weaponId], enemy.transform.position, Vector3.back);
	}

	public override void Dispose()
	{
		MissionScene.Script = null;
		QuestSelectMenuViewModel.questFlag = false;
		ShootingUI.questStartFlag = false;
		Pauser.Init();
		base.Dispose();
	}
}

/// <summary>Quest play: QuestGameStatus and its tasks, clear and failure, medals saved.</summary>
public class QuestPlayTests : StageTest
{
	static void Normal(MissionScene s)
	{
		// Adds a command to MissionCommon's timeline 0 that puts the game into GameStates.Normal.
		// Other scenes are left as they are.
		if (s.Name == "MissionCommon") { Actors.Commands(s, 0, Mission.State(1, GameStates.Normal)); }
	}

	[Fact]
	public void ShootingTheTargetsClearsTheCountQuestAndSavesItsMedals()
	{
		var quest = NewQuest(1001, QuestStates.CountQuest, 2, 30f, QuestType.Time);
		// The armour medal threshold equals the starting armour of 100. It is met here because no
		// damage is taken.
		quest.ArmorMedal = 100;
		LoadQuest(quest, s =>
		{
			Normal(s);
			if (s.Name != "MissionCommon") { return; }
			Actors.Target(s, "Target", 0, new Vector3(0, 0, 8), 60 * 60);
			Actors.Target(s, "Target (1)", 0, new Vector3(0, 0, 12), 60 * 60);
		});
		Assert.True(ShootingUI.questStartFlag);
		StartQuest();
		Assert.False(Pauser.IsPausing);

		var targets = UnityEngine.Object.FindObjectsOfType<TargetObject>();
		StepUntil(() => targets.All(t => t.gameObject.activeInHierarchy), 60);
		foreach (var target in targets) { Shoot(target); }
		// Killing the two targets is worth 100 points in total.
		Assert.Equal(100, CommonData.Instance.TotalScore);
		// The clear lands within two steps of the second kill. The clear and the armour medal are
		// saved at once, before the clear screen is dismissed.
		StepUntil(() => Quest.State == QuestStates.QuestClear, 2);
		Assert.True(Singleton<SaveData>.Instance.IsQuestCleared(1001));
		Assert.True(Singleton<SaveData>.Instance.IsAromrMedalCleared(1001));

		// Return is tapped only after task 0 of the QuestClear state reports true. The scene then
		// asks for MenuManager with Clear stored as the quest result.
		StepUntil(() => (bool)Quest.GetQuestGameStateTaskValue(QuestStates.QuestClear, 0), 60 * 5);
		Tap("Return");
		StepUntil(() => SceneManager.Requested.Contains("MenuManager"), 60 * 3);
		Assert.Equal(MissionResuts.Clear, CommonData.Instance.QuestResult);
	}

	[Fact]
	public void ReSortieFromThePauseRestartsTheQuestInPlaceWithItsEnemiesAlive()
	{
		var quest = NewQuest(1002, QuestStates.CountQuest, 2, 30f);
		quest.MissionNo = 4;                       // the mission whose scenes hold MissionNPC
		QuestSelectMenuViewModel.questData = quest;
		QuestSelectMenuViewModel.questFlag = true;
		// Mission 4 loads MissionNPC alongside MissionCommon, and the quest statics are set by
		// hand in place of LoadQuest.
		Load(4, s =>
		{
			Normal(s);
			if (s.Name != "MissionCommon") { return; }
			for (int i = 0; i < 2; i++) { Actors.Target(s, "Target" + i, 0, new Vector3(i * 3, 0, 8), 60 * 60); }
		}, "MissionNPC");
		StartQuest();
		var targets = UnityEngine.Object.FindObjectsOfType<TargetObject>();
		StepUntil(() => targets.All(t => t.gameObject.activeInHierarchy), 60);
		Shoot(targets[0]);
		Assert.True(targets[0].IsDead);

		// Escape waits until the start flag drops, so the pause menu opens during play and not on
		// the start screen.
		StepUntil(() => !ShootingUI.questStartFlag, 60);
		Tap("Escape");
		EngineLoop.Step(6);
		Tap("DownArrow");
		EngineLoop.Step(6);
		Tap("Return");                             // ReSortie: in a quest, at once and in place
		StepUntil(() => !Pauser.IsPausing && !Status.IsPausing, 60 * 3);
		// No request names NowLoadingManager, so the restart stays inside the loaded scene.
		Assert.Equal(SceneManager.Requested.Count, SceneManager.Requested.Count(r => r != "NowLoadingManager"));
		StepUntil(() => targets.All(t => t.gameObject.activeInHierarchy && !t.IsDead), 60);
		StartQuest();
		Shoot(targets[0]);                         // counts as the first kill again, not the second
		EngineLoop.Step(2);
		Assert.NotEqual(QuestStates.QuestClear, Quest.State);
		Shoot(targets[1]);
		StepUntil(() => Quest.State == QuestStates.QuestClear, 2);
	}

	[Theory]
	[InlineData(QuestStates.CountQuest)]
	[InlineData(QuestStates.MoveQuest)]
	[InlineData(QuestStates.ComboQuest)]
	public void AClearBeatsATimeoutInTheSameFrame(QuestStates type)
	{
		// Count 1 with a 0.01 s limit makes the timeout and the clear from the shots fall
		// together. Clear must still be the final state and must be saved.
		var quest = NewQuest(1004, type, 1, 0.01f, QuestType.Time);
		quest.EnemyDesignation = "Target";
		LoadQuest(quest, s =>
		{
			Normal(s);
			if (s.Name != "MissionCommon") { return; }
			for (int i = 0; i < 2; i++) { Actors.Target(s, "Target" + i, 0, new Vector3(i * 3, 0, 8), 60 * 60); }
		});
		StepUntil(() => Hud.questActiveButton, 60 * 5);
		foreach (var target in UnityEngine.Object.FindObjectsOfType<TargetObject>()) { Shoot(target); }
		Tap("Return");
		Assert.Equal(QuestStates.QuestClear, Quest.State);
		Assert.True(Singleton<SaveData>.Instance.IsQuestCleared(1004));
	}

	[Theory]
	[InlineData(QuestStates.EndureQuest, QuestStates.QuestClear)]
	[InlineData(QuestStates.TimeQuest, QuestStates.QuestFailed)]
	public void WhenTheTimeRunsOut(QuestStates type, QuestStates end)
	{
		// Count 0 with 5 s. An EndureQuest that lasts the time clears, and a TimeQuest that runs
		// out fails.
		LoadQuest(NewQuest(1005, type, 0, 5f), Normal);
		StartQuest();
		StepUntil(() => Quest.State == end, 60 * 6);
		// The matching overlay under FullHD must show while the game is paused. Only the clear
		// case is saved as cleared.
		var shown = Scene.FullHD.Find(end == QuestStates.QuestClear ? "QuestClear" : "QuestFailed").gameObject;
		StepUntil(() => shown.activeSelf && Pauser.IsPausing, 60 * 3);
		Assert.Equal(end == QuestStates.QuestClear, Singleton<SaveData>.Instance.IsQuestCleared(1005));
	}

	[Fact]
	public void ACombosOfHitsClearTheComboQuestWithItsWeaponAndArmourMedals()
	{
		// Weapon medals 1003 and 1001 are the two weapons Load puts in the slots. The armour medal
		// is 80.
		var quest = NewQuest(1006, QuestStates.ComboQuest, 2, 30f, QuestType.Time);
		quest.WeaponMedal1 = 1003;
		quest.WeaponMedal2 = 1001;
		quest.ArmorMedal = 80;
		LoadQuest(quest, s =>
		{
			Normal(s);
			if (s.Name != "MissionCommon") { return; }
			for (int i = 0; i < 3; i++) { Actors.Target(s, "Target" + i, 0, new Vector3(i * 3 - 3, 0, 8), 60 * 60); }
		});
		StartQuest();
		StepUntil(() => Status.State == GameStates.Normal, 60);
		// Taking 10 damage before the shots shows that the armour medal of 80 is still met after a
		// hit.
		Status.Damage(10);
		foreach (var target in UnityEngine.Object.FindObjectsOfType<TargetObject>()) { Shoot(target); }
		Assert.Equal(2, Status.Combo);
		StepUntil(() => Quest.State == QuestStates.QuestClear, 2);
		Assert.True(Singleton<SaveData>.Instance.IsWeaponMedalCleared(1006));
		Assert.True(Singleton<SaveData>.Instance.IsAromrMedalCleared(1006));
	}
}
