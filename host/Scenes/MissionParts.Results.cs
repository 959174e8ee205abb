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

		var periods = PauseParts.Window<PauseMenuPeriodSelectMenuViewModel>("PeriodSelectMenu", root.transform, manager);
		PauseParts.Rect("PeriodTitleText", periods.transform).gameObject.AddComponent<Text>();
		var gameOver = PauseParts.Window<GameOverMenuViewModel>("GameOverMenu", root.transform, manager);
		var armor = PauseParts.Window<AromorWindowViewModel>("ArmorWindow", root.transform, manager);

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
