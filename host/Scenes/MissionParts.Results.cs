using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause and game-over menus of MissionCommon: PauseMenuManager (a MenuManager with the menu
/// tables) receiving the game's pause and failure events, and its windows: pause, period select,
/// game over and the armour window.
/// </summary>
public static partial class MissionParts
{
	static void PauseMenu(MissionScene s)
	{
		if (s.Name != "MissionCommon") { return; }
		var root = s.Object("PauseMenu");
		var manager = root.AddComponent<PauseMenuManager>();
		manager.Set("SystemManager", SystemManager.Instance);
		foreach (var field in typeof(MenuManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			if (typeof(ISpreadSheet).IsAssignableFrom(field.FieldType)) { field.SetValue(manager, Mission.Table(field.FieldType)); }
		}

		// the pause window: its close animation folds the panel (scale y 0), which the manager waits for
		var pause = PauseParts.Window<PauseWindowViewModel>("PauseWindow", root.transform, manager);
		pause.GetComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Load("PauseWindow");
		manager.Set("PauseMenuRect", pause.GetComponent<RectTransform>());
		var controls = PauseParts.Rect("ControlsJImagePanel", pause.transform);
		foreach (var language in new[] { "J", "C", "E" })
		{
			PauseParts.Rect("Controls" + language + "ImageSteam", controls);
			PauseParts.Rect("Controls" + language + "Image", controls);
			PauseParts.Rect("Controls" + language + "Image_US&EU", controls);
		}
		var questText = PauseParts.Rect("QuestText", controls);
		PauseParts.Rect("QuestTitleText", questText).gameObject.AddComponent<Text>();
		PauseParts.Rect("QuestDescriptionText", questText).gameObject.AddComponent<Text>();

		PauseParts.View<PauseWindowMenuTitleTextView>("PauseTitle", pause, pause.transform);
		PauseParts.Menu<PauseWindowMenuTextView, PauseWindowCursorView>(pause, 4, "Items");

		var periods = PauseParts.Window<PauseMenuPeriodSelectMenuViewModel>("PeriodSelectMenu", root.transform, manager);
		PauseParts.Rect("PeriodTitleText", periods.transform).gameObject.AddComponent<Text>();
		PauseParts.Menu<PauseMenuPeriodSelectMenuTextView, PauseMenuPeriodSelectMenuCursorView>(periods, 3, "Panel");
		var gameOver = PauseParts.Window<GameOverMenuViewModel>("GameOverMenu", root.transform, manager);
		PauseParts.Menu<GameOverMenuTextView, GameOverMenuCursorView>(gameOver, 2, "Items");
		var armor = PauseParts.Window<AromorWindowViewModel>("ArmorWindow", root.transform, manager);
		PauseParts.View<ArmorWindowArmorTextView>("ArmorText", armor, armor.transform);
		PauseParts.View<ArmorWindowArmorValueTextView>("ArmorValueText", armor, armor.transform);

		// the windows hand over to each other through their own events
		pause.ObserverList.Add(periods);
		periods.ObserverList.Add(pause);
		periods.ObserverList.Add(gameOver);
		gameOver.ObserverList.Add(periods);
		armor.ObserverList.Add(gameOver);
	}
}

/// <summary>Helpers of the pause menu builder.</summary>
static class PauseParts
{
	public static RectTransform Rect(string name, Transform parent)
	{
		var rect = new GameObject(name).AddComponent<RectTransform>();
		rect.SetParent(parent, false);
		return rect;
	}

	/// <summary>A view of a pause menu window under parent, redrawn on the window's view reference events.</summary>
	public static T View<T>(string name, MenuManagerBase window, Transform parent) where T : MenuManagerBase
	{
		var view = Rect(name, parent).gameObject.AddComponent<T>();
		view.Set("ViewModelObject", window).Set("menuEventType", MenuEvent.OnPropertyViewModelReferenceData);
		view.ObserverList.Add(window);
		return view;
	}

	/// <summary>A window's entries ("Item" + i, each with its text view T of entry i) and the cursor C whose list field holds them.</summary>
	public static void Menu<T, C>(MenuManagerBase window, int count, string listField) where T : MenuManagerBase where C : MenuManagerBase
	{
		var items = new System.Collections.Generic.List<RectTransform>();
		for (int i = 0; i < count; i++)
		{
			var item = Rect("Item" + i, window.transform);
			item.anchoredPosition = new Vector2(0f, -60f * i);
			MenuScene.Index(View<T>("Text", window, item), i);
			items.Add(item);
		}
		var cursor = View<C>("Cursor", window, window.transform);
		cursor.gameObject.AddComponent<Image>();
		cursor.Set(listField, items);
	}

	/// <summary>A window of the pause menu: its view model (Model and ModelObject the manager, observing it) and its animator.</summary>
	public static T Window<T>(string name, Transform parent, PauseMenuManager manager) where T : ViewModelBase
	{
		var go = Rect(name, parent).gameObject;
		go.AddComponent<Animator>();
		var window = go.AddComponent<T>();
		window.Set("ModelObject", manager).Set("Model", manager);
		window.ObserverList.Add(manager);
		return window;
	}
}
