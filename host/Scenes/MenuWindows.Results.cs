/*
 * Builds the post-mission score window and the result menu from empty objects. The score window
 * gets ScorePanel and TitlePanel, which later steps find by name. It also gets a booty list whose
 * prototype row and ScrollList point at each other, and a ten-digit score counter. The result menu
 * gets its next-mission texts, four entries and a cursor over them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The windows shown after a mission: the score (booty, armour, score) and the result menu.</summary>
public static partial class MenuWindows
{
	static void Results(MenuScene scene)
	{
		// the score menu uploads to the rankings and its list asks the rankings manager each frame
		if (SingletonMonoBehaviour<SteamRankingsManager>.Instance == null)
		{
			new GameObject("SteamRankingsManager").AddComponent<SteamRankingsManager>();
		}

		var score = scene.Window<ScoreMenuViewModel>("ScoreMenuViewModel");
		// Both panel names are looked up later with transform.Find, for the score digits and the
		// title texts. Renaming one here makes that lookup return null.
		foreach (var panel in new[] { "ScorePanel", "TitlePanel" })
		{
			new GameObject(panel).AddComponent<CanvasGroup>().transform.SetParent(score.transform, false);
		}
		var itemWindow = new GameObject("ListItemWindow");
		itemWindow.transform.SetParent(score.transform, false);
		var highScore = new GameObject("HighScoreImage").AddComponent<Image>();
		highScore.transform.SetParent(score.transform, false);

		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		itemWindow.AddComponent<ScoreMenuItemWindowViewManager>();
		var list = new GameObject("ItemList").AddComponent<RectTransform>();
		list.SetParent(itemWindow.transform, false);
		var scroll = list.gameObject.AddComponent<ScrollList>();
		// a booty row: item name, count and the new mark
		var row = scene.View<ScoreMenuItemView>("ItemProtoType", score, redraw, list);
		row.gameObject.AddComponent<CanvasGroup>();
		// The row holds the scroll list directly, and the list gets the row as its ProtoType
		// below.
		row.scrollList = scroll;
		row.Set("itemText", ResultsRect("Item", row.transform).gameObject.AddComponent<Text>())
			.Set("countText", ResultsRect("Count", row.transform).gameObject.AddComponent<Text>())
			.Set("newText", ResultsRect("New", row.transform).gameObject.AddComponent<Text>());
		// Rows are 600 by 60. The list is given ViewTotal 6 and viewMax 4.
		row.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 60f);
		scroll.Set("ViewTotal", 6).Set("viewMax", 4).Set("ProtoType", row.gameObject)
			.Set("ScrollViewRect", list).Set("UpArrow", ResultsRect("UpArrow", itemWindow.transform).gameObject)
			.Set("DownArrow", ResultsRect("DownArrow", itemWindow.transform).gameObject);

		// the score digits: a prototype digit that the manager clones maxDigit times
		var digits = scene.View<ScoreNumberViewManager>("ScoreNumber", score, MenuEvent.OnPropertyViewModelReferenceData, score.transform.Find("ScorePanel"));
		var digit = ResultsRect("Number", digits.transform);
		digit.gameObject.AddComponent<ScoreNumberView>().Set("ImageCast", digit.gameObject.AddComponent<Image>());
		digits.Set("numberProtoType", digit.gameObject).Set("maxDigit", 10);

		// AddComponent returns the new Animator, so the item window gets its animator and the
		// score view model gets its reference in one step.
		score.Set("ListItemWindowAnimator", itemWindow.AddComponent<Animator>()).Set("ScrollList", scroll)
			.Set("HighScoreImage", highScore).Set("manager", digits);

		var title = score.transform.Find("TitlePanel");
		scene.View<ScoreMenuHeaderTextView>("Header", score, redraw, title);
		scene.View<ScoreMenuMissionTitleTextView>("MissionTitle", score, redraw, title);
		scene.View<ScoreMenuDifficultyTextView>("Difficulty", score, redraw, title);

		// the result menu: the next mission (title, description, image) and the entries with their cursor
		var result = scene.Window<ResultMenuViewModel>("ResultMenuViewModel");
		result.gameObject.AddComponent<Animator>();
		scene.View<ResultMenuNextMissionTextView>("NextMission", result, redraw);
		scene.View<ResultMenuMissionTitleTextView>("MissionTitle", result, redraw);
		scene.View<ResultMenuDescriptionTextView>("Description", result, redraw);
		scene.View<ResultMenuMissionImageView>("MissionImage", result, redraw);
		// Four result entries are made under the result window, and the cursor gets that same
		// list.
		var entries = scene.Panels<ResultMenuTextView>("Entry", result, redraw, result.transform, 4);
		scene.Cursor<ResultMenuCursorView>("Cursor", result, redraw).Set("Panel", entries);
	}

	/// <summary>
	/// Makes a named child with a RectTransform. SetParent with worldPositionStays false keeps its
	/// local values rather than its world position.
	/// </summary>
	static RectTransform ResultsRect(string name, Transform parent)
	{
		var rect = new GameObject(name).AddComponent<RectTransform>();
		rect.SetParent(parent, false);
		return rect;
	}
}
