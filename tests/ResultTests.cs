/*
 * Covers what follows a cleared Normal mission. ClearMission sets up CommonData, adds score and
 * booty, calls ClearMission with the weapon reward table and loads MenuManager, keeping the menu
 * and score view models in fields. Tests then check the save data written, the score list, its
 * high-score mark, and the result menu's choices, reached with delayed key taps.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>After a mission: ClearMission's booty and records, the score menu, the result menu's choices.</summary>
public class ResultTests : EngineTest
{
	MenuManager menu;
	ScoreMenuViewModel score;

	/// <summary>A mission of Normal that scored, picked up weapons and armour and was cleared; then the menu scene it asks for.</summary>
	void ClearMission(int missionNo, long points, int weapons, int armors)
	{
		Program.RegisterScenes();
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		common.Difficulty = Difficulties.Normal;
		common.StartMissionNo = common.MissionNo = missionNo;
		common.StartPeriod = common.Period = Periods.begining;
		common.StartMission();
		common.AddScore(points);
		for (int i = 0; i < weapons; i++) { common.IncrementBootyItem(ItemTypes.Weapon); }
		for (int i = 0; i < armors; i++) { common.IncrementBootyItem(ItemTypes.Armor); }
		common.ClearMission(GameData.Table<WeaponRewardMaster>("WeaponRewardMaster"));
		SceneManager.LoadScene("MenuManager");
		EngineLoop.Step(8);
		// Takes only an object whose exact type is MenuManager and skips components of derived
		// types.
		menu = Object.FindObjectsOfType<MenuManager>().First(m => m.GetType() == typeof(MenuManager));
		score = Object.FindObjectOfType<ScoreMenuViewModel>();
	}

	static Image HighScoreMark { get { return Object.FindObjectsOfType<Image>().First(i => i.name == "HighScoreImage"); } }

	/// <summary>Skips the count-up, then leaves the score list.</summary>
	void LeaveScore()
	{
		Tap("Return");
		// The second Return is tapped only once the mode has reached ItemView, within ten steps.
		StepUntil(() => score.Mode == ScoreMenuViewModel.ScoreMenuMode.ItemView, 10);
		Tap("Return");
	}

	static void Choose(string key)
	{
		EngineLoop.Step(6);
		Tap(key);
	}

	[Fact]
	public void ClearedMissionShowsBootyThenSortiesToTheNextMission()
	{
		// Mission 2 with 2 weapons and 4 armour pickups. Weapon 2002 arrives brand new, armour
		// goes from 100 to 104, 12345 becomes the high score, and progress becomes missionClear.
		ClearMission(2, 12345, 2, 4);
		var save = Singleton<SaveData>.Instance;
		Assert.Equal(SaveData.WeaponStates.brandNew, save.GetWeaponState(2002));
		Assert.Equal(104, save.Armor);
		Assert.Equal(12345, save.GetHighScore(Difficulties.Normal, 2));
		Assert.Equal(Periods.missionClear, save.GetProgress(Difficulties.Normal, 2));

		Assert.Equal(ScoreMenuViewModel.ScoreMenuMode.ScoreEffect, score.Mode);
		// The list shows the weapon count as "2" and the armour as before→after.
		Assert.Equal(new[] { "2", "100→104" }, score.ViewReference.ListItem.Select(i => i.ItemCount));
		Assert.Contains("100→104", Object.FindObjectsOfType<ScoreMenuItemView>().Select(v => v.CountText.text));
		StepUntil(() => HighScoreMark.enabled, 60);   // the ranking took the score: a new record
		LeaveScore();
		Assert.Equal(OperationsHeadquartersMenu.ResultMenu, menu.MenuModeList.Last());
		// The result menu points to the next mission, 3, which Sortie then loads from begining.
		Assert.Equal("Stage3", Object.FindObjectOfType<ResultMenuViewModel>().ViewReference.ImageID);
		Assert.Equal("Mission 3", TextOf<ResultMenuMissionTitleTextView>());
		Choose("Return");                    // Sortie
		StepUntil(() => SceneManager.Requested.Contains("NowLoadingManager"), 60 * 3);
		Assert.Equal(3, CommonData.Instance.MissionNo);
		Assert.Equal(Periods.begining, CommonData.Instance.Period);
	}

	[Fact]
	public void LowerScoreKeepsTheRecordWithoutTheMark()
	{
		Singleton<SaveData>.Instance.SetHighScore(Difficulties.Normal, 2, 99999);
		// The leaderboard already holds 99999 for the local user. The 12345 is not a new record
		// there, so the mark stays off.
		SteamUserStats.AddEntryForTest("Normal_Stage2", SteamUser.GetSteamID().m_SteamID, null, 99999);
		ClearMission(2, 12345, 0, 0);
		Assert.Equal(99999, Singleton<SaveData>.Instance.GetHighScore(Difficulties.Normal, 2));
		Assert.Empty(score.ViewReference.ListItem);   // no booty, armour unchanged
		EngineLoop.Step(60);
		Assert.False(HighScoreMark.enabled);
	}

	[Fact]
	public void LastMissionGivesTheSpecialWeaponAndGoesBackToTheTopMenu()
	{
		ClearMission(6, 1000, 1, 0);
		Assert.True(CommonData.Instance.IsGameClear);
		// One weapon pickup on the last mission yields two booty weapons, 3004 and 8001, and 8001
		// is saved as brand new.
		Assert.Equal(new[] { 3004, 8001 }, CommonData.Instance.BootyWeaponsIds);
		Assert.Equal(SaveData.WeaponStates.brandNew, Singleton<SaveData>.Instance.GetWeaponState(8001));
		LeaveScore();
		StepUntil(() => menu.MenuModeList.Last() == OperationsHeadquartersMenu.TopMenu, 60 * 3);
		// With the game cleared, the result menu is skipped and the menu goes back to the top.
		Assert.DoesNotContain(OperationsHeadquartersMenu.ResultMenu, menu.MenuModeList);
		// the weapon window lists 3004 after the missile; slot 1 takes it
		EngineLoop.Step(60);
		Choose("S");
		Choose("Return");
		StepUntil(() => menu.ViewModelReference.MenuMode == OperationsHeadquartersMenu.WeponSelect, 120);
		Choose("Return");
		Choose("D");
		Choose("D");
		Assert.Equal(3004, Object.FindObjectOfType<WeaponSelectViewModel>().ViewReference.SelectedItemProperty.Id);
		Choose("Return");
		Assert.Equal(3004, Singleton<SaveData>.Instance.Weapon1ID);
	}

	[Fact]
	public void ResultChoicesSwitchTheMenuWithoutLeavingTheScene()
	{
		ClearMission(1, 500, 0, 0);
		LeaveScore();
		Choose("DownArrow");
		Choose("Return");                    // weapons
		Assert.Equal(OperationsHeadquartersMenu.WeponSelect, menu.MenuModeList.Last());
		// The weapon window is left by calling CancelMenuMode directly, not by a key.
		menu.CancelMenuMode();               // back from the weapon window
		var result = Object.FindObjectOfType<ResultMenuViewModel>();
		Choose("UpArrow");
		Choose("UpArrow");                   // past Sortie it wraps to Retreat
		Assert.Equal(ResultMenuViewModel.ViewReferenceData.ResutMenuIndex.Retreat, result.ViewReference.SelectResultMenuIndex);
		Choose("Return");
		Assert.Equal(OperationsHeadquartersMenu.TopMenu, menu.MenuModeList.Last());
		EngineLoop.Step(60 * 3);
		// Retreat only switches menus. After 60 * 3 more steps, MenuManager is still the only
		// scene ever requested.
		Assert.Equal(new[] { "MenuManager" }, SceneManager.Requested);
	}
}
