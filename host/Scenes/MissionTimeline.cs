using ShootingEngine;
using UnityEngine;

/// <summary>
/// The mission's timeline, as the scene asset would hold it: a still camera over the field (its
/// timeline carries the labels and the commands), and ants walking towards the player.
/// Times are frames (TimeManager.Fps a second).
/// </summary>
public static partial class Mission
{
	public const int Second = TimeManager.Fps;
	/// <summary>Period labels (each opens with an event of EventLength), the clear command and the mission end, in frames.</summary>
	public const int Period2 = 20 * Second, Period3 = 40 * Second, EventLength = 2 * Second, ClearTime = 50 * Second, EndTime = 53 * Second;
	/// <summary>Enemy ids of the default timeline (EnemyMaster rows).</summary>
	public const int Ant = 1000, RedAnt = 1001;

	/// <summary>The field camera stands so that the field's origin lies CameraDistance ahead, FieldHeight above the ground.</summary>
	public static readonly Vector3 Eye = new Vector3(0, FieldHeight + CameraDistance * Mathf.Sin(CameraPitch * Mathf.Deg2Rad), -CameraDistance * Mathf.Cos(CameraPitch * Mathf.Deg2Rad));

	public static void Timeline(MissionScene s)
	{
		var eye = Eye;
		var camera = s.Main = s.Timeline(0, 0, Point(0, eye, new Vector3(CameraPitch, 0, 0)), Point(EndTime + 10 * Second, eye, new Vector3(CameraPitch, 0, 0)),
			Label(0, "Period1"), Label(Period2, "Period2"), Label(Period3, "Period3"));
		// each period opens with a short event (Submit skips it), then play
		foreach (var period in new[] { 0, Period2, Period3 })
		{
			camera.AddPoint(State(period, GameStates.Event, 1));
			camera.AddPoint(State(period + EventLength, GameStates.Normal));
		}
		camera.AddPoint(State(ClearTime, GameStates.MissonClear));
		camera.AddPoint(Message(EndTime, GameStateMessages.ClearTask_MissionEnd));

		// a few ants across the periods: the first walks straight at the player, the second (on the
		// left) drops a recovery item
		Enemy(s, "ENA001", Ant, 2 * Second, new Vector3(0, 0, 14), new Vector3(0, 0, -12), 12 * Second);
		Enemy(s, "ENA001 (1)", Ant, 4 * Second, new Vector3(-4, 0, 14), new Vector3(-4, 0, -12), 12 * Second, (int)ItemTypes.Recovery);
		Enemy(s, "ENA001 (2)", RedAnt, Period2 + 2 * Second, new Vector3(4, 0, 14), new Vector3(4, 0, -12), 12 * Second);
		Enemy(s, "ENA001 (3)", Ant, Period3 + 2 * Second, new Vector3(2, 0, 14), new Vector3(2, 0, -12), 6 * Second);
	}

	/// <summary>A giant ant (GiantAntObject) under the time manager walking from..to (on the ground, y 0) over length frames from start.</summary>
	public static GiantAntObject Enemy(MissionScene s, string name, int characterId, int start, Vector3 from, Vector3 to, int length, int userData = 0)
	{
		return Enemy<GiantAntObject, TimeLineObject>(s, name, characterId, start, from, to, length, userData);
	}

	/// <summary>A shield bearer: an ant of that kind holding its shield (ShieldPlane) in front of it.</summary>
	public static ShieldBearerObject ShieldBearer(MissionScene s, string name, int characterId, int start, Vector3 from, Vector3 to, int length)
	{
		var bearer = Enemy<ShieldBearerObject, ShieldBearerTimeLineObject>(s, name, characterId, start, from, to, length, 0);
		var shield = Child("Shield", bearer.transform, LayerOf("Shield"));
		shield.transform.localPosition = new Vector3(0, 1, 2);
		shield.AddComponent<SphereCollider>().radius = 2f;
		shield.AddComponent<MeshRenderer>();
		// its Awake plays the idle on its own animator; so animated, it stays hidden until SetEnemyID shows it
		bearer.gameObject.AddComponent<Animator>();
		shield.AddComponent<ShieldPlane>().Set("ps", Particles("Hit", shield.transform)).Set("parent", bearer.gameObject)
			.Set("child", Child("Center", shield.transform).transform);
		return bearer.Set("shield", shield);
	}

	static T Enemy<T, TL>(MissionScene s, string name, int characterId, int start, Vector3 from, Vector3 to, int length, int userData)
		where T : GiantAntObject where TL : TimeLineObject
	{
		var go = new GameObject(name);
		go.layer = LayerOf("Enemy");
		go.SetActive(false);
		int index = s.Child(go);
		// the body collider is a child: the lock-on follows a hit collider's parents up to the enemy
		var body = Child("Body", go.transform, LayerOf("Enemy")).AddComponent<SphereCollider>();
		body.radius = 1.5f;
		body.center = new Vector3(0, 1, 0);
		var model = Child("Model", go.transform);
		model.AddComponent<SkinnedMeshRenderer>();
		model.AddComponent<Animator>();
		var flash = model.AddComponent<DamageFlash>().Set("flashMaterials", new[] { new Material() }).Set("flashMaterials2", new[] { new Material() });
		var shotPoint = Child("ShotPoint", go.transform).transform;
		shotPoint.localPosition = new Vector3(0, 1, 1);
		var ant = go.AddComponent<T>();
		ant.Set("damageFlash", flash).Set("shotPoint", shotPoint);
		// it faces its way, or the player (-z) when it stands
		var facing = from == to ? new Vector3(0, 180, 0) : Quaternion.LookRotation(to - from).eulerAngles;
		var tlo = s.Timeline<TL>(index, start, Point(0, from, facing), Point(length, to, facing));
		tlo.CharacterID = characterId;
		tlo.UserData = userData;
		return ant;
	}

	public static PointObject Point(int time, Vector3 position, Vector3 rotation)
	{
		var p = MissionScene.Point<PointObject>(time);
		p.Position = position;
		p.Rotation = rotation;
		p.InterpType = PointObject.InterpTypes.linear;
		return p;
	}

	public static LabelObject Label(int time, string label)
	{
		var p = MissionScene.Point<LabelObject>(time);
		p.Label = label;
		return p;
	}

	public static GameStateObject State(int time, GameStates state, int param = 0)
	{
		var p = MissionScene.Point<GameStateObject>(time);
		p.State = state;
		p.Param = param;
		return p;
	}

	public static GameTaskMessageObject Message(int time, GameStateMessages message, int param = 0)
	{
		var p = MissionScene.Point<GameTaskMessageObject>(time);
		p.Message = message;
		p.IntegerParam = param;
		return p;
	}
}
