using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// ============================================================================================
// The "MenuManager" scene and its extension point for the menu windows.
//
// Scenes.MenuManager() places the scene's root objects (MenuScene.Begin): GameInput, CommonData,
// SoundManager, SteamRankingsManager, SteamAchievementManager, the "MenuManager" object (MenuManager with its tables) and
// "MenuRoot" (MenuSoundManager) with a "Canvas" child under which the windows go. While it builds,
// "MenuManager" and "MenuRoot" stay inactive, so every serialized field can be wired before any
// Awake runs; at the end both are activated (MenuManager first, then MenuRoot: parents wake
// before children). The base windows are in host/Scenes/MenuBase.cs.
//
// To add windows, write a file host/Scenes/MenuWindows.<Area>.cs:
//
//     public static partial class MenuWindows
//     {
//         static void Quests(MenuScene scene)            // any name, private or public
//         {
//             var vm = scene.Window<QuestMenuViewModel>("QuestMenuViewModel");   // under Canvas
//             vm.Set("someField", ...);                 // wire serialized fields (GameData.Set)
//             scene.View<QuestTitleTextView>("Title", vm, MenuEvent.OnPropertyXxx, vm.transform);
//             scene.Observe(scene.GeneralWindow, vm);   // the general window listens to vm too
//         }
//     }
//
// Every static void method of MenuWindows taking one MenuScene is called, in name order, after
// the base windows (header, footer, message window, general and error windows, the top menu, the
// mission select with its period select) exist. What a builder gets from MenuScene:
//   Manager          the MenuManager (tables: Manager.TextMaster, .WeaponMaster, ...)
//   Root, Canvas     "MenuRoot" and "MenuRoot/Canvas" (inactive while building)
//   Window<T>(name[, parent])  a view model: an object under Canvas (or parent) with a
//                    CanvasGroup and T; ModelObject = Manager; T observes Manager; registered by name
//   View<T>(name, viewModel, menuEvent[, parent])  a view that observes viewModel and redraws
//                    on menuEvent (ViewBase's ViewModelObject / menuEventType fields)
//   Cursor<T>(...)   a View with the Image, CanvasGroup and "EffectPanel" child a cursor uses
//   Index(view, i)   sets a view's entry field (int or enum) to entry i
//   Entries<T, C>(viewModel, menuEvent, n) / Panels<T>(...)  a dialog's entry texts with the
//                    cursor on them (Item00, Item01...) / panels of entry texts for a Panel list
//   Observe(listener, sources...)  adds sources to listener's observer list (its Subject events
//                    reach listener.OnNotify)
//   Windows[name], Get<T>(name)    the windows built so far; named ones: Header, Footer,
//                    MessageWindow, GeneralWindow, ErrorWindow, TopMenu
//   Animator(go, controller)       an Animator with data/animators/<controller>.json
//   Rect(name, parent)             an active child object with a RectTransform
//   SoundTable()                   a SoundMaster table whose rows have (stand-in) clips; use it
//                    wherever a window holds sound tables (a row without a clip throws when played)
// Tables: Scenes.MenuManager loads every MenuManager table whose data/tables/<Name>.json exists
// ({"values":[rows]}, one row a line; JsonUtility reads a comma after the last row as well).
// ============================================================================================

/// <summary>What a menu window builder needs of the MenuManager scene being built.</summary>
public sealed class MenuScene
{
	public MenuManager Manager;
	public GameObject Root;
	public Transform Canvas;
	public readonly Dictionary<string, MenuManagerBase> Windows = new Dictionary<string, MenuManagerBase>();

	public HeaderPanelViewModel Header => Get<HeaderPanelViewModel>("HeaderPanelViewModel");
	public FooterPanelViewModel Footer => Get<FooterPanelViewModel>("FooterPanelViewModel");
	public MessageWindowViewModel MessageWindow => Get<MessageWindowViewModel>("MessageWindowViewModel");
	public GeneralWindowViewModel GeneralWindow => Get<GeneralWindowViewModel>("GeneralWindow");
	public ErrorWindowViewModel ErrorWindow => Get<ErrorWindowViewModel>("ErrorWindowViewModel");
	public OperationsHeadquartersMenuViewModel TopMenu => Get<OperationsHeadquartersMenuViewModel>("OperationsHeadquartersMenuViewModel");

	/// <summary>
	/// The roots every menu scene has: GameInput, CommonData, SoundManager (mixer, sound table), SteamRankingsManager,
	/// SteamAchievementManager (copies that already live on from an earlier scene remove themselves), the inactive model
	/// object NAME with a TManager whose tables are those of data/tables, and the inactive
	/// "MenuRoot" (MenuSoundManager) with its "Canvas".
	/// </summary>
	public static MenuScene Begin<TManager>(string name) where TManager : MenuManager
	{
		new GameObject("GameInput").AddComponent<GameInputStgInput>();
		new GameObject("CommonData").AddComponent<CommonData>();
		new GameObject("SteamRankingsManager").AddComponent<SteamRankingsManager>();
		new GameObject("SteamAchievementManager").AddComponent<SteamAchievementManager>();
		var sound = GameData.Inactive("SoundManager");
		for (int i = 0; i < 4; i++) { sound.AddComponent<AudioSource>(); }
		sound.AddComponent<SoundManager>().Set("mixer", new UnityEngine.Audio.AudioMixer()).soundMaster = SoundTable();
		sound.SetActive(true);

		var scene = new MenuScene();
		scene.Manager = GameData.Inactive(name).AddComponent<TManager>();
		scene.Manager.Set("SystemManager", SystemManager.Instance);
		foreach (var field in typeof(MenuManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			var path = GameData.TablePath(field.FieldType.Name);
			if (typeof(ISpreadSheet).IsAssignableFrom(field.FieldType) && File.Exists(path))
			{
				field.SetValue(scene.Manager, GameData.Fill(field.FieldType, File.ReadAllText(path)));
			}
		}
		scene.Root = GameData.Inactive("MenuRoot");
		scene.Root.AddComponent<MenuSoundManager>();
		scene.Canvas = new GameObject("Canvas").AddComponent<RectTransform>();
		scene.Canvas.gameObject.AddComponent<Canvas>();
		scene.Canvas.SetParent(scene.Root.transform, false);
		return scene;
	}

	/// <summary>
	/// The SoundMaster table with its clips: the table asset refers to them, the art is missing,
	/// so each row gets a 1 s stand-in clip (a row without one throws when played).
	/// </summary>
	public static SoundMaster SoundTable()
	{
		var sounds = GameData.Table<SoundMaster>("SoundMaster");
		foreach (var record in sounds) { record.Set("AudioClip_", new AudioClip("Sound" + record.ID, 1f)); }
		return sounds;
	}

	/// <summary>Switches the model, then MenuRoot on: Awake and OnEnable run now, Start next frame.</summary>
	public void Activate()
	{
		Manager.gameObject.SetActive(true);
		Root.SetActive(true);
	}

	/// <summary>A child object with a RectTransform, active, under parent.</summary>
	public static RectTransform Rect(string name, Transform parent)
	{
		var rect = new GameObject(name).AddComponent<RectTransform>();
		rect.SetParent(parent, false);
		return rect;
	}

	/// <summary>The list's up and down arrows, under parent.</summary>
	public static GameObject[] Arrows(Transform parent)
	{
		return new[] { Rect("UpArrow", parent).gameObject, Rect("DownArrow", parent).gameObject };
	}

	/// <summary>A scroll list of `rows` visible rows of a prototype row ("ProtoType") `rowHeight` high.</summary>
	public static ScrollList List(Transform parent, int rows, float rowHeight, GameObject[] arrows, out GameObject proto)
	{
		var view = Rect("ScrollView", parent);
		var list = Rect("Content", view).gameObject.AddComponent<ScrollList>();
		var row = Rect("ProtoType", list.transform);
		row.sizeDelta = new Vector2(600f, rowHeight);
		proto = row.gameObject;
		return list.Set("ViewTotal", rows + 2).Set("viewMax", rows).Set("ProtoType", proto).Set("ScrollViewRect", view)
			.Set("UpArrow", arrows[0]).Set("DownArrow", arrows[1]);
	}

	public T Get<T>(string name) where T : MenuManagerBase
	{
		MenuManagerBase window;
		return Windows.TryGetValue(name, out window) ? (T)window : null;
	}

	/// <summary>A view model under Canvas (or parent): CanvasGroup + T, ModelObject = Manager, observing Manager.</summary>
	public T Window<T>(string name, Transform parent = null) where T : MenuManagerBase
	{
		var go = Rect(name, parent ?? Canvas).gameObject;
		go.AddComponent<CanvasGroup>();
		var window = go.AddComponent<T>();
		if (window is ViewModelBase) { window.Set("ModelObject", Manager); }
		Observe(window, Manager);
		Windows[name] = window;
		return window;
	}

	/// <summary>A view under parent (default: the view model's object) that redraws on menuEvent of viewModel.</summary>
	public T View<T>(string name, MenuManagerBase viewModel, MenuEvent menuEvent, Transform parent = null) where T : MenuManagerBase
	{
		var view = Rect(name, parent ?? viewModel.transform).gameObject.AddComponent<T>();
		view.Set("ViewModelObject", viewModel).Set("menuEventType", menuEvent);
		Observe(view, viewModel);
		return view;
	}

	/// <summary>A cursor view: View plus the Image and CanvasGroup it shows itself with, and its "EffectPanel" child.</summary>
	public T Cursor<T>(string name, MenuManagerBase viewModel, MenuEvent menuEvent, Transform parent = null) where T : MenuManagerBase
	{
		var view = View<T>(name, viewModel, menuEvent, parent);
		if (view.GetComponent<UnityEngine.UI.Image>() == null) { view.gameObject.AddComponent<UnityEngine.UI.Image>(); }
		view.gameObject.AddComponent<CanvasGroup>();
		Rect("EffectPanel", view.transform);
		return view;
	}

	/// <summary>Sets a view's entry field (an int or an enum of the window's entries) to entry i.</summary>
	public static T Index<T>(T view, int i, string field = "index") where T : Component
	{
		var type = GameData.FindField(view.GetType(), field).FieldType;
		return view.Set(field, type.IsEnum ? Enum.ToObject(type, i) : i);
	}

	/// <summary>
	/// A dialog's entry texts (view T, entry i at "Item" + i) and its cursor C, which goes to the
	/// entry texts through Item00, Item01...; returns the texts.
	/// </summary>
	public List<T> Entries<T, C>(MenuManagerBase viewModel, MenuEvent menuEvent, int count) where T : MenuManagerBase where C : MenuManagerBase
	{
		var entries = new List<T>();
		for (int i = 0; i < count; i++) { entries.Add(Index(View<T>("Item" + i, viewModel, menuEvent), i)); }
		var cursor = Cursor<C>("Cursor", viewModel, menuEvent);
		for (int i = 0; i < count && GameData.FindField(typeof(C), "Item0" + i) != null; i++) { cursor.Set("Item0" + i, entries[i].transform); }
		return entries;
	}

	/// <summary>Menu panels NAME0, NAME1... under parent, each with a "Text" view T of entry i (in field); the cursors' Panel list.</summary>
	public List<GameObject> Panels<T>(string name, MenuManagerBase viewModel, MenuEvent menuEvent, Transform parent, int count, string field = "index") where T : MenuManagerBase
	{
		var panels = new List<GameObject>();
		for (int i = 0; i < count; i++)
		{
			var panel = Rect(name + i, parent);
			panel.anchoredPosition = new Vector2(0f, -60f * i);
			Index(View<T>("Text", viewModel, menuEvent, panel), i, field);
			panels.Add(panel.gameObject);
		}
		return panels;
	}

	/// <summary>listener.OnNotify receives the events of every source.</summary>
	public void Observe(MenuManagerBase listener, params MenuManagerBase[] sources)
	{
		foreach (var source in sources)
		{
			if (!listener.ObserverList.Contains(source)) { listener.ObserverList.Add(source); }
		}
	}

	/// <summary>An Animator on go driven by data/animators/NAME.json.</summary>
	public static Animator Animator(GameObject go, string controller)
	{
		var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		animator.runtimeAnimatorController = RuntimeAnimatorController.Load(controller);
		return animator;
	}
}

/// <summary>
/// Menu window builders, one file a group (host/Scenes/MenuWindows.*.cs); see the top of
/// host/Scenes/MenuManager.cs.
/// </summary>
public static partial class MenuWindows
{
	/// <summary>Runs every MenuWindows builder (static void X(MenuScene)) in name order.</summary>
	internal static void BuildAll(MenuScene scene)
	{
		var builders = typeof(MenuWindows).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
			.Where(m => m.Name != "BuildAll" && m.ReturnType == typeof(void) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(MenuScene))
			.OrderBy(m => m.Name, StringComparer.Ordinal);
		foreach (var builder in builders) { builder.Invoke(null, new object[] { scene }); }
	}
}

public static partial class Scenes
{
	/// <summary>The headquarters menu scene: the menu model, its tables and every window.</summary>
	public static void MenuManager()
	{
		var scene = MenuScene.Begin<MenuManager>("MenuManager");
		MenuBaseWindows(scene);
		MenuWindows.BuildAll(scene);
		scene.Activate();
	}
}
