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
		foreach (var panel in new[] { "ScorePanel", "TitlePanel" })
		{
			new GameObject(panel).AddComponent<CanvasGroup>().transform.SetParent(score.transform, false);
		}
		var itemWindow = new GameObject("ListItemWindow");
		itemWindow.transform.SetParent(score.transform, false);
		var highScore = new GameObject("HighScoreImage").AddComponent<Image>();
		highScore.transform.SetParent(score.transform, false);

		var list = new GameObject("ItemList").AddComponent<RectTransform>();
		list.SetParent(itemWindow.transform, false);
		var scroll = list.gameObject.AddComponent<ScrollList>();
		scroll.Set("ProtoType", ResultsRect("ItemProtoType", list).gameObject)
			.Set("ScrollViewRect", list).Set("UpArrow", ResultsRect("UpArrow", itemWindow.transform).gameObject)
			.Set("DownArrow", ResultsRect("DownArrow", itemWindow.transform).gameObject);

		// the score digits: a prototype digit that the manager clones maxDigit times
		var digits = scene.View<ScoreNumberViewManager>("ScoreNumber", score, MenuEvent.OnPropertyViewModelReferenceData, score.transform.Find("ScorePanel"));
		var digit = ResultsRect("Number", digits.transform);
		digit.gameObject.AddComponent<ScoreNumberView>().Set("ImageCast", digit.gameObject.AddComponent<Image>());
		digits.Set("numberProtoType", digit.gameObject).Set("maxDigit", 10);

		score.Set("ListItemWindowAnimator", itemWindow.AddComponent<Animator>()).Set("ScrollList", scroll)
			.Set("HighScoreImage", highScore).Set("manager", digits);

		var result = scene.Window<ResultMenuViewModel>("ResultMenuViewModel");
		result.gameObject.AddComponent<Animator>();
	}

	static RectTransform ResultsRect(string name, Transform parent)
	{
		var rect = new GameObject(name).AddComponent<RectTransform>();
		rect.SetParent(parent, false);
		return rect;
	}
}
