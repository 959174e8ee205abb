using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quest windows (levels, quests of a level, the confirm window, medals) and the ranking
/// windows (mission list, search menu, board) of the MenuManager scene.
/// </summary>
public static partial class MenuWindows
{
	static void Quests(MenuScene scene)
	{
		var levels = scene.Window<QuestMenuViewModel>("QuestMenuViewModel");
		GameObject row;
		levels.Set("ScrollList", MenuScene.List(levels.transform, 6, 60f, MenuScene.Arrows(levels.transform), out row)).Set("viewListMax", 6).Set("headerPanelViewModel", scene.Header)
			.Set("UpArrow", MenuScene.Rect("UpArrow", levels.transform).gameObject).Set("DownArrow", MenuScene.Rect("DownArrow", levels.transform).gameObject);
		QuestsRow<QuestMenuPanelView>(scene, levels, row).Set("NewTextString", MenuScene.Rect("New", row.transform).gameObject.AddComponent<Text>())
			.Set("notOwnImageObject", MenuScene.Rect("NotOwn", row.transform).gameObject);

		var quests = scene.Window<QuestSelectMenuViewModel>("QuestSelectMenuViewModel");
		var confirm = scene.Window<ConfirmQuestMenuViewRootManager>("ConfirmQuestMenuViewRootManager", quests.transform);
		confirm.gameObject.AddComponent<Animator>();
		confirm.Set("ViewModel", quests).Set("menuManager", scene.Manager);

		// The information window: its child 0 holds the text and the image at children 3 and 4.
		var info = MenuScene.Rect("InformationWindow", quests.transform).gameObject.AddComponent<Animator>();
		var frame = MenuScene.Rect("Window", info.transform);
		for (int i = 0; i < 5; i++) { MenuScene.Rect("Part" + i, frame); }

		var medals = scene.View<QuestSelectMedalsViewModel>("Medals", quests, MenuEvent.OnPropertyViewModelReferenceData);
		var texts = new GameObject[3];
		var images = new QuestMedalView[3];
		for (int i = 0; i < 3; i++)
		{
			texts[i] = MenuScene.Rect("MedalText" + i, medals.transform).gameObject;
			scene.View<QuestMedalDescriptionTextView>("Text", quests, MenuEvent.OnPropertyViewModelReferenceData, texts[i].transform);
			images[i] = scene.View<QuestMedalView>("Medal" + i, quests, MenuEvent.OnPropertyViewModelReferenceData, medals.transform).Set("type", (MedalType)i);
		}
		medals.Set("ChildRect", MenuScene.Rect("Child", medals.transform)).Set("MedalObjects", texts).Set("medals", images)
			.Set("group", MenuScene.Rect("Grid", medals.transform).gameObject.AddComponent<GridLayoutGroup>());

		quests.Set("ScrollList", MenuScene.List(quests.transform, 8, 60f, MenuScene.Arrows(quests.transform), out row)).Set("viewListMax", 8).Set("headerPanelViewModel", scene.Header)
			.Set("UpArrow", MenuScene.Rect("UpArrow", quests.transform).gameObject).Set("DownArrow", MenuScene.Rect("DownArrow", quests.transform).gameObject)
			.Set("ViewModel", levels).Set("Model", scene.Manager).Set("InformationWindowAnimator", info).Set("confirmQuestMenuViewRootManager", confirm)
			.Set("titleMedalText", MenuScene.Rect("TitleMedal", quests.transform).gameObject.AddComponent<Text>()).Set("medalViewModel", medals);
		QuestsRow<QuestSelectMenuView>(scene, quests, row);

		// The quest windows' own general window (level cleared, all medals): its return gives them input back.
		var popup = scene.Window<GeneralWindowViewModel>("QuestGeneralWindow");
		popup.gameObject.AddComponent<Animator>();
		scene.Observe(popup, levels, quests);
		scene.Observe(levels, quests, popup);
		scene.Observe(quests, levels, popup);
		scene.Observe(confirm, quests);
	}

	static void Rankings(MenuScene scene)
	{
		// Every ScrollList asks this singleton each frame, and the board reads the leaderboards through it.
		if (SteamRankingsManager.Instance == null) { new GameObject("SteamRankingsManager").AddComponent<SteamRankingsManager>(); }

		var missions = scene.Window<RankingMissionSelectViewModel>("RankingMissionSelectViewModel");
		GameObject row;
		missions.Set("ScrollList", MenuScene.List(missions.transform, 7, 60f, MenuScene.Arrows(missions.transform), out row)).Set("viewListMax", 7)
			.Set("UpArrow", MenuScene.Rect("UpArrow", missions.transform).gameObject).Set("DownArrow", MenuScene.Rect("DownArrow", missions.transform).gameObject);
		QuestsRow<RankingMissionSelectPanelView>(scene, missions, row);

		var search = scene.Window<RankingSelectMenuViewModel>("RankingSelectMenuViewModel");
		search.gameObject.AddComponent<Animator>();

		// A board row: rank, name, a ten-digit score and the back panel that marks the user's row.
		var board = scene.Window<RankingWindowViewModel>("RankingWindowViewModel");
		board.gameObject.AddComponent<Animator>();
		board.Set("ScrollList", MenuScene.List(board.transform, 10, 60f, MenuScene.Arrows(board.transform), out row));
		var score = MenuScene.Rect("Score", row.transform).gameObject.AddComponent<RankingScoreNumberViewManager>();
		var digit = MenuScene.Rect("Digit", score.transform).gameObject.AddComponent<ScoreNumberView>();
		digit.Set("ImageCast", digit.gameObject.AddComponent<Image>());
		score.Set("ViewModelObject", board).Set("numberProtoType", digit.gameObject).Set("maxDigit", 10);
		MenuScene.Rect("BackPanel", row.transform).gameObject.AddComponent<Image>();
		row.AddComponent<CanvasGroup>();
		row.AddComponent<RankingWindowItemView>().Set("ViewModelObject", board).Set("scoreView", score)
			.Set("rankingText", MenuScene.Rect("Rank", row.transform).gameObject.AddComponent<Text>())
			.Set("nameText", MenuScene.Rect("Name", row.transform).gameObject.AddComponent<Text>());

		scene.Observe(missions, search);
		scene.Observe(search, missions, board);
		scene.Observe(board, missions, search);
	}

	/// <summary>A list row view of the view model: its panel animator and title text.</summary>
	static T QuestsRow<T>(MenuScene scene, MenuManagerBase viewModel, GameObject row) where T : MenuManagerBase
	{
		var view = row.AddComponent<T>().Set("ViewModelObject", viewModel).Set("menuEventType", MenuEvent.OnPropertyViewModelReferenceData)
			.Set("panelAnimator", MenuScene.Animator(row, "MenuPanel")).Set("TextString", MenuScene.Rect("Text", row.transform).gameObject.AddComponent<Text>());
		scene.Observe(view, viewModel);
		return view;
	}
}
