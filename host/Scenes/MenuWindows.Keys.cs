using UnityEngine;

/// <summary>
/// The key setting window (one row an action, cloned from a prototype, and its cursor) and the key
/// input window of the MenuManager scene. Built before "Settings", which links them to the game
/// settings window and the default settings dialog.
/// </summary>
public static partial class MenuWindows
{
	static void Keys(MenuScene scene)
	{
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		// MenuManager.AssignKey asks the StgInput singleton which pad codes are directions.
		if (SingletonMonoBehaviour<StgInput>.Instance == null) { new GameObject("StgInput").AddComponent<StgInput>(); }

		var setting = scene.Window<KeySettingWindowViewModel>("KeySettingWindowViewModel");
		setting.gameObject.AddComponent<Animator>();
		var row = MenuScene.Rect("ItemProtoType", setting.transform);
		scene.View<KeySettingWindowActionTextView>("Action", setting, redraw, row);
		scene.View<KeySettingWindowInputTextView>("Input", setting, redraw, row);
		setting.Set("ItemProtoType", row.gameObject);
		var cursor = scene.View<KeySettingWindowCursorView>("Cursor", setting, redraw);
		cursor.gameObject.AddComponent<CanvasGroup>();
		MenuScene.Rect("EffectPanel", cursor.transform);

		var input = scene.Window<KeyInputWindowViewModel>("KeyInputWindowViewModel");
		input.gameObject.AddComponent<Animator>();
		input.Set("KeySettingWindowViewModel", setting);
		scene.View<KeyInputWindowActionTextView>("Action", input, redraw);
		scene.View<KeyInputWindowInputTextView>("Input", input, redraw);
		scene.View<KeyInputWindowDescriptionTextView>("Description", input, redraw);

		scene.Observe(setting, input);
		scene.Observe(input, setting);
		scene.Observe(scene.Footer, input);
	}
}
