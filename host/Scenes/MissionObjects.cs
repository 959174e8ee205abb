using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ShootingEngine;
using UnityEngine;

/// <summary>
/// The pieces of the mission scenes, as their prefabs would be: the tables on MasterData, the
/// player with its weapons, the item pool, the enemies and the enemy shot managers.
/// </summary>
public static partial class Mission
{
	/// <summary>
	/// The field camera looks down at this angle onto the field this far ahead. The field, where
	/// the player flies and the shots move, lies FieldHeight above the ground the enemies walk on;
	/// the hit tests look down along the camera's rays from the field to the ground.
	/// </summary>
	public const float CameraPitch = 50f, CameraDistance = 30f, FieldHeight = 5f;

	public static int LayerOf(string name) { return LayerMask.NameToLayer(name); }

	/// <summary>MasterData's tables from data/tables; the materials the rows refer to are placed, as the asset would hold them.</summary>
	public static MasterData Tables(MasterData master)
	{
		foreach (var field in typeof(MasterData).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			if (!typeof(ScriptableObject).IsAssignableFrom(field.FieldType)) { continue; }
			field.SetValue(master, Table(field.FieldType));
		}
		foreach (var row in (EnemyMaster)typeof(MasterData).GetField("enemyMaster", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(master))
		{
			row.Set("Material_", new Material() { name = row.Name });
			row.Set("ShotMaterial_", new Material() { name = row.Name + "Shot" });
		}
		return master;
	}

	/// <summary>The table of that type from data/tables/TYPE.json, or an empty one.</summary>
	public static ScriptableObject Table(System.Type type)
	{
		var path = GameData.TablePath(type.Name);
		return GameData.Fill(type, File.Exists(path) ? File.ReadAllText(path) : "{\"values\":[]}");
	}

	/// <summary>A SoundManager with its four sources and the sound tables (when no scene before placed one).</summary>
	public static SoundManager SoundManager()
	{
		var go = GameData.Inactive("SoundManager");
		for (int i = 0; i < 4; i++) { go.AddComponent<AudioSource>(); }
		var sound = go.AddComponent<SoundManager>();
		sound.soundMaster = MenuScene.SoundTable();
		go.SetActive(true);
		return sound;
	}

	public static GameObject Child(string name, Transform parent, int layer = 0)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.layer = layer;
		return go;
	}

	public static ParticleSystem Particles(string name, Transform parent)
	{
		return Child(name, parent).AddComponent<ParticleSystem>();
	}

	/// <summary>AntParts: two pools (kinds) of broken-off parts; a kill throws one of each.</summary>
	public static EnemyPartsManager Parts(GameObject go)
	{
		var pools = new[] { Child("Pool", go.transform).transform, Child("Pool (1)", go.transform).transform };
		foreach (var pool in pools)
		{
			Pool(pool, 2, part =>
			{
				var piece = Child("Piece", part.transform);
				piece.AddComponent<MeshRenderer>();
				piece.AddComponent<Rigidbody>();
				part.AddComponent<EnemyPart>();
			}, "Part");
		}
		return go.AddComponent<EnemyPartsManager>()
			.Set("parts", pools).Set("partsList", new[] { new PartList { partNo = new[] { 0, 1 } } });
	}

	/// <summary>ItemManager under the field with a pool of item boxes (one child a kind, by ItemTypes).</summary>
	public static ItemManager Items(Transform field)
	{
		var go = Child("ItemManager", field);
		for (int i = 0; i < 4; i++)
		{
			var box = Child("ItemBox", go.transform, LayerOf("Item"));
			var kinds = new GameObject[5];
			for (int k = 0; k < kinds.Length; k++)
			{
				kinds[k] = Child(((ItemTypes)k).ToString(), box.transform, LayerOf("Item"));
				kinds[k].AddComponent<SphereCollider>().radius = 1f;
				kinds[k].AddComponent<MeshRenderer>();
			}
			box.AddComponent<Rigidbody>().isKinematic = true;
			box.AddComponent<ItemBox>().Set("items", kinds);
		}
		return go.AddComponent<ItemManager>();
	}

	/// <summary>The player on the field, with the model parts its code finds and its weapon managers.</summary>
	public static Player Player(MissionScene s)
	{
		var go = Child("Player", s.Field, LayerOf("Player"));
		go.tag = "Player";
		go.AddComponent<SphereCollider>().radius = 1f;
		go.AddComponent<Rigidbody>().useGravity = false;
		var animator = go.AddComponent<Animator>();
		var model = Child("WDM002", go.transform).transform;
		var body = Child("WingDiverBodyMesh", model).AddComponent<SkinnedMeshRenderer>();
		body.materials = new[] { new Material(), new Material(), new Material() };
		var unit = Child("WingDiverFlightUnitMesh", model).AddComponent<SkinnedMeshRenderer>();
		unit.materials = new[] { new Material(), new Material(), new Material() };
		var flash = body.gameObject.AddComponent<DamageFlash>()
			.Set("flashMaterials", new[] { new Material() }).Set("flashMaterials2", new[] { new Material() });
		var mazzleObject = Child("Mazzle", go.transform);
		mazzleObject.transform.localPosition = new Vector3(0, 0, 1f);
		mazzleObject.AddComponent<Light>();
		var mazzle = mazzleObject.AddComponent<Mazzle>();
		var jets = new[] { Child("JetL", go.transform).transform, Child("JetR", go.transform).transform };

		var player = go.AddComponent<Player>();
		player.Set("status", s.GameStatus).Set("damageFlash", flash).Set("mazzle", mazzleObject.transform)
			.Set("tails", new TailEffect[0]).Set("overheatEffect", Particles("Overheat", go.transform))
			.Set("Jets", jets).Set("boostCurve", AnimationCurve.EaseInOut(0, 0, 1, 1))
			.Set("boostRipple", Particles("BoostRipple", s.Field)).Set("animator", animator);
		player.Set("weaponManagers", Weapons.Managers(s, player, mazzle));
		return player;
	}

	/// <summary>Pooled children of parent: count objects, each made by make.</summary>
	public static void Pool(Transform parent, int count, System.Action<GameObject> make, string name = "Bullet")
	{
		for (int i = 0; i < count; i++) { make(Child(name, parent)); }
	}

	/// <summary>The bound a shot sweeps its hit test through: from 2 above the field down to 3 below the ground.</summary>
	public static Transform Bound(GameObject shot)
	{
		var bound = Child("Bound", shot.transform).transform;
		bound.localScale = new Vector3(1, FieldHeight + 5, 1);
		bound.localPosition = new Vector3(0, 2 - (FieldHeight + 5) / 2, 0);
		return bound;
	}

	/// <summary>
	/// The enemy shot manager on the time manager, and under the field a manager (with its pool of
	/// bullets) for each of its fields, as EnemyShotManager names them.
	/// </summary>
	public static EnemyShotManager EnemyShots(MissionScene s, GameObject timeManager)
	{
		s.Object("EnemyNormalShotEffect").AddComponent<ParticleSystem>();
		var manager = timeManager.AddComponent<EnemyShotManager>();
		manager.Set("masterData", s.MasterData).Set("gameStatus", s.GameStatus);
		foreach (var field in typeof(EnemyShotManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			if (typeof(IWeaponManage).IsAssignableFrom(field.FieldType))
			{
				field.SetValue(manager, ShotManager(s, field.FieldType, field.Name));
			}
		}
		return manager;
	}

	static IWeaponManage ShotManager(MissionScene s, System.Type type, string name)
	{
		var go = Child(name, s.Field);
		go.SetActive(false);
		var manager = (IWeaponManage)go.AddComponent(type);
		var wiring = new Dictionary<string, object> { { "masterData", s.MasterData }, { "tm", s.TimeManager }, { "player", s.Player }, { "status", s.GameStatus } };
		foreach (var pair in wiring)
		{
			var field = GameData.FindField(type, pair.Key);
			if (field != null) { field.SetValue(manager, pair.Value); }
		}
		var bulletType = type.BaseType.GetGenericArguments()[0];
		Pool(go.transform, 16, b =>
		{
			b.AddComponent<SphereCollider>().radius = 0.5f;
			b.AddComponent<MeshRenderer>();
			b.AddComponent<LineRenderer>();
			if (bulletType == typeof(EnemyHomingCannon)) { b.AddComponent<SpriteRenderer>(); }
			var bullet = b.AddComponent(bulletType);
			if (bullet is ShotBase) { bullet.Set("bound", Bound(b)); }
			var ps = GameData.FindField(bulletType, "ps");
			if (ps != null) { ps.SetValue(bullet, Particles("Hit", b.transform)); }
			// the shield bearer's thunder sweeps round its muzzle at a radian a second
			if (bullet is ShieldBearerThunder) { ((ShieldBearerThunder)bullet).speed = 1f; }
			var gradient = GameData.FindField(bulletType, "damageColor");
			if (gradient != null) { gradient.SetValue(bullet, new Gradient()); }
		});
		go.SetActive(true);
		return manager;
	}
}
