using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ShootingEngine;
using UnityEngine;

/*
 * MISSION SCENES — how they are built, and how other files add to them.
 *
 * A mission loads the scenes MissionSceneMaster names for it (data/tables/MissionSceneMaster.json):
 * "MissionCommon" (GameStatus, QuestGameStatus, Camera, Canvas, EnemyTimeManager with
 * /Camera/Field/{Player,ItemManager,FieldBox}, ...), "Mission<N>" (the stage) and, where needed,
 * "MissionNPC". Their builders (Scenes.MissionCommon(), Scenes.Mission1() ... in host/Scenes/Mission*.cs)
 * each make a MissionScene, place the base objects INACTIVE, wire them, then call the parts, then
 * switch the roots on (Awake/OnEnable run then; Start next frame).
 *
 * EXTENSION POINT: write, in your own file host/Scenes/MissionParts.<Area>.cs,
 *
 *     public static partial class MissionParts
 *     {
 *         static void Hud(MissionScene scene)          // any name; private is fine
 *         {
 *             if (scene.Name != "MissionCommon") return;  // act only in the scene you mean
 *             var go = scene.Object("ShootingUI", scene.FullHD);   // a child; wire it, it goes on with its root
 *             scene.GameStatus.EventReciever.Add(go);  // e.g. receive the game's events
 *             scene.AfterActivate.Add(() => { ... }); // runs once the roots are active
 *         }
 *     }
 *
 * Every static method of MissionParts with the one parameter (MissionScene) is called, in name
 * order, by every mission scene builder after the base objects are wired and before activation.
 * Timelines: scene.Child(go) puts an object under the scene's time manager and gives its child
 * index; scene.Timeline(index, start, points...) adds a timeline (TimeLineObject) that the
 * builder puts into the time manager's tree after the parts ran; scene.Main (MissionCommon) is the
 * field camera's timeline, which carries the labels and the game-state commands. Pieces: Mission.Enemy,
 * Mission.Point/Label/State/Message (host/Scenes/MissionTimeline.cs), Mission.Child/Parts/Pool.
 * MissionScene.Common is the MissionCommon of the mission being loaded (GameStatus, Player,
 * MasterData ...), also while building the other mission scenes. A test may set
 * MissionScene.Script (runs after the parts) to put its own timeline, and clears it when done.
 */
public sealed class MissionScene
{
	/// <summary>The MissionCommon built last (its objects; for the other mission scenes).</summary>
	public static MissionScene Common;

	/// <summary>A test's own additions: runs after the parts in every mission scene builder.</summary>
	public static Action<MissionScene> Script;

	public readonly string Name;
	public int MissionNo;
	public readonly List<GameObject> Roots = new List<GameObject>();
	public readonly List<Action> AfterActivate = new List<Action>();
	public readonly List<TimeLineBaseObject> Timelines = new List<TimeLineBaseObject>();
	/// <summary>MissionCommon: the field camera's timeline, which carries the labels and the game-state commands (AddPoint more).</summary>
	public TimeLineObject Main;

	// MissionCommon objects (in other scenes: those of Common)
	public GameStatus GameStatus;
	public MasterData MasterData;
	public QuestGameStatus QuestGameStatus;
	/// <summary>This scene's time manager (MissionCommon: EnemyTimeManager; others: TimeManager).</summary>
	public TimeManager TimeManager;
	/// <summary>MissionCommon:Camera (the main camera).</summary>
	public Camera MainCamera;
	/// <summary>EnemyTimeManager/Camera (the field camera, child 0 of the time manager).</summary>
	public CameraObject FieldCamera;
	public Transform Field;
	public Player Player;
	public ItemManager ItemManager;
	public Canvas Canvas;
	public EnemyShotManager EnemyShots;
	/// <summary>Canvas/FullHD, parent of the HUD.</summary>
	public RectTransform FullHD;

	public MissionScene(string name, int missionNo)
	{
		Name = name;
		MissionNo = missionNo;
		if (Common != null && name != "MissionCommon")
		{
			GameStatus = Common.GameStatus; MasterData = Common.MasterData; QuestGameStatus = Common.QuestGameStatus;
			MainCamera = Common.MainCamera; FieldCamera = Common.FieldCamera; Field = Common.Field; Player = Common.Player;
			ItemManager = Common.ItemManager; Canvas = Common.Canvas; FullHD = Common.FullHD;
		}
	}

	/// <summary>An inactive root object of the scene (no parent), or a child of parent.</summary>
	public GameObject Object(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent == null)
		{
			go.SetActive(false);
			Roots.Add(go);
		}
		else
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	/// <summary>Puts go under the time manager and gives its child index (for Timeline).</summary>
	public int Child(GameObject go)
	{
		go.transform.SetParent(TimeManager.transform, false);
		return go.transform.GetSiblingIndex();
	}

	/// <summary>A timeline of the child at index from start (frames), with its points.</summary>
	public TimeLineObject Timeline(int index, int start, params TimeObject[] points)
	{
		return Timeline<TimeLineObject>(index, start, points);
	}

	/// <summary>A timeline of kind T (e.g. ShieldBearerTimeLineObject) of the child at index.</summary>
	public T Timeline<T>(int index, int start, params TimeObject[] points) where T : TimeLineObject
	{
		var tlo = ScriptableObject.CreateInstance<T>();
		tlo.Awake();
		tlo.ObjectIndex = index;
		tlo.StartTime = start;
		foreach (var p in points) { tlo.AddPoint(p); }
		Timelines.Add(tlo);
		return tlo;
	}

	/// <summary>A timeline point or command of type T at local time start.</summary>
	public static T Point<T>(int start, int length = 0) where T : TimeObject
	{
		var p = ScriptableObject.CreateInstance<T>();
		p.StartTime = start;
		p.TimeLength = length;
		return p;
	}

	/// <summary>Calls the parts and the test script, builds the time manager's tree, activates the roots.</summary>
	public void Finish()
	{
		foreach (var part in typeof(MissionParts).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
			.Where(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(MissionScene))
			.OrderBy(m => m.Name, StringComparer.Ordinal))
		{
			part.Invoke(null, new object[] { this });
		}
		if (Script != null) { Script(this); }
		if (TimeManager != null && Timelines.Count > 0)
		{
			var tree = TimeManager.Tree ?? ScriptableObject.CreateInstance<MoveObjectBinaryTree>();
			foreach (var tlo in Timelines) { tree.Add(tlo); }
			TimeManager.Tree = tree;
		}
		foreach (var go in Roots) { go.SetActive(true); }
		foreach (var a in AfterActivate) { a(); }
	}
}

/// <summary>The extension point of the mission scenes: see the top of MissionScene.cs.</summary>
public static partial class MissionParts
{
}
