/*
 * Tests the headquarters menu's quest branch on top of a base class that loads the MenuManager
 * scene and moves through menus with key presses. InstallContent marks the Steamworks DLC at index
 * 0 installed, which decides whether the top menu offers QuestMenu. Press and Choose add the
 * frames a menu waits before it reads another key. Each test sets save data, then loads the menu,
 * then walks the level list, quest list, confirm step or weapon window. It also checks the static
 * quest state the menu leaves behind for the mission scene.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The MenuManager scene with the leaderboards, the content check and the menus' statics reset.</summary>
public abstract class MenuSceneTest : EngineTest
{
	protected static void InstallContent()
	{
		AppId_t dlc; bool available; string name;
		// Reads the DLC at index 0, with 128 as the name buffer size. The tests that need quests
		// call this before LoadMenu.
		SteamApps.BGetDLCDataByIndex(0, out dlc, out available, out name, 128);
		SteamApps.SetDlcInstalledForTest(dlc, true);
	}

	protected static MenuManager LoadMenu()
	{
		Program.RegisterScenes();
		SceneManager.LoadScene("MenuManager");
		EngineLoop.Step(60);
		return Object.FindObjectOfType<MenuManager>();
	}

	/// <summary>Moves the top menu's cursor down to the entry and enters it.</summary>
	protected static void Choose(OperationsHeadquartersMenu entry)
	{
		var top = Find<OperationsHeadquartersMenuViewModel>().ViewReference;
		// Presses S once for each row between the cursor and the entry. For example, cursor 0 and
		// entry index 1 give one press. The loop only moves down, so an entry above the cursor
		// gets no presses.
		for (int i = top.MenuType.IndexOf(entry) - top.SelectedMenuIndex; i > 0; i--) { Press("S"); }
		Press("Return");
		EngineLoop.Step(60);
	}

	protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	/// <summary>A key tap, then the frames a menu waits before it takes input again.</summary>
	protected static void Press(string key)
	{
		Tap(key);
		EngineLoop.Step(6);
	}
}

public class QuestMenuTests : MenuSceneTest
{
	[Fact]
	public void WithTheContentAQuestIsChosenAndStarted()
	{
		InstallContent();
		LoadMenu();
		var top = Find<OperationsHeadquartersMenuViewModel>();
		// With the content installed, QuestMenu is the second top-menu entry, so Choose presses S
		// once.
		Assert.Equal(OperationsHeadquartersMenu.QuestMenu, top.ViewReference.MenuType[1]);
		Choose(OperationsHeadquartersMenu.QuestMenu);
		Assert.True(Find<QuestMenuViewModel>().ViewReference.IsOpen);
		Press("Return");
		var quests = Find<QuestSelectMenuViewModel>();
		Assert.True(quests.ViewReference.IsOpen);
		// Level 1 lists quests 1001 and 1002, with the cursor on the first, whose medal and
		// description texts are checked.
		Assert.Equal(new[] { 1001, 1002 }, quests.ViewReference.QuestInfoList.Select(q => q.Id));
		Assert.Equal("Defeat 30 or more", quests.ViewReference.QuestInfoList[0].MedalDescriptionText[1]);
		Assert.StartsWith("Defeat the enemies.", TextOf<QuestDescriptionTextView>());

		Press("Return");
		Assert.Equal(QuestSelectMenuMode.QuestConfirm, quests.ViewReference.MenuMode);
		Assert.Equal(QuestConfirmType.WeaponChange, quests.ViewReference.SelectedQuestConfirmIndex);
		// The confirm step opens on WeaponChange. D moves to the next choice and Return starts the
		// quest.
		Press("D");
		Press("Return");

		// Starting a quest leaves its data in the static questFlag and questData and fills
		// CommonData from it. StageTest's Load reads these same statics in the mission scene.
		Assert.True(QuestSelectMenuViewModel.questFlag);
		Assert.Equal(1001, QuestSelectMenuViewModel.questData.Id);
		Assert.Equal(3, QuestSelectMenuViewModel.questData.Armor);
		Assert.Equal(1, CommonData.Instance.MissionNo);
		Assert.Equal(Difficulties.Easy, CommonData.Instance.Difficulty);
		Assert.Equal(TransitionTo.QuestSelect, CommonData.Instance.TransitionTo);
		StepUntil(() => SceneManager.Requested.Contains("NowLoadingManager"), 60 * 3);
	}

	[Fact]
	public void WithoutTheContentTheQuestMenuStaysClosed()
	{
		LoadMenu();
		Assert.False(TitleController.addContent);
		var top = Find<OperationsHeadquartersMenuViewModel>().ViewReference;
		// Without the content, QuestMenu is missing from both the entry list and the title map,
		// and the quest window stays closed.
		Assert.DoesNotContain(OperationsHeadquartersMenu.QuestMenu, top.MenuType);
		Assert.DoesNotContain(OperationsHeadquartersMenu.QuestMenu, top.MenuTitle.Keys);
		Assert.False(Find<QuestMenuViewModel>().ViewReference.IsOpen);
	}

	[Fact]
	public void ALevelOpensWhenItsConditionsAreMet()
	{
		var save = SaveData.Instance;
		save.SetQuestProgress(1001, QuestProgress.QuestClear);
		save.SetQuestProgress(1002, QuestProgress.QuestClear);
		InstallContent();
		LoadMenu();
		Choose(OperationsHeadquartersMenu.QuestMenu);
		var levels = Find<QuestMenuViewModel>();
		var level2 = levels.ViewReference.QuestInfomationList[1];
		Assert.Equal(2, levels.ViewReference.QuestInfomationList.Count);
		// Clearing 1001 and 1002 meets level 2's second condition but not its first. Return on
		// that level therefore does not open the quest list.
		Assert.True(level2.ReleaseCheckMark02);
		Assert.False(level2.ReleaseCheckMark01);
		Press("S");
		Press("Return");
		Assert.False(Find<QuestSelectMenuViewModel>().ViewReference.IsOpen);

		Press("Escape");
		EngineLoop.Step(60);
		// Clearing mission 6 on Easy meets the remaining condition. Re-entering the menu rebuilds
		// the list to three levels, marks level index 1 brand new, and S then Return opens a list
		// holding only quest 1012.
		save.SetProgress(Difficulties.Easy, 6, Periods.missionClear);
		Choose(OperationsHeadquartersMenu.QuestMenu);
		Assert.Equal(SaveData.QuestLevelStates.brandNew, save.GetQuestLevelState(1));
		Assert.Equal(3, levels.ViewReference.QuestInfomationList.Count);
		Press("S");
		Press("Return");
		Assert.Equal(new[] { 1012 }, Find<QuestSelectMenuViewModel>().ViewReference.QuestInfoList.Select(q => q.Id));
	}

	[Fact]
	public void AWeaponOverTheLevelLimitKeepsTheStartOutOfReach()
	{
		InstallContent();
		// Slot 1's weapon 1003 exceeds the level limit of quest 1002, the second quest reached
		// below, so the confirm screen sets limitOverFlag.
		SaveData.Instance.Weapon1ID = 1003;
		LoadMenu();
		Choose(OperationsHeadquartersMenu.QuestMenu);
		Press("Return");
		Press("S");
		Press("Return");
		var confirm = Find<ConfirmQuestMenuViewRootManager>();
		Assert.True(confirm.limitOverFlag);
		Press("D");
		var quests = Find<QuestSelectMenuViewModel>();
		// Over the limit, D leaves the cursor on WeaponChange. Return then only leads to the
		// weapon window, and questFlag stays false.
		Assert.Equal(QuestConfirmType.WeaponChange, quests.ViewReference.SelectedQuestConfirmIndex);

		Press("Return");
		Assert.Equal(QuestSelectMenuMode.WeaponSelect, quests.ViewReference.MenuMode);
		Assert.False(quests.ViewReference.IsOpen);
		Assert.False(QuestSelectMenuViewModel.questFlag);
	}

	[Fact]
	public void AQuestsWeaponChangeKeepsToItsLevelLimit()
	{
		InstallContent();
		SaveData.Instance.GiveWeapon(8001);   // level 5
		SaveData.Instance.Weapon2ID = 8001;
		LoadMenu();
		Choose(OperationsHeadquartersMenu.QuestMenu);
		Press("Return");
		Press("Return");
		Press("Return");
		// quest 1001 has no limit (-1): every weapon held is usable; slot 1's laser puts the cursor on the missile
		Press("Return");
		var weapons = Find<WeaponSelectViewModel>();
		// Collects, in genre order, the ids of every weapon that is neither notUse nor notOwn
		// under the open quest's limit.
		System.Func<int[]> usable = () => weapons.GenreWeapons.SelectMany(g => g).Where(w => w.State != SaveData.WeaponStates.notUse && w.State != SaveData.WeaponStates.notOwn).Select(w => w.Id).ToArray();
		Assert.Equal(new[] { 1001, 2001, 8001 }, usable());
		Press("Return");
		Assert.Equal(2001, SaveData.Instance.Weapon1ID);

		// quest 1002 has limit 1: only level 1 is usable; slot 2's weapon opens its genre, with none usable: up keeps the cursor on the first row
		Press("Escape");
		Press("Escape");
		Press("S");
		Press("Return");
		Press("Return");
		Press("S");
		Press("Return");
		Assert.Equal(new[] { 1001, 2001 }, usable());
		// Slot 2 holds 8001, so the window opens on that weapon's genre, index 7. W keeps the item
		// cursor at 0, and Return leaves 8001 in slot 2.
		Assert.Equal(7, weapons.SelectedViewGenreIndex);
		Press("W");
		Assert.Equal(0, weapons.SelectedViewItemIndex);
		Press("Return");
		Assert.Equal(8001, SaveData.Instance.Weapon2ID);
	}

	[Fact]
	public void BackFromAQuestTheMedalsPopInAndAClearedLevelGivesItsWeapon()
	{
		var save = SaveData.Instance;
		save.SetQuestProgress(1001, QuestProgress.QuestClear);
		save.SetQuestAromrMedalProgress(1001, QuestProgress.QuestClear);
		save.SetQuestProgress(1002, QuestProgress.QuestClear);
		// These cursors are static and outlive a scene. They are reset so the returning menu
		// starts on the first level and the first quest.
		QuestMenuViewModel.selectIndex = 0;
		QuestSelectMenuViewModel.selectIndex = 0;
		// A CommonData whose QuestResult is Clear exists before the menu loads. This is what makes
		// LoadMenu show the medals and the level-clear message.
		new GameObject("CommonData").AddComponent<CommonData>().QuestResult = MissionResuts.Clear;

		LoadMenu();
		Assert.Equal(SaveData.WeaponStates.brandNew, save.GetWeaponState(1002));
		var popup = Object.FindObjectsOfType<GeneralWindowViewModel>().Single(g => g.name == "QuestGeneralWindow");
		Assert.StartsWith("Every quest of level 1 cleared.", popup.ViewReference.TitleText);
		// The medal images are sorted by name. After 120 steps the first and third are lit and the
		// second is not.
		var medals = Object.FindObjectsOfType<QuestMedalView>().OrderBy(m => m.name).Select(m => m.GetComponent<UnityEngine.UI.Image>()).ToArray();
		EngineLoop.Step(120);
		Assert.True(medals[0].enabled);
		Assert.False(medals[1].enabled);
		Assert.True(medals[2].enabled);
		Assert.True(save.IsArmorMedalAnimation(1001));
		save.LoadAll();
		Assert.True(save.IsNormalMedalAnimation(1001));

		// Closing the message gives the quest list its input back.
		Press("Return");
		Press("S");
		Assert.Equal(1, Find<QuestSelectMenuViewModel>().ViewReference.SelectedQuestIndex);

		// back on the top menu, the weapon window lists the level's weapon after the laser; slot 1 takes it
		Press("Escape");
		Press("Escape");
		EngineLoop.Step(60);
		Choose(OperationsHeadquartersMenu.WeponSelect);
		Press("Return");
		Press("S");
		Press("Return");
		Assert.Equal(1002, save.Weapon1ID);
	}
}
