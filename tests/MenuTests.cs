/*
 * Drives the menu, loading and title scenes with key taps and engine steps, then reads the view
 * models, scene requests, CommonData and SaveData. Progress is written to the SaveData singleton
 * before a menu opens so that the lists are built from it. OpenMissionSelect waits for the fade-in
 * plus six frames before the first tap. MissionScenes swaps in small builder scenes, and Dispose
 * puts the registered ones back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The headquarters menu, the mission select, the loading, and the lists and dialogs.</summary>
public class MenuTests : EngineTest
{
	static SaveData Save { get { return Singleton<SaveData>.Instance; } }

	static T Find<T>() where T : Component
	{
		// LINQ First throws when no object of type T is loaded.
		return Object.FindObjectsOfType<T>().First();
	}

	static MenuManager OpenMenu()
	{
		Program.RegisterScenes();
		SceneManager.LoadScene("MenuManager");
		// Ten frames let the menu scene set itself up before it is searched.
		EngineLoop.Step(10);
		return Find<MenuManager>();
	}

	/// <summary>From the top menu into the mission select, ready for input.</summary>
	static MissionSelectViewModel OpenMissionSelect()
	{
		OpenMenu();
		Tap("Return");
		var select = Find<MissionSelectViewModel>();
		// Waits up to 120 frames for the select window to fade in fully; six more frames then pass
		// before any tap.
		StepUntil(() => select.GetComponent<CanvasGroup>().alpha == 1f, 120);
		EngineLoop.Step(6);
		return select;
	}

	[Fact]
	public void TopMenuOpensTheChosenWindowAndGoesBackToTheTitle()
	{
		var select = OpenMissionSelect();
		var manager = Find<MenuManager>();
		var top = Find<OperationsHeadquartersMenuViewModel>();
		// After the opening Return the manager is in its first-window mode; Escape brings it back
		// to TopMenu.
		Assert.Equal(OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst, manager.ViewModelReference.MenuMode);
		Assert.Equal("Mission Select", Find<HeaderPanelViewModel>().ViewReference.HeaderText);
		Assert.Equal("Mission Select", TextOf<HeaderTextView>());

		Tap("Escape");
		Assert.Equal(OperationsHeadquartersMenu.TopMenu, manager.ViewModelReference.MenuMode);
		Assert.Equal(0f, select.GetComponent<CanvasGroup>().alpha);
		EngineLoop.Step(6);
		// W moves the top menu onto its return-to-title item, whose text the message window shows.
		Tap("W");
		Assert.Equal(OperationsHeadquartersMenu.TitleBack, top.ViewReference.SelectedMenu);
		Assert.Equal("Return to the title screen.", Find<MessageWindowViewModel>().ViewReference.MessageText);
		Assert.Equal("Return to the title screen.", TextOf<MessageWindowMessageTextView>());
		Tap("Return");
		// Allows four seconds of frames for the Title scene to be requested.
		StepUntil(() => SceneManager.Requested.Contains("Title"), 60 * 4);
	}

	[Fact]
	public void MissionDifficultyAndPeriodAreChosenThenTheLoadingIsAskedFor()
	{
		var select = OpenMissionSelect();
		Tap("Return");
		// Return picks mission 1, S moves to the second difficulty (Normal), and the next two
		// Returns confirm it and the first period.
		Tap("S");
		Tap("Return");
		Tap("Return");
		Assert.Equal(MissionSelectViewModel.MissionMenuMode.MissionStart, select.ViewReference.MenuMode);
		Assert.Equal(new[] { "　Mission 1", "Normal" }, new[] { TextOf<MissionTitleTextView>(), TextOf<DifficultyTextView>(select.transform.Find("PeriodSelectMenu/DifficultySelectMenu/Difficulty1")) });
		// The save folder is removed before the final confirm, so the file check below proves that
		// starting the mission writes UserData.json.
		Directory.Delete(Path.Combine(DataPath, "SaveData"), true);
		Tap("Return");

		var common = SingletonMonoBehaviour<CommonData>.Instance;
		Assert.Equal(new object[] { 1, 1, Difficulties.Normal, Periods.begining, TransitionTo.MenuHeadquarter },
			new object[] { common.StartMissionNo, common.MissionNo, common.Difficulty, common.StartPeriod, common.TransitionTo });
		Assert.True(File.Exists(Path.Combine(DataPath, "SaveData", "UserData.json")));
		StepUntil(() => SceneManager.Requested.Contains("NowLoadingManager"), 60 * 3);
	}

	[Fact]
	public void OnlyReachedMissionsDifficultiesAndPeriodsAreOffered()
	{
		Save.SetProgress(Difficulties.Easy, 1, Periods.missionClear);
		Save.SetProgress(Difficulties.Easy, 2, Periods.middle);
		// The mission 6 clears do not add mission 6 to the list, which holds only missions 1 and
		// 2.
		foreach (var d in new[] { Difficulties.Easy, Difficulties.Normal, Difficulties.Hard }) { Save.SetProgress(d, 6, Periods.missionClear); }
		var select = OpenMissionSelect();
		var view = select.ViewReference;
		Assert.Equal(new[] { 1, 2 }, view.MissionInfomationList.Select(m => m.Stage));

		Tap("S");
		Tap("Return");
		Assert.Equal(new[] { Difficulties.Easy, Difficulties.Normal, Difficulties.Hard, Difficulties.Hardest }, view.DifficultyText.Keys);
		// Mission 2 reached its middle period on Easy, so Easy offers beginning and middle, while
		// Normal (one S below) offers only beginning.
		Assert.Equal(new[] { Periods.begining, Periods.middle }, view.PeriodText.Keys);
		Tap("S");
		Assert.Equal(new[] { Periods.begining }, view.PeriodText.Keys);

		// Back out step by step: difficulty, then mission select, where Up wraps to the last row.
		Tap("Escape");
		Assert.Equal(MissionSelectViewModel.MissionMenuMode.MissionSelect, view.MenuMode);
		Tap("W");
		// With two rows the cursor goes 1, then 0, then wraps back to 1.
		Tap("W");
		Assert.Equal(1, view.SelectedMissionMenuIndex);
	}

	[Fact]
	public void TheExtraModeSkipsTheDifficultyAndStartsOnHell()
	{
		Save.SetProgress(Difficulties.Inferno, 6, Periods.missionClear);
		// the mission list runs to mission 6, and the cursor is left on mission 5; the extra list holds missions 1 and 2
		for (int stage = 1; stage <= 5; stage++) { Save.SetProgress(Difficulties.Easy, stage, Periods.missionClear); }
		Save.SetProgress(Difficulties.Hell, 1, Periods.missionClear);
		OpenMissionSelect();
		// Four S taps leave the cursor on mission 5 (index 4) before Escape returns to the top
		// menu.
		for (int i = 0; i < 4; i++) { Tap("S"); }
		Tap("Escape");
		EngineLoop.Step(6);
		Tap("S");
		Assert.Equal(OperationsHeadquartersMenu.DifficultyHell, Find<OperationsHeadquartersMenuViewModel>().ViewReference.SelectedMenu);
		Tap("Return");
		var select = Find<MissionSelectViewModel>();
		StepUntil(() => select.GetComponent<CanvasGroup>().alpha == 1f, 120);
		Assert.Equal("Extra Mission", Find<HeaderPanelViewModel>().ViewReference.HeaderText);
		EngineLoop.Step(6);
		// The extra list opens with its cursor on index 0, not on the mission left selected in the
		// normal list.
		Assert.Equal(0, select.ViewReference.SelectedMissionMenuIndex);
		Assert.Equal(select.ViewReference.MissionInfomationList[0].MissionTitle, select.ViewReference.MissionTitle);
		Tap("Return");
		// One Return goes from the mission straight to the period choice; no difficulty step comes
		// between them.
		Assert.Equal(MissionSelectViewModel.MissionMenuMode.PeriodSelect, select.ViewReference.MenuMode);
		Tap("Return");
		Tap("Return");
		Assert.Equal(Difficulties.Hell, SingletonMonoBehaviour<CommonData>.Instance.Difficulty);
	}

	[Fact]
	public void ALongMissionListScrollsKeepingItsVisibleRows()
	{
		for (int stage = 1; stage <= 5; stage++) { Save.SetProgress(Difficulties.Easy, stage, Periods.missionClear); }
		var select = OpenMissionSelect();
		var list = select.GetComponentInChildren<ScrollList>();
		for (int i = 0; i < 4; i++) { Tap("S"); }
		// Four S taps put the cursor on row 4; thirty frames let the scroll settle.
		EngineLoop.Step(30);

		Assert.Equal(1, list.ViewTopIndex);
		// Rows are 80 units tall, so a top index of 1 means the contents are raised by 80.
		Assert.Equal(80f, list.ContentsRect.localPosition.y);
		// Turns each panel's y into a row number, for example y = -160 gives row 2. Every row from
		// the top index to the last visible one must have a panel.
		var rows = list.PanelObject.Select(p => Mathf.RoundToInt(-p.transform.localPosition.y / 80f)).ToArray();
		for (int row = 1; row < 1 + list.ViewMax; row++) { Assert.Contains(row, rows); }
		Assert.True(select.transform.Find("UpArrow").gameObject.activeSelf);
	}

	[Fact]
	public void AllMissionsClearedShowsTheGeneralWindowUntilItIsClosed()
	{
		OpenMenu();
		SystemManager.Instance.AchivementManager.UnLockAchievement(Achievements.AllMissionComplete);
		EngineLoop.Step(6);
		var general = Find<GeneralWindowViewModel>();
		var top = Find<OperationsHeadquartersMenuViewModel>();
		Assert.Equal("All missions cleared. Congratulations!", general.ViewReference.TitleText);
		Assert.Equal("All missions cleared. Congratulations!", TextOf<GeneralWindowTitleTextView>(general));
		Assert.True(general.GetComponent<Animator>().GetBool("IsOpen"));

		Tap("S");
		// While the general window is open, S does not move the top menu's cursor.
		Assert.Equal(0, top.ViewReference.SelectedMenuIndex);
		Tap("Return");
		Assert.False(general.GetComponent<Animator>().GetBool("IsOpen"));
		EngineLoop.Step(6);
		Tap("S");
		// After the window closes and six frames pass, the same S moves the cursor to 1.
		Assert.Equal(1, top.ViewReference.SelectedMenuIndex);
	}

	[Fact]
	public void ErrorWindowStartsOnNoAndItsCursorStopsAtTheEnds()
	{
		OpenMenu();
		var error = Find<ErrorWindowViewModel>();
		// Opens the window by sending its open event directly, not through a key.
		error.OnNotify(MenuEvent.OnEventErrorWindowOpen, 0);
		EngineLoop.Step(6);
		Assert.Equal((int)ErrorWindowViewModel.ViewReferenceData.ErrorMenuMenu.NO, error.ViewReference.SelectedMenuIndex);
		Tap("D");
		Assert.Equal(1, error.ViewReference.SelectedMenuIndex);
		Tap("A");
		Tap("A");
		// The second A tap still leaves 0, so the cursor stops at the end rather than wrapping.
		Assert.Equal(0, error.ViewReference.SelectedMenuIndex);
		Tap("Return");
		Assert.False(error.GetComponent<Animator>().GetBool("IsOpen"));
	}

	[Fact]
	public void TitleQuitDialogSpeaksTheTextLanguageClosesOnNoAndQuitsOnYes()
	{
		// The text language is set before the Title scene loads, and the dialog's texts come out
		// in Chinese.
		Save.TextLanguage = Languages.Chinese;
		Program.RegisterScenes();
		SceneManager.LoadScene("Title");
		EngineLoop.Step(2);
		var model = Find<ApplicationQuitModel>();
		var menu = Find<Menu>();
		var title = Find<ApplicationExitMenu>().gameObject;
		var texts = new[] { "QuitMessage", "Menu/Yes/Text", "Menu/No/Text" }.Select(p => model.transform.Find(p).GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(new[] { "要退出游戏吗？", "是", "否" }, texts);
		// The quit dialog's menu starts disabled and only takes input once the dialog is open.
		Assert.False(menu.enabled);

		// the title's second item opens the dialog, on No; No closes it and gives the title menu back
		Tap("S");
		Tap("Return");
		StepUntil(() => menu.enabled && !title.activeSelf, 60);
		Assert.Equal(1f, model.GetComponent<CanvasGroup>().alpha);
		// The dialog opens with its cursor on 1, the No item.
		Assert.Equal(1, menu.Value);
		Tap("Return");
		StepUntil(() => title.activeSelf, 60);
		Assert.Equal(0f, model.GetComponent<CanvasGroup>().alpha);
		Assert.False(Application.QuitRequested);

		// a disabled item is passed over; Yes quits
		Tap("Return");
		StepUntil(() => menu.enabled && menu.gameObject.activeSelf, 60);
		menu.IsMenuItemEnabled = i => i != 0;
		Tap("A");
		// With item 0 disabled, A has no other item to move to, and the cursor stays on 1.
		Assert.Equal(1, menu.Value);
		menu.IsMenuItemEnabled = null;
		Tap("A");
		Assert.Equal(0, menu.Value);
		// Moving onto Yes plays its MenuItemActive animation.
		Assert.True(menu.transform.Find("Yes").GetComponent<Animation>().IsPlaying("MenuItemActive"));
		Tap("Return");
		StepUntil(() => Application.QuitRequested, 60);
	}

	/// <summary>Mission scenes of the test: an Inactivator and one object each.</summary>
	static void MissionScenes(params string[] names)
	{
		QuestSelectMenuViewModel.questFlag = false;
		Program.RegisterScenes();
		foreach (var name in names)
		{
			var n = name;
			// Each listed scene is replaced by a builder that makes an Inactivator and an object
			// named after the scene plus "Stage".
			SceneManager.SetSceneBuilder(n, () => { new GameObject("Inactivator").AddComponent<Inactivator>(); new GameObject(n + "Stage"); });
		}
	}

	public override void Dispose()
	{
		base.Dispose();
		// Clears the builders that these tests may replace and registers the scenes again, so
		// later tests get the registered scenes.
		foreach (var name in new[] { "MissionCommon", "Mission2", "Opening" }) { SceneManager.SetSceneBuilder(name, null); }
		Program.RegisterScenes();
	}

	[Fact]
	public void LoadingShowsProgressThenActivatesTheMissionScenes()
	{
		MissionScenes("MissionCommon", "Mission2");
		// With the opening already played, the loading goes to mission 2 instead of the opening.
		Save.OpeningHasPlayed = true;
		new GameObject("CommonData").AddComponent<CommonData>().MissionNo = 2;
		SceneManager.LoadScene("NowLoadingManager");
		EngineLoop.Step();
		var bar = Find<LoadingScreenIndicatorPanelView>().GetComponent<RectTransform>();
		var widths = new System.Collections.Generic.List<float>();
		// Samples the progress bar's width each frame until the loading scene unloads.
		StepUntil(() => { if (bar != null) { widths.Add(bar.sizeDelta.x); } return !SceneManager.GetSceneByName("NowLoadingManager").isLoaded; }, 60);

		// At least one sampled width is strictly between 0 and 565, showing the bar stood partly
		// filled.
		Assert.Contains(widths, w => w > 0f && w < 565f);
		StepUntil(() => SceneManager.GetActiveScene().name == "MissionCommon", 10);
		var stage = SceneManager.GetSceneByName("Mission2").GetRootGameObjects().First(g => g.name == "Mission2Stage");
		// The mission's stage object starts inactive and must become active within three seconds.
		Assert.False(stage.activeSelf);
		StepUntil(() => stage.activeSelf, 60 * 3);
	}

	[Fact]
	public void TheFirstSortieLoadsTheOpeningWithTheControlsCard()
	{
		MissionScenes("MissionCommon", "Opening");
		new GameObject("CommonData").AddComponent<CommonData>().MissionNo = 2;
		SceneManager.LoadScene("NowLoadingManager");
		EngineLoop.Step(2);
		// On the first sortie the first interlude card is the controls card.
		Assert.Equal("Rules/ControlsSteam", Find<LoadingScreenViewModel>().ViewReference.InterludeList[0].ItemImageID);
		StepUntil(() => SceneManager.GetSceneByName("Opening").isLoaded, 60);
		// Loading the opening marks it as played in SaveData.
		Assert.True(Save.OpeningHasPlayed);
		StepUntil(() => SceneManager.GetSceneByName("Opening").GetRootGameObjects().All(g => g.activeSelf), 60 * 3);
	}
}
