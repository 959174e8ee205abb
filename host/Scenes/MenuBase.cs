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
		scene.Window<HeaderPanelViewModel>("HeaderPanelViewModel");
		scene.Window<FooterPanelViewModel>("FooterPanelViewModel");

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
		top.Set("ScrollList", topList).Set("UpArrow", topArrows[0]).Set("DownArrow", topArrows[1]).Set("ViewListMax", 9);

		var message = scene.Window<MessageWindowViewModel>("MessageWindowViewModel");
		MenuScene.Animator(message.gameObject, "MessageWindow");
		message.Set("OperationsHeadquartersViewModel", top);
		scene.Observe(message, top);

		var general = scene.Window<GeneralWindowViewModel>("GeneralWindow");
		general.gameObject.AddComponent<Animator>();
		scene.Observe(general, top);
		scene.Observe(top, general);
		scene.Window<ErrorWindowViewModel>("ErrorWindowViewModel").gameObject.AddComponent<Animator>();

		MissionSelect(scene);
	}

	/// <summary>The mission select with its information window (medals) and the period select.</summary>
	static void MissionSelect(MenuScene scene)
	{
		var select = scene.Window<MissionSelectViewModel>("MissionSelectViewModel");
		var info = MenuScene.Rect("InformationWindow", select.transform).gameObject;
		var medals = MenuScene.Rect("MedalPanel", MenuScene.Rect("MissionImage", MenuScene.Rect("Panel", info.transform)));
		foreach (var difficulty in new[] { "Easy", "Normal", "Hard", "Hardest", "Inferno", "Hell" }) { MenuScene.Rect("BGImage" + difficulty, medals); }
		var arrows = MenuScene.Arrows(select.transform);
		var list = MenuScene.List(select.transform, 4, 80f, arrows, out var row);
		var panel = row.AddComponent<MissionSelectPanelView>();
		panel.Set("ViewModelObject", select).Set("menuEventType", MenuEvent.OnPropertyViewModelReferenceData)
			.Set("panelAnimator", MenuScene.Animator(row, "MenuPanel"))
			.Set("TextString", MenuScene.Rect("Text", row.transform).gameObject.AddComponent<Text>());
		scene.Observe(panel, select);
		select.Set("ScrollList", list).Set("UpArrow", arrows[0]).Set("DownArrow", arrows[1]).Set("ViewListMax", 6)
			.Set("InformationWindowAnimator", MenuScene.Animator(info, "InformationWindow"));

		var period = MenuScene.Rect("PeriodSelectMenu", select.transform).gameObject;
		period.AddComponent<Animator>();
		var periodRoot = period.AddComponent<PeriodSelectMenuViewRootManager>().Set("ViewModel", select);
		scene.Observe(periodRoot, select);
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
		scene.View<LoadingScreenIndicatorPanelView>("Indicator", loading, MenuEvent.OnPropertyViewModelReferenceData);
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
