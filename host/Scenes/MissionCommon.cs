using System.Collections.Generic;
using ShootingEngine;
using UnityEngine;

// The "MissionCommon" scene of every mission: game state, cameras, canvas, the player on the
// field and the enemies of a small timeline. The extension point for other files (MissionParts)
// and the MissionScene helpers are described at the top of host/Scenes/MissionScene.cs.
public static partial class Scenes
{
	public static void MissionCommon()
	{
		// the objects the menus leave behind (DontDestroyOnLoad), placed here when a mission is started directly
		var common = SingletonMonoBehaviour<CommonData>.Instance;
		if (Object.FindObjectOfType<GameInputStgInput>() == null) { new GameObject("GameInput").AddComponent<GameInputStgInput>(); }
		if (common == null) { common = new GameObject("CommonData").AddComponent<CommonData>(); }
		if (Object.FindObjectOfType<SoundManager>() == null) { Mission.SoundManager(); }
		if (Object.FindObjectOfType<TextManager>() == null) { new GameObject("TextManager").AddComponent<TextManager>().TextMaster = (TextMaster)Mission.Table(typeof(TextMaster)); }

		var s = new MissionScene("MissionCommon", common.MissionNo == 0 ? 1 : common.MissionNo);
		MissionScene.Common = s;

		s.Object("Inactivator").AddComponent<Inactivator>();
		// the game's sounds: it registers with GameStatus for the damage, item, weapon, pause, clear and failed events
		s.Object("SoundController").AddComponent<SoundController>();

		// game state and tables
		var statusObject = s.Object("GameStatus");
		s.MasterData = Mission.Tables(statusObject.AddComponent<MasterData>());
		s.GameStatus = statusObject.AddComponent<GameStatus>();
		var questObject = s.Object("QuestGameStatus");
		s.QuestGameStatus = questObject.AddComponent<QuestGameStatus>();
		s.QuestGameStatus.Set("gameStatus", s.GameStatus).Set("enemyPartsManagers", new EnemyPartsManager[0]);

		// the main camera (follows the field camera)
		var mainCamera = s.Object("Camera");
		mainCamera.tag = "MainCamera";
		s.MainCamera = mainCamera.AddComponent<Camera>();
		s.MainCamera.fieldOfView = CameraObject.defaultFov;

		// the canvas of the HUD
		var canvas = s.Object("Canvas");
		s.Canvas = canvas.AddComponent<Canvas>();
		s.FullHD = s.Object("FullHD", canvas.transform).AddComponent<RectTransform>();
		s.Object("Call", s.FullHD).AddComponent<RectTransform>();
		s.Object("Targets", s.FullHD).AddComponent<RectTransform>();

		// effects found by path
		foreach (var effect in new[] { "BloodEffect", "BloodEffectFast", "GreenBloodEffect", "GreenBloodEffectFast", "AuraEffect" })
		{
			s.Object(effect).AddComponent<ParticleSystem>();
		}
		Mission.Parts(s.Object("AntParts"));
		s.Object("HectorMazzle").AddComponent<ParticleSystem>();

		// the time manager: camera (child 0) with the field, the player and the items
		var tmObject = s.Object("EnemyTimeManager");
		s.TimeManager = tmObject.AddComponent<TimeManager>();
		var cameraObject = new GameObject("Camera");
		s.Child(cameraObject);
		cameraObject.AddComponent<Camera>().fieldOfView = CameraObject.defaultFov;
		s.FieldCamera = cameraObject.AddComponent<CameraObject>();
		s.FieldCamera.Set("target", mainCamera.transform);
		var camera2 = new GameObject("Camera2");
		s.Child(camera2);
		camera2.AddComponent<Camera>();
		var eventPlayer = new GameObject("EventPlayer");
		s.Child(eventPlayer);
		eventPlayer.SetActive(false);

		s.Field = new GameObject("Field").transform;
		s.Field.SetParent(cameraObject.transform, false);
		// the field lies level, Mission.CameraDistance in front of the camera (FieldHeight above the ground)
		s.Field.localPosition = new Vector3(0, 0, Mission.CameraDistance);
		s.Field.localRotation = Quaternion.Euler(-Mission.CameraPitch, 0, 0);
		// the box the shots sweep through (its floor is the lowest point a beam looks down to)
		var box = new GameObject("FieldBox").transform;
		box.SetParent(s.Field, false);
		box.localScale = new Vector3(40, 4 * Mission.FieldHeight, 40);
		s.ItemManager = Mission.Items(s.Field);
		s.Player = Mission.Player(s);
		s.EnemyShots = Mission.EnemyShots(s, tmObject);
		// the points the boss weapons aim at follow the player a little behind
		foreach (var aim in new[] { "AimPoint", "ParticleGatlingGuns_AimPoint" })
		{
			s.Object(aim).AddComponent<SparkLaunchersShot>().Set("target", s.Player.transform);
		}

		// the state's wiring; its receivers: the player, the HUD, the enemies' time manager, the sound
		// manager (set by GameStatus.Start) and the lock-on
		s.GameStatus.Set("masterData", s.MasterData).Set("mainTimeManager", s.TimeManager).Set("questGameStatus", s.QuestGameStatus)
			.Set("comboLevels", new[] { 0, 10, 30, 50, 100 }).Set("comboBonus", new[] { 1, 2, 3, 4, 5 })
			.Set("eventReciever", new List<GameObject> { s.Player.gameObject, canvas, tmObject, null, s.FullHD.Find("Targets").gameObject });
		s.QuestGameStatus.Set("mainTimeManager", s.TimeManager);

		Mission.Timeline(s);
		s.Finish();
	}
}
