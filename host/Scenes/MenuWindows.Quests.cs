/*
 * Builds the quest and ranking windows of the menu scene out of empty objects. Each window is
 * created through the scene, and its child views are attached with a shared redraw event.
 * References are handed over by name through chained Set calls. Quests wires the level list, the
 * quest list with its confirm, information and medal panels, and a separate general window.
 * Rankings wires the mission list, the search menu and the board. Both use QuestsRow for their
 * list rows, and each block ends with Observe links between windows that must already exist.
 */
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
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		var levels = scene.Window<QuestMenuViewModel>("QuestMenuViewModel");
		GameObject row;
		// The level list has six rows of height 60, and viewListMax repeats the 6 given to List,
		// so the two must change together. List hands back its row prototype through row, which
		// QuestsRow below turns into the level row view.
		levels.Set("ScrollList", MenuScene.List(levels.transform, 6, 60f, MenuScene.Arrows(levels.transform), out row)).Set("viewListMax", 6).Set("headerPanelViewModel", scene.Header)
			.Set("UpArrow", MenuScene.Rect("UpArrow", levels.transform).gameObject).Set("DownArrow", MenuScene.Rect("DownArrow", levels.transform).gameObject);
		// Besides what QuestsRow adds, the level row gets a New text and a NotOwn object.
		// QuestsRow returns the view, so these Sets chain onto it.
		QuestsRow<QuestMenuPanelView>(scene, levels, row).Set("NewTextString", MenuScene.Rect("New", row.transform).gameObject.AddComponent<Text>())
			.Set("notOwnImageObject", MenuScene.Rect("NotOwn", row.transform).gameObject);
		// The chosen level: its rank text, reward weapon, and the release conditions with their check marks.
		scene.View<QuestRankTextView>("Rank", levels, redraw);
		scene.View<QuestMenuGetWeaponTextView>("GetWeapon", levels, redraw);
		var release = scene.View<QuestMenuReleaseObjcetView>("Release", levels, redraw);
		// There are two release conditions, ReleaseText0/CheckMark0 and ReleaseText1/CheckMark1,
		// under the Release object, and Index gives each its number, 0 or 1.
		for (int i = 0; i < 2; i++)
		{
			MenuScene.Index(scene.View<QuestMenuReleaseTextView>("ReleaseText" + i, levels, redraw, release.transform), i);
			MenuScene.Index(scene.View<QuestMenuCheckMarkView>("CheckMark" + i, levels, redraw, release.transform), i);
		}

		var quests = scene.Window<QuestSelectMenuViewModel>("QuestSelectMenuViewModel");
		// The confirm window is created as a child of the quest list window. It is given that
		// list's view model and the scene's manager, and its own views below refer back to it.
		var confirm = scene.Window<ConfirmQuestMenuViewRootManager>("ConfirmQuestMenuViewRootManager", quests.transform);
		confirm.gameObject.AddComponent<Animator>();
		confirm.Set("ViewModel", quests).Set("menuManager", scene.Manager);

		// The confirm window: its title, the warning, and the start / weapon change entries with their cursor.
		scene.View<ConfirmQuestMenuTitleTextView>("Title", quests, redraw, confirm.transform).Set("confirmQuestMenuViewRootManager", confirm);
		scene.View<QuestWarningTextView>("Warning", quests, redraw, confirm.transform).Set("confirmQuestMenuViewRootManager", confirm);
		// Two entry panels are made. For each one, the start text is looked up with
		// includeInactive true, so it is found even on an inactive panel; it then gets the confirm
		// root and a CanvasGroup.
		var entries = scene.Panels<QuestSelectQuestStartTextView>("Entry", quests, redraw, confirm.transform, 2);
		foreach (var entry in entries)
		{
			var text = entry.GetComponentInChildren<QuestSelectQuestStartTextView>(true).Set("confirmQuestMenuViewRootManager", confirm);
			text.gameObject.AddComponent<CanvasGroup>();
		}
		// The cursor receives the same entries list, so it moves over exactly the two panels made
		// above.
		scene.Cursor<QuestSelectQuestStartCursorView>("Cursor", quests, redraw, confirm.transform)
			.Set("Panel", entries).Set("confirmQuestMenuViewRootManager", confirm).Set("menuManager", scene.Manager);

		// The information window: its child 0 holds the restriction and condition texts, and the description
		// text and image at children 3 and 4.
		var info = MenuScene.Rect("InformationWindow", quests.transform).gameObject.AddComponent<Animator>();
		var frame = MenuScene.Rect("Window", info.transform);
		// Frame is made before the four views, so with Frame first under Window, Description and
		// Image land at positions 3 and 4. Reordering these lines shifts them.
		MenuScene.Rect("Frame", frame);
		scene.View<QuestRestrictionTextView>("Restriction", quests, redraw, frame);
		scene.View<QuestSelectConditionTextView>("Condition", quests, redraw, frame);
		scene.View<QuestDescriptionTextView>("Description", quests, redraw, frame);
		scene.View<QuestDescriptionImageView>("Image", quests, redraw, frame);
		// The progress bars of the chosen level and of every quest, with their titles and counts.
		foreach (var type in new[] { QuestRankProgressImageView.ProgerssType.Normal, QuestRankProgressImageView.ProgerssType.Complete })
		{
			// The two bars are named ProgressNormal and ProgressComplete from the enum values.
			// Besides its own type, each gets the scene manager and the level view model.
			var bar = scene.View<QuestRankProgressImageView>("Progress" + type, quests, redraw);
			bar.Set("type", type).Set("ModelObject", scene.Manager).Set("questMenuViewModel", levels)
				.Set("title", MenuScene.Rect("Title", bar.transform).gameObject.AddComponent<Text>())
				.Set("percentText", MenuScene.Rect("Percent", bar.transform).gameObject.AddComponent<Text>());
		}

		var medals = scene.View<QuestSelectMedalsViewModel>("Medals", quests, MenuEvent.OnPropertyViewModelReferenceData);
		var texts = new GameObject[3];
		var images = new QuestMedalView[3];
		// There are three medal slots, i = 0 to 2. MedalText0..2 each hold a description text, and
		// the Medal0..2 views get type (MedalType)i. Both arrays go to the medals view model in
		// this order.
		for (int i = 0; i < 3; i++)
		{
			texts[i] = MenuScene.Rect("MedalText" + i, medals.transform).gameObject;
			scene.View<QuestMedalDescriptionTextView>("Text", quests, MenuEvent.OnPropertyViewModelReferenceData, texts[i].transform);
			images[i] = scene.View<QuestMedalView>("Medal" + i, quests, MenuEvent.OnPropertyViewModelReferenceData, medals.transform).Set("type", (MedalType)i);
		}
		medals.Set("ChildRect", MenuScene.Rect("Child", medals.transform)).Set("MedalObjects", texts).Set("medals", images)
			.Set("group", MenuScene.Rect("Grid", medals.transform).gameObject.AddComponent<GridLayoutGroup>());

		// This reassigns row to the quest list's prototype (eight rows), so the QuestsRow call
		// below must stay after this List call. The list also gets the level view model, the
		// information animator, the confirm root and the medals view model.
		quests.Set("ScrollList", MenuScene.List(quests.transform, 8, 60f, MenuScene.Arrows(quests.transform), out row)).Set("viewListMax", 8).Set("headerPanelViewModel", scene.Header)
			.Set("UpArrow", MenuScene.Rect("UpArrow", quests.transform).gameObject).Set("DownArrow", MenuScene.Rect("DownArrow", quests.transform).gameObject)
			.Set("ViewModel", levels).Set("Model", scene.Manager).Set("InformationWindowAnimator", info).Set("confirmQuestMenuViewRootManager", confirm)
			.Set("titleMedalText", MenuScene.Rect("TitleMedal", quests.transform).gameObject.AddComponent<Text>()).Set("medalViewModel", medals);
		QuestsRow<QuestSelectMenuView>(scene, quests, row);

		// The quest windows' own general window (level cleared, all medals): its return gives them input back.
		var popup = scene.Window<GeneralWindowViewModel>("QuestGeneralWindow");
		popup.gameObject.AddComponent<Animator>();
		Scenes.GeneralWindowViews(scene, popup);
		// The Observe calls come last because every window they link must already exist. The
		// confirm window is linked only to the quest list.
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
		// There are seven mission rows, and viewListMax matches the count passed to List.
		missions.Set("ScrollList", MenuScene.List(missions.transform, 7, 60f, MenuScene.Arrows(missions.transform), out row)).Set("viewListMax", 7)
			.Set("UpArrow", MenuScene.Rect("UpArrow", missions.transform).gameObject).Set("DownArrow", MenuScene.Rect("DownArrow", missions.transform).gameObject);
		QuestsRow<RankingMissionSelectPanelView>(scene, missions, row);

		// The search menu: titles, the difficulty and search type panels with their cursors, the start entry.
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		var search = scene.Window<RankingSelectMenuViewModel>("RankingSelectMenuViewModel");
		search.gameObject.AddComponent<Animator>();
		scene.View<RankingSelectDifficultyTitleTextView>("DifficultyTitle", search, redraw);
		scene.View<RankingSelecMenutRankingTypeTitleText>("SearchTypeTitle", search, redraw);
		var difficulties = MenuScene.Rect("DifficultyMenu", search.transform);
		// Six difficulty panels and three search-type panels are made under their own menu
		// objects. panels is reused, and each cursor gets the list current at its call.
		var panels = scene.Panels<RankingSelectMenuDifficultyNameTextView>("Difficulty", search, redraw, difficulties, 6);
		scene.Cursor<RankingSelectMenuDifficultyCursorView>("Cursor", search, redraw, difficulties).Set("Panel", panels);
		var types = MenuScene.Rect("SearchTypeMenu", search.transform);
		panels = scene.Panels<RankingSearchTypeTextView>("SearchType", search, redraw, types, 3, "searchType");
		scene.Cursor<RankingSearchTypeSelectCursorView>("Cursor", search, redraw, types).Set("Panel", panels);
		var start = MenuScene.Rect("SearchStart", search.transform);
		scene.View<RankingSearchStartTextView>("Text", search, redraw, start);
		// Each of the three cursors is named Cursor, told apart only by its parent.
		scene.Cursor<RankingSearchStartCursorView>("Cursor", search, redraw, start);

		// A board row: rank, name, a ten-digit score and the back panel that marks the user's row.
		var board = scene.Window<RankingWindowViewModel>("RankingWindowViewModel");
		board.gameObject.AddComponent<Animator>();
		scene.View<RankingWindowInfoTextView>("Info", board, redraw);
		scene.View<RankingHeaderDifficultyTextView>("Difficulty", board, redraw);
		scene.View<RankingHeaderRankingTypeTextView>("RankingType", board, redraw);
		// The board list has ten rows, and the prototype row that comes back through row is filled
		// in below.
		board.Set("ScrollList", MenuScene.List(board.transform, 10, 60f, MenuScene.Arrows(board.transform), out row));
		var score = MenuScene.Rect("Score", row.transform).gameObject.AddComponent<RankingScoreNumberViewManager>();
		var digit = MenuScene.Rect("Digit", score.transform).gameObject.AddComponent<ScoreNumberView>();
		digit.Set("ImageCast", digit.gameObject.AddComponent<Image>());
		// The score view gets the board view model, the Digit prototype with its ScoreNumberView
		// and Image, and maxDigit 10.
		score.Set("ViewModelObject", board).Set("numberProtoType", digit.gameObject).Set("maxDigit", 10);
		MenuScene.Rect("BackPanel", row.transform).gameObject.AddComponent<Image>();
		row.AddComponent<CanvasGroup>();
		// The row view takes the board view model, the score view, and the rank and name texts.
		// The CanvasGroup above sits on the same row object.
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
		// Adds T to the row and hands it the view model, the redraw event, the MenuPanel animator
		// and a child Text. It then observes the view with the view model and returns it so
		// callers can chain more Sets.
		var view = row.AddComponent<T>().Set("ViewModelObject", viewModel).Set("menuEventType", MenuEvent.OnPropertyViewModelReferenceData)
			.Set("panelAnimator", MenuScene.Animator(row, "MenuPanel")).Set("TextString", MenuScene.Rect("Text", row.transform).gameObject.AddComponent<Text>());
		scene.Observe(view, viewModel);
		return view;
	}
}
