using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The title: the title menu (ApplicationExitMenu: start, quit) and the quit dialog
	/// (ApplicationQuitModel with its Menu and three ApplicationQuitView texts). Start goes on to the
	/// headquarters ("MenuManager"); quit opens the dialog, whose Yes quits the application and whose
	/// No or Cancel closes it and gives the title menu back.
	/// </summary>
	public static void Title()
	{
		// Both live on from the scenes before; placed only when this scene is the first. The title
		// menu plays the cursor sound.
		if (GameInputStgInput.Instance == null) { new GameObject("GameInput").AddComponent<GameInputStgInput>(); }
		if (SoundManager.Instance == null) { Mission.SoundManager(); }
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		var canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;

		var title = GameData.Inactive("TitleMenu", canvas);
		var dialog = GameData.Inactive("ApplicationQuit", canvas);
		dialog.AddComponent<CanvasGroup>();
		MenuScene.Animator(dialog, "MessageWindow");
		var model = dialog.AddComponent<ApplicationQuitModel>();
		model.TextMaster = GameData.Table<TextMaster>("TextMaster");
		TitleText(dialog.transform, "QuitMessage", ApplicationQuitView.Types.QuitMessage);
		var quit = MenuScene.Rect("Menu", dialog.transform).gameObject;
		var quitMenu = quit.AddComponent<Menu>();
		var titleMenu = title.AddComponent<ApplicationExitMenu>();

		// The dialog's menu, Yes and No side by side, starts on No; closing it gives the title menu back.
		UnityEvent yes = new UnityEvent(), no = new UnityEvent();
		yes.AddListener(Application.Quit);
		no.AddListener(model.Close);
		no.AddListener(titleMenu.Open);
		var answers = new[] { TitleItem(quit.transform, "Yes"), TitleItem(quit.transform, "No") };
		TitleText(answers[0], "Text", ApplicationQuitView.Types.Yes);
		TitleText(answers[1], "Text", ApplicationQuitView.Types.No);
		HudParts.Clips(quit, "MenuAppear", "MenuDisappear");
		quitMenu.Set("items", answers).Set("value", 1).Set("OnSelect", new[] { yes, no }).Set("OnCancel", no).Set("cancelable", true);

		// The title menu, one item above the other: start, then quit (the dialog's menu shut itself at its last choice).
		UnityEvent start = new UnityEvent(), exit = new UnityEvent();
		start.AddListener(() => SystemManager.Instance.LoadScene("MenuManager"));
		exit.AddListener(quitMenu.Open);
		exit.AddListener(model.Open);
		HudParts.Clips(title, "MenuAppear", "MenuDisappear");
		titleMenu.Set("items", new[] { TitleItem(title.transform, "Start"), TitleItem(title.transform, "Quit") })
			.Set("direction", ApplicationExitMenu.MenuDirections.Vertical).Set("OnSelect", new[] { start, exit }).Set("OnCancel", new UnityEvent());
		dialog.SetActive(true);
		title.SetActive(true);
	}

	/// <summary>A menu item with the clips its menu plays on it.</summary>
	static RectTransform TitleItem(Transform parent, string name)
	{
		var item = MenuScene.Rect(name, parent);
		HudParts.Clips(item.gameObject, "MenuItemNormal", "MenuItemActive", "MenuItemDisabled");
		return item;
	}

	/// <summary>A Text that shows the quit dialog's text of that type.</summary>
	static void TitleText(Transform parent, string name, ApplicationQuitView.Types type)
	{
		var text = MenuScene.Rect(name, parent).gameObject;
		text.AddComponent<Text>();
		text.AddComponent<ApplicationQuitView>().Set("types", type);
	}
}
