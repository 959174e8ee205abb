using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A small stand-alone placement of the key setting and key input windows for the text and sound
/// tests (the menu scene places them in host/Scenes/MenuWindows.Keys.cs): both listen
/// to the MenuManager and to each other; the setting window's rows are cloned from a prototype.
/// </summary>
static class KeySettingPlace
{
	public static MenuManager Manager;
	public static KeySettingWindowViewModel Setting;
	public static KeyInputWindowViewModel KeyInput;
	public static GameInputStgInput GameInput;

	public static void Build()
	{
		GameInput = new GameObject("GameInput").AddComponent<GameInputStgInput>();
		new GameObject("StgInput").AddComponent<StgInput>();
		new GameObject("CommonData").AddComponent<CommonData>();
		var managerObject = GameData.Inactive("MenuManager");
		Manager = managerObject.AddComponent<MenuManager>();
		Manager.Set("SystemManager", SystemManager.Instance).Set("textMaster", GameData.Table<TextMaster>("TextMaster"));

		var settingObject = GameData.Inactive("KeySettingWindowViewModel");
		settingObject.AddComponent<Animator>();
		Setting = settingObject.AddComponent<KeySettingWindowViewModel>();
		var row = new GameObject("Item", typeof(RectTransform));
		row.transform.SetParent(settingObject.transform, false);
		Row<KeySettingWindowActionTextView>("Action", row.transform);
		Row<KeySettingWindowInputTextView>("Input", row.transform);
		Setting.Set("ItemProtoType", row);

		var inputObject = GameData.Inactive("KeyInputWindowViewModel");
		inputObject.AddComponent<Animator>();
		KeyInput = inputObject.AddComponent<KeyInputWindowViewModel>();
		KeyInput.Set("KeySettingWindowViewModel", Setting);

		Setting.Set("ModelObject", Manager).ObserverList.AddRange(new MenuManagerBase[] { Manager, KeyInput });
		KeyInput.Set("ModelObject", Manager).ObserverList.AddRange(new MenuManagerBase[] { Manager, Setting });
		managerObject.SetActive(true);
		settingObject.SetActive(true);
		inputObject.SetActive(true);
		EngineLoop.Step();
	}

	static void Row<T>(string name, Transform parent) where T : MenuManagerBase
	{
		var view = new GameObject(name).AddComponent<T>();
		view.transform.SetParent(parent, false);
		view.Set("ViewModelObject", Setting).Set("menuEventType", MenuEvent.OnPropertyViewModelReferenceData);
		view.ObserverList.Add(Setting);
	}

	/// <summary>The text shown in the row of the given entry (the clone, not the hidden prototype).</summary>
	public static string RowText<T>(KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu entry) where T : Component
	{
		return Setting.GetComponentsInChildren<T>()
			.Where(v => (KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu)v.GetType().GetProperty("Index").GetValue(v) == entry)
			.Select(v => v.GetComponent<Text>().text).First();
	}
}

public class InputTests : MenuWindowTest
{
	static IGameInput Pad { get { return SystemManager.Instance.GamePad; } }
	static string[][] Saved { get { return Singleton<SaveData>.Instance.KeyAssigns; } }

	[Fact]
	public void AssignedKeysGiveKeyDownUpAndTheMoveAxis()
	{
		new GameObject("GameInput").AddComponent<GameInputStgInput>();
		EngineLoop.Step();

		Input.Press("Z");
		EngineLoop.Step();
		Assert.True(Pad.GetKeyDown(InputKeys.Fire1) && Pad.GetKey(InputKeys.Fire1));
		Assert.Equal(InputKeys.Fire1, Pad.GetAnyGameKey());
		EngineLoop.Step();
		Assert.False(Pad.GetKeyDown(InputKeys.Fire1));
		Assert.True(Pad.GetKey(InputKeys.Fire1));
		Input.Release("Z");
		EngineLoop.Step();
		Assert.True(Pad.GetKeyUp(InputKeys.Fire1));
		Assert.Equal(InputKeys.None, Pad.GetAnyGameKey());

		// Escape serves Pause and Cancel; the pad's RB2 (button 11) fires too.
		Input.Press("Escape");
		Input.Press("JoystickButton11");
		EngineLoop.Step();
		Assert.True(Pad.GetKey(InputKeys.Pause) && Pad.GetKey(InputKeys.Cancel) && Pad.GetKey(InputKeys.Fire1));
		Assert.Equal("RB2", Pad.GetAnyGamePadKey());
		Input.ReleaseAll();

		// A direction key gives full deflection; opposite keys leave the stick's value.
		Input.SetAxis("Horizontal", -0.5f);
		Input.Press("W");
		EngineLoop.Step();
		Assert.Equal(new Vector2(-0.5f, 1f), Pad.GetMoveAxis());
		Input.Press("A");
		Input.Press("D");
		EngineLoop.Step();
		Assert.Equal(new Vector2(-0.5f, 1f), Pad.GetMoveAxis());

		// A key forced down counts for the rest of the frame only.
		Input.ReleaseAll();
		EngineLoop.Step();
		Pad.SetKeyDown(InputKeys.Boost);
		Assert.True(Pad.GetKeyDown(InputKeys.Boost));
		EngineLoop.Step();
		Assert.False(Pad.GetKey(InputKeys.Boost));
	}

	/// <summary>The text shown in the row of the given entry (the clone, not the hidden prototype).</summary>
	static string RowText(KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu entry)
	{
		return Find<KeySettingWindowViewModel>().GetComponentsInChildren<KeySettingWindowInputTextView>()
			.First(v => v.Index == entry).GetComponent<Text>().text;
	}

	[Fact]
	public void TheKeyInputWindowRebindsAndSwapsAndTheBindingSurvivesASave()
	{
		Open(OperationsHeadquartersMenu.GameSetting);
		Keys("W", "Return");
		var setting = Find<KeySettingWindowViewModel>();
		Assert.True(setting.GetComponent<Animator>().GetBool("IsOpen"));
		for (int i = 0; i < 5; i++) { Keys("S"); }
		Assert.Equal((int)KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu.Attack, setting.ViewReference.SelectedMenuIndex);
		// The window waits until the key that opened it is let go.
		Input.Press("Return");
		EngineLoop.Step(10);
		Input.Release("Return");
		EngineLoop.Step(2);

		// X held by ChangeWeapon goes to Attack; ChangeWeapon takes Attack's Z.
		Tap("X");
		Assert.Equal("X", Saved[(int)InputGroup.Keyboard][(int)InputKeys.Fire1]);
		Assert.Equal("Z", Saved[(int)InputGroup.Keyboard][(int)InputKeys.ChangeWeapon]);
		Assert.Equal("RT/X", RowText(KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu.Attack));
		Input.Press("X");
		EngineLoop.Step();
		Assert.True(Pad.GetKey(InputKeys.Fire1));
		Assert.False(Pad.GetKey(InputKeys.ChangeWeapon));
		Input.ReleaseAll();

		// A restart: memory holds the defaults until the Logo loads the save; the input then runs on it.
		Save.SaveAll();
		EngineLoop.Reset();
		Save.KeyAssigns = new SaveData().KeyAssigns;
		Program.RegisterScenes();
		SceneManager.LoadScene("Logo");
		EngineLoop.Step();
		Input.Press("Z");
		EngineLoop.Step();
		Assert.True(Pad.GetKey(InputKeys.ChangeWeapon));
		Assert.False(Pad.GetKey(InputKeys.Fire1));
	}

	[Fact]
	public void TheFooterShowsTheKeysOfTheCurrentAssignment()
	{
		Program.RegisterScenes();
		UnityEngine.SceneManagement.SceneManager.LoadScene("MenuManager");
		EngineLoop.Step(10);
		Assert.Equal("A/Return Select  B/Escape Back", TextOf<FooterTextView>());
		Find<MenuManager>().AssignKeyboardKey(InputKeys.Cancel, "Backspace");
		EngineLoop.Step();
		Assert.Equal("A/Return Select  B/Backspace Back", TextOf<FooterTextView>());
	}

	[Fact]
	public void PadRebindingFollowsItsRulesAndDefaultsComeBack()
	{
		Open(OperationsHeadquartersMenu.GameSetting);
		Keys("W", "Return");
		int pad = (int)InputGroup.GamePad1;

		Manager.AssignKey(InputKeys.Up, "A");          // Submit's button: refused for a direction
		Manager.AssignKey(InputKeys.Up, "X");          // not a direction button
		Manager.AssignKey(InputKeys.Fire1, "Left");    // a direction for an action
		Manager.AssignKeyboardKey(InputKeys.Boost, "UpArrow");
		Assert.Equal(new[] { "Up", "RB2" }, new[] { Saved[pad][(int)InputKeys.Up], Saved[pad][(int)InputKeys.Fire1] });
		Assert.Equal("Space", Saved[0][(int)InputKeys.Boost]);

		Manager.AssignKey(InputKeys.Fire1, "RB");
		Assert.Equal("RB", Saved[pad][(int)InputKeys.Fire1]);
		Assert.Equal("RB2", Saved[pad][(int)InputKeys.ChangeWeapon]);
		Assert.Equal("RB", Find<GameInputStgInput>().GetAssignKey(InputGroup.GamePad1, InputKeys.Fire1));
		Assert.Equal("RB2", Find<GameInputStgInput>().GetAssignKey(InputGroup.GamePad1, InputKeys.ChangeWeapon));
		Manager.AssignKey(InputKeys.Up, "Down");
		Assert.Equal("Up", Saved[pad][(int)InputKeys.Down]);

		// The confirmed default puts the input's defaults back and the save takes them.
		Keys("W", "Return", "A", "Return");
		Assert.Equal("RB2", Saved[pad][(int)InputKeys.Fire1]);
		Assert.Equal("RB", Saved[pad][(int)InputKeys.ChangeWeapon]);
		Assert.Equal("Up", Saved[pad][(int)InputKeys.Up]);
		Assert.Equal("Down", Saved[pad][(int)InputKeys.Down]);
	}
}
