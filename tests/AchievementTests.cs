/*
 * These tests check that mission progress, armor and combo unlock the right achievements, judged
 * in three places: the Steam manager, which unlocks through SteamUserStats, the score menu's own
 * unlock check, and the offline AchievementManager. Each test first sets saved progress or
 * CommonData fields, then steps the engine loop so the manager can read them. Results are read
 * back from Steam under the achievement enum's name.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AchievementTests : EngineTest
{
	/// <summary>
	/// A failed GetAchievement call reads as false, the same as a locked achievement, so nothing
	/// reads as unlocked before the stats have arrived.
	/// </summary>
	static bool Steam(Achievements achievement)
	{
		bool achieved;
		return SteamUserStats.GetAchievement(achievement.ToString(), out achieved) && achieved;
	}

	[Fact]
	public void ProgressUnlocksSteamAchievementsOnceTheStatsHaveArrived()
	{
		var save = Singleton<SaveData>.Instance;
		save.SetProgress(Difficulties.Easy, 1, Periods.missionClear);
		save.Armor = 150;
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		new GameObject("SteamAchievementManager").AddComponent<SteamAchievementManager>();
		// One frame is not enough, so the assert below expects nothing unlocked yet, and StepUntil
		// then allows up to five frames for the stats.
		EngineLoop.Step();
		Assert.False(Steam(Achievements.ClearEasyMission1));

		StepUntil(() => Steam(Achievements.ClearEasyMission1), 5);
		Assert.True(Steam(Achievements.Armor150));
		Assert.False(Steam(Achievements.Armor200));
		Assert.False(Steam(Achievements.ClearEasyMission2));
		Assert.False(Steam(Achievements.ThroughClearNormal));

		// A run cleared through from mission 1 on Normal.
		common.Difficulty = Difficulties.Normal;
		common.StartMissionNo = 1;
		common.StartPeriod = Periods.begining;
		common.MissionNo = 6;
		common.MissionResult = MissionResuts.Clear;
		// StartMissionNo 1 from the beginning period with mission 6 cleared counts as a run played
		// through. The stats are already in, so one frame is enough, and only the Normal
		// through-clear unlocks, matching the difficulty.
		EngineLoop.Step();
		Assert.True(Steam(Achievements.ThroughClearNormal));
		Assert.False(Steam(Achievements.ThroughClearEasy));
	}

	[Fact]
	public void AMissionClearedFromTheMenusUnlocksItsAchievementOnce()
	{
		// the menus place the manager; it lives on through the mission, whose clear it unlocks
		Program.RegisterScenes();
		SceneManager.LoadScene("MenuManager");
		EngineLoop.Step(5);
		var common = CommonData.Instance;
		common.MissionNo = common.StartMissionNo = 1;
		common.Difficulty = Difficulties.Normal;
		common.Period = common.StartPeriod = Periods.boss;
		SceneManager.LoadScene("MissionCommon");
		EngineLoop.Step(2);
		var status = MissionScene.Common.GameStatus;
		Tap("Return");
		// Waits up to 60 * 20 frames for the MissonClear state's first task to report true.
		StepUntil(() => status.GetGameStateTaskValue<bool>(GameStates.MissonClear, 0), 60 * 20);
		// The clear state alone does not unlock the achievement. The second Return ends the clear,
		// and the unlock must follow within 60 * 3 frames.
		Assert.False(Steam(Achievements.ClearNormalMission1));
		Tap("Return");
		StepUntil(() => Steam(Achievements.ClearNormalMission1), 60 * 3);
		// The manager placed by the menu scene survives the load of MissionCommon, and no second
		// copy is made.
		Assert.Single(Object.FindObjectsOfType<SteamAchievementManager>());
		Assert.False(Steam(Achievements.ClearEasyMission1));
	}

	[Fact]
	public void TheScoreMenuListAndTheOfflineStoreJudgeByTheirOwnRules()
	{
		var save = Singleton<SaveData>.Instance;
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		// The asserts expect Hell's mission 6 clear to count for ClearExtraMission6, while
		// Inferno, which stopped at mission 2's boss, leaves its clear locked.
		save.SetProgress(Difficulties.Hell, 6, Periods.missionClear);
		save.SetProgress(Difficulties.Inferno, 2, Periods.boss);
		common.MaxCombo = 1500;
		// The lower value set afterwards must not undo the 1500, because Combo1000 still has to
		// read as unlocked against this CommonData.
		common.MaxCombo = 900;
		Assert.True(ScoreMenuAchivement.IsUnlocked(Achievements.ClearExtraMission6));
		Assert.False(ScoreMenuAchivement.IsUnlocked(Achievements.ClearInfernoMission2));
		Assert.True(ScoreMenuAchivement.IsUnlocked(Achievements.Combo1000, common));
		Assert.False(ScoreMenuAchivement.IsUnlocked(Achievements.Combo2000));

		// Two of sixty weapons owned is 3 %; four more make 10 %.
		Assert.False(ScoreMenuAchivement.IsUnlocked(Achievements.WeaponPercent10));
		foreach (var id in new[] { 1002, 8004, 8006, 8007 }) { save.GiveWeapon(id); }
		Assert.True(ScoreMenuAchivement.IsUnlocked(Achievements.WeaponPercent10));
		Assert.False(ScoreMenuAchivement.IsUnlocked(Achievements.Beginner));
		Assert.False(ScoreMenuAchivement.IsUnlocked(Achievements.AllMissionComplete));

		// A fresh AchievementManager is ready at once and keeps its own record, so unlocking here
		// leaves the one held by SystemManager untouched.
		var offline = new AchievementManager();
		Assert.True(offline.IsInitialize);
		Assert.False(offline.IsAchievement(Achievements.AllMissionComplete));
		offline.UnLockAchievement(Achievements.AllMissionComplete);
		Assert.True(offline.IsAchievement(Achievements.AllMissionComplete));
		Assert.False(SystemManager.Instance.AchivementManager.IsAchievement(Achievements.AllMissionComplete));
	}
}
