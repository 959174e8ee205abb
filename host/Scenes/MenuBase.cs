using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MenuManager scene's own windows (header, footer, message window, general and error windows,
/// the headquarters top menu, the mission select), built before the MenuWindows builders; and the
/// loading scenes ("NowLoadingManager", "Startup").
/// </summary>
public static partial class Scenes
{
	static void MenuBaseWindows(MenuScene scene)
	{
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		scene.View<HeaderTextView>("Text", scene.Window<HeaderPanelViewModel>("HeaderPanelViewModel"), redraw);
		scene.View<FooterTextView>("Text", scene.Window<FooterPanelViewModel>("FooterPanelViewModel"), redraw);

		// The top menu: one panel a row of its list.
		var top = scene.Window<OperationsHeadquartersMenuViewModel>("OperationsHeadquartersMenuViewModel");
		var topArrows = MenuScene.Arrows(top.transform);
		var topList = MenuScene.List(top.transform, 9, 80f, topArrows, out var topRow);
		var topPanel = topRow.AddComponent<OperationsSelectPanelView>();
		topPanel.Set("ViewModelObject", top).Set("menuEventType", MenuEvent.OnPropertyViewModelReferenceData)
			.Set("panelAnimator", MenuScene.Animator(topRow, "MenuPanel"))
			.Set("TextString", MenuScene.Rect("Text", topRow.transform).gameObject.AddComponent<Text>())
			.Set("NewText", MenuScene.Rect("New", topRow.transform).gameObject.AddComponent<Text>());
		scene.Observe(topPanel, top);
		scene.Observe(topRow.AddComponent<MenuPanelLine>(), top);
		top.Set("ScrollList", topList).Set("UpArrow", topArrows[0]).Set("DownArrow", topArrows[1]).Set("ViewListMax", 9);

		var message = scene.Window<MessageWindowViewModel>("MessageWindowViewModel");
		MenuScene.Animator(message.gameObject, "MessageWindow");
		scene.View<MessageWindowMessageTextView>("Text", message, redraw);
		message.Set("OperationsHeadquartersViewModel", top);
		scene.Observe(message, top);

		var general = scene.Window<GeneralWindowViewModel>("GeneralWindow");
		general.gameObject.AddComponent<Animator>();
		GeneralWindowViews(scene, general);
		scene.Observe(general, top);
		scene.Observe(top, general);
		var error = scene.Window<ErrorWindowViewModel>("ErrorWindowViewModel");
		error.gameObject.AddComponent<Animator>();
		scene.View<ErrorWindowTitleTextView>("Title", error, redraw);
		scene.Entries<ErrorWindowYesNoTextView, ErrorWindowCursorView>(error, redraw, 2);

		MissionSelect(scene);
	}

	/// <summary>A general window's title text and image, its return entry and the cursor on it.</summary>
	internal static void GeneralWindowViews(MenuScene scene, GeneralWindowViewModel general)
	{
		scene.View<GeneralWindowTitleTextView>("Title", general, MenuEvent.OnPropertyViewModelReferenceData);
		scene.View<GeneralWindowTitleImageView>("TitleImage", general, MenuEvent.OnPropertyViewModelReferenceData);
		scene.Entries<GeneralYesNoTextView, GeneralWindowCursorView>(general, MenuEvent.OnPropertyViewModelReferenceData, 1);
	}

	/// <summary>The mission select with its information window (medals) and the period select.</summary>
	static void MissionSelect(MenuScene scene)
	{
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		var select = scene.Window<MissionSelectViewModel>("MissionSelectViewModel");
		var info = MenuScene.Rect("InformationWindow", select.transform).gameObject;
		var infoPanel = MenuScene.Rect("Panel", info.transform);
		scene.View<MissionTitleTextView>("Title", select, redraw, infoPanel);
		scene.View<DescriptionTextView>("Description", select, redraw, infoPanel);
		var medals = MenuScene.Rect("MedalPanel", scene.View<MissionImageView>("MissionImage", select, redraw, infoPanel).transform);
		foreach (var difficulty in new[] { "Easy", "Normal", "Hard", "Hardest", "Inferno", "Hell" })
		{
			var medal = scene.View<MissionMedalView>("Medal", select, redraw, MenuScene.Rect("BGImage" + difficulty, medals));
			medal.MedalIndex = (int)System.Enum.Parse(typeof(Difficulties), difficulty);
		}
		var arrows = MenuScene.Arrows(select.transform);
		var list = MenuScene.List(select.transform, 4, 80f, arrows, out var row);
		var panel = row.AddComponent<MissionSelectPanelView>();
		panel.Set("ViewModelObject", select).Set("menuEventType", MenuEvent.OnPropertyViewModelReferenceData)
			.Set("panelAnimator", MenuScene.Animator(row, "MenuPanel"))
			.Set("TextString", MenuScene.Rect("Text", row.transform).gameObject.AddComponent<Text>());
		scene.Observe(panel, select);
		select.Set("ScrollList", list).Set("UpArrow", arrows[0]).Set("DownArrow", arrows[1]).Set("ViewListMax", 6)
			.Set("InformationWindowAnimator", MenuScene.Animator(info, "InformationWindow"));

		// The mission lines: a line (its index) holds a panel that holds the line's title.
		for (int i = 0; i < 6; i++)
		{
			var line = MenuScene.Rect("MissionMenuLine" + i, select.transform).gameObject;
			MenuScene.Animator(line, "MenuPanel");
			scene.Observe(line.AddComponent<MissionMenuLineManager>().Set("sortieMenuManager", select).Set("itemIndex", i), select);
			scene.View<MissionMenuMissionTextView>("Text", select, MenuEvent.OnPropertyMissionIndex, MenuScene.Rect("Panel", line.transform));
		}

		// The period select: titles, the difficulty and period panels with their cursors, the start entry.
		var period = MenuScene.Rect("PeriodSelectMenu", select.transform).gameObject;
		period.AddComponent<Animator>();
		var periodRoot = period.AddComponent<PeriodSelectMenuViewRootManager>().Set("ViewModel", select);
		scene.Observe(periodRoot, select);
		scene.View<PeriodTitleTextView>("PeriodTitle", select, redraw, period.transform);
		scene.View<DifficultyTitleTextView>("DifficultyTitle", select, redraw, period.transform);
		scene.View<WarningTitleTextView>("WarningTitle", select, redraw, period.transform);
		var difficulties = MenuScene.Rect("DifficultySelectMenu", period.transform);
		difficulties.gameObject.AddComponent<PeriodSelectDifficultyViewManager>().Set("ViewModel", select);
		var panels = scene.Panels<DifficultyTextView>("Difficulty", select, redraw, difficulties, 5, "difficulty");
		scene.Cursor<DifficultySelectMenuCursorView>("Cursor", select, redraw, difficulties).Set("Panel", panels);
		var periods = MenuScene.Rect("PeriodMenu", period.transform);
		periods.gameObject.AddComponent<PeriodSelectMenuViewManager>();
		panels = scene.Panels<PeriodSelectMenuNameTextView>("Period", select, redraw, periods, 3);
		scene.Cursor<PeriodSelectMenuCursorView>("Cursor", select, redraw, periods).Set("Panel", panels);
		var start = MenuScene.Rect("MissionStart", period.transform);
		scene.View<PeriodSelectMissionStartTextView>("Text", select, redraw, start);
		scene.Cursor<PeriodSelectMissionStartCursorView>("Cursor", select, redraw, start);

		// The extra missions' period select.
		var exPeriod = MenuScene.Rect("ExPeriodSelectMenu", select.transform).gameObject;
		exPeriod.AddComponent<Animator>();
		scene.Observe(exPeriod.AddComponent<ExPeriodSelectMenuViewRootManager>().Set("ViewModel", select), select);
		scene.View<ExPeriodTextView>("Text", select, redraw, exPeriod.transform);
	}

	/// <summary>
	/// The loading screen: the NowLoadingManager (a MenuManager) and the loading screen view model
	/// with its progress bar; the NowLoadingManager asks for "Startup".
	/// </summary>
	public static void NowLoadingManager()
	{
		var scene = MenuScene.Begin<NowLoadingManager>("NowLoadingManager");
		var loading = scene.Window<LoadingScreenViewModel>("LoadingScreenViewModel");
		// Four tips: the view model picks tip 0..3 by quarters of the progress.
		loading.Set("ItemTakeMax", 4)
			.Set("InterludeAnime", MenuScene.Animator(MenuScene.Rect("Interlude", loading.transform).gameObject, "LoadingScreenInterlude"))
			.Set("ItemInfomationAnime", MenuScene.Animator(MenuScene.Rect("ItemInformation", loading.transform).gameObject, "LoadingScreenItemInfo"));
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		scene.View<LoadingScreenIndicatorPanelView>("Indicator", loading, redraw);
		var interlude = loading.transform.Find("Interlude");
		scene.View<LoadingScreenInterludeImageView>("Image", loading, redraw, interlude);
		scene.View<LoadingScreenInterludeTitleView>("Title", loading, redraw, interlude);
		scene.View<LoadingScreenInterludeTextView>("Text", loading, redraw, interlude);
		var item = loading.transform.Find("ItemInformation");
		scene.View<LoadingScreenItemInformationItemImageView>("Image", loading, redraw, item);
		scene.View<LoadingScreenItemInformationItemTextView>("Text", loading, redraw, item);
		scene.Activate();
	}

	/// <summary>The start of a mission: "Controller" loads the mission's scenes.</summary>
	public static void Startup()
	{
		var controller = GameData.Inactive("Controller");
		controller.AddComponent<StartupController>().Set("missionSceneMaster", GameData.Table<MissionSceneMaster>("MissionSceneMaster"));
		controller.SetActive(true);
	}
}
