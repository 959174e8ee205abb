using RootMotion.FinalIK;
using ShootingEngine;
using UnityEngine;

/// <summary>
/// Timeline actors as their prefabs would be, placed under a scene's time manager with their
/// timeline: enemies of any GiantAntObject kind (targets, bosses), a holder of commands, voices.
/// </summary>
public static partial class Actors
{
	/// <summary>An enemy of kind T (model with renderer, damage flash and animator, shot point) on its timeline.</summary>
	public static T Enemy<T, TL>(MissionScene s, string name, int characterId, int start, params TimeObject[] points) where T : GiantAntObject where TL : TimeLineObject
	{
		var go = new GameObject(name);
		go.layer = Mission.LayerOf("Enemy");
		go.SetActive(false);
		int index = s.Child(go);
		go.AddComponent<SphereCollider>().radius = 1.5f;
		var model = Mission.Child("Model", go.transform);
		model.AddComponent<SkinnedMeshRenderer>();
		model.AddComponent<Animator>();
		var flash = model.AddComponent<DamageFlash>().Set("flashMaterials", new[] { new Material() }).Set("flashMaterials2", new[] { new Material() });
		var shotPoint = Mission.Child("ShotPoint", go.transform).transform;
		shotPoint.localPosition = new Vector3(0, 1, 1);
		var enemy = go.AddComponent<T>();
		enemy.Set("damageFlash", flash).Set("shotPoint", shotPoint);
		s.Timeline<TL>(index, start, points).CharacterID = characterId;
		return enemy;
	}

	/// <summary>
	/// Hector (HectorObject) on its HectorTimeLineObject. A side (Left, Right) has its arm (clav_L/clav_R beside the body on layer Part, hit through
	/// HectorArmManager, with its damage flash), aim rig, aim points, a weapon manager with one model a HectorWeaponType, and its debris pool.
	/// </summary>
	public static HectorObject Hector(MissionScene s, HectorWeaponType left, HectorWeaponType right, int start, params TimeObject[] points)
	{
		var hector = Enemy<HectorObject, HectorTimeLineObject>(s, "Hector", 5100, start, points);
		var tlo = (HectorTimeLineObject)s.Timelines[s.Timelines.Count - 1];
		tlo.LeftWeaponType = left;
		tlo.RightWeaponType = right;
		var managers = new HectorWeaponManager[2];
		foreach (var side in new[] { "Left", "Right" })
		{
			string lower = side.ToLowerInvariant();
			var arm = Mission.Child("clav_" + side[0], hector.transform, Mission.LayerOf("Part"));
			arm.transform.localPosition = new Vector3(side == "Left" ? -2.5f : 2.5f, 0, 0);   // beside the body
			arm.AddComponent<SphereCollider>();
			arm.AddComponent<HectorArmManager>();
			arm.AddComponent<MeshRenderer>();
			var flash = arm.AddComponent<DamageFlash>().Set("flashMaterials", new[] { new Material() }).Set("flashMaterials2", new[] { new Material() });
			var models = new WeaponData[3];
			for (int i = 0; i < models.Length; i++)
			{
				models[i] = Mission.Child(((HectorWeaponType)i).ToString(), arm.transform).AddComponent<WeaponData>();
				models[i].ShotPoint = Mission.Child("ShotPoint", models[i].transform).transform;
			}
			managers[side == "Left" ? 0 : 1] = arm.AddComponent<HectorWeaponManager>().Set("data", models);
			var aimPoint = Mission.Child(side + "AimPoint", hector.transform).AddComponent<SparkLaunchersShot>().Set("target", hector.transform);
			hector.Set(lower + "Aim", Mission.Child(side + "Aim", hector.transform).AddComponent<AimIK>()).Set(side + "Arm", arm)
				.Set("partManager_" + side + "Arm", Mission.Parts(s.Object("Hector" + side + "ArmParts"))).Set(lower + "ArmDamageFlash", flash)
				.Set(lower + "ArmPoint", Mission.Child(side + "ArmPoint", hector.transform)).Set(lower + "AimPoint", aimPoint);
		}
		var head = Mission.Child("HeadAim", hector.transform).AddComponent<AimIK>();
		return hector.Set("weaponManager", managers).Set("headIK", head).Set("aimPoint", head.gameObject.AddComponent<SparkLaunchersShot>().Set("target", hector.transform))
			.Set("armDamageEffect", Mission.Particles("ArmDamage", hector.transform)).Set("armDamageEffectFast", Mission.Particles("ArmDamageFast", hector.transform))
			.Set("ps", new[] { Mission.Particles("GatlingFlash", hector.transform), Mission.Particles("PlasmaFlash", hector.transform), Mission.Particles("SparkFlash", hector.transform) });
	}

	/// <summary>A training target standing at (field) position at from start for length frames.</summary>
	public static TargetObject Target(MissionScene s, string name, int start, Vector3 at, int length)
	{
		var target = Enemy<TargetObject, TimeLineObject>(s, name, 1100, start, Mission.Point(0, at, Vector3.zero), Mission.Point(length, at, Vector3.zero));
		return target.Set("anim", target.GetComponentInChildren<Animator>(true));
	}

	/// <summary>A stage object whose timeline holds commands (from start, local times).</summary>
	public static TimeLineObject Commands(MissionScene s, int start, params TimeObject[] commands)
	{
		var go = new GameObject("Commands");
		go.AddComponent<StageObject>();
		return s.Timeline(s.Child(go), start, commands);
	}

	/// <summary>A voice (VoiceObject) speaking the text ids at start; each line stays wait seconds.</summary>
	public static VoiceTimeLineObject Voice(MissionScene s, int start, float wait, params string[] textIds)
	{
		return Voice<VoiceObject>(s, start, wait, textIds);
	}

	/// <summary>A voice of kind T (VoiceObject, Mission1Demo_Voice_NPC, TextObject ...) on its VoiceTimeLineObject.</summary>
	public static VoiceTimeLineObject Voice<T>(MissionScene s, int start, float wait, params string[] textIds) where T : ShootingEngine.MoveObject
	{
		var go = new GameObject("Voice");
		go.AddComponent<T>();
		var tlo = ScriptableObject.CreateInstance<VoiceTimeLineObject>();
		tlo.Awake();
		foreach (var id in textIds) { tlo.VoiceInfo.Add(new VoiceInfo(id, wait)); }
		tlo.ObjectIndex = s.Child(go);
		tlo.StartTime = start;
		s.Timelines.Add(tlo);
		return tlo;
	}

	/// <summary>A tank (TankObject) on its timeline: body with collider, model with animator, its part to hide, the explosion.</summary>
	public static TankObject Tank(MissionScene s, string name, TankPartsManager parts, int start, params TimeObject[] points)
	{
		var go = new GameObject(name);
		go.layer = Mission.LayerOf("Enemy");
		go.SetActive(false);
		int index = s.Child(go);
		go.AddComponent<BoxCollider>();
		Mission.Child("Model", go.transform).AddComponent<Animator>();
		var body = Mission.Child("TankHead", go.transform);
		body.AddComponent<MeshRenderer>().material = new Material { name = name };
		var tank = go.AddComponent<TankObject>();
		tank.Set("particle", Mission.Particles("Explosion", go.transform)).Set("tankPart", body).Set("partsManager", parts);
		s.Timeline(index, start, points);
		return tank;
	}

	/// <summary>A citizen (CitizenObject) on its CitizenTimeLineObject: its animator and the rescue help image.</summary>
	public static CitizenObject Citizen(MissionScene s, string name, int start, params TimeObject[] points)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		int index = s.Child(go);
		go.AddComponent<Animator>();
		var citizen = go.AddComponent<CitizenObject>().Set("helpImage", s.Object("RescueQuestHelpImage"));
		s.Timeline<CitizenTimeLineObject>(index, start, points);
		return citizen;
	}

	/// <summary>TankParts: one pool of broken pieces a kind (a part with a piece that has a renderer and a rigidbody).</summary>
	public static TankPartsManager TankParts(GameObject go, params string[] kinds)
	{
		var pools = new Transform[kinds.Length];
		var partNo = new int[kinds.Length];
		for (int k = 0; k < kinds.Length; k++)
		{
			pools[k] = Mission.Child(kinds[k], go.transform).transform;
			partNo[k] = k;
			var part = Mission.Child(kinds[k] + "Part", pools[k]);
			var piece = Mission.Child("Piece", part.transform);
			piece.AddComponent<MeshRenderer>();
			piece.AddComponent<Rigidbody>();
			part.AddComponent<TankPart>();
		}
		return go.AddComponent<TankPartsManager>().Set("parts", pools).Set("partsList", new[] { new PartList { partNo = partNo } });
	}

	/// <summary>A part of the mother ship (MotherShipPatrObject): a boss part when bossId is not 0 (BossMaster ID and life index).</summary>
	public static MotherShipPatrObject MotherShipPart(MissionScene s, string name, int characterId, int bossId, int bossIndex, int start, params TimeObject[] points)
	{
		var go = new GameObject(name);
		go.layer = Mission.LayerOf("Enemy");
		go.SetActive(false);
		int index = s.Child(go);
		var model = Mission.Child("Model", go.transform, go.layer);
		model.AddComponent<MeshRenderer>();
		model.AddComponent<BoxCollider>();
		var flash = model.AddComponent<DamageFlash>().Set("flashMaterials", new[] { new Material() }).Set("flashMaterials2", new[] { new Material() });
		var part = go.AddComponent<MotherShipPatrObject>();
		part.Set("damageFlash", flash).Set("damageEffectFast", Mission.Particles("DamageFast", go.transform)).Set("damageEffect", Mission.Particles("Damage", go.transform))
			.Set("shotPoints", new Transform[0]).Set("boss", bossId != 0).Set("bossId", bossId).Set("bossIndex", bossIndex);
		s.Timeline(index, start, points).CharacterID = characterId;
		return part;
	}

	/// <summary>An NPC wing diver (WDObject): the model with its animator, body materials and overheat effect, its shots and beam.</summary>
	public static WDObject WingDiver(MissionScene s, string name, int start, params TimeObject[] points)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		int index = s.Child(go);
		var model = Mission.Child("WDM002", go.transform);
		model.AddComponent<Animator>();
		var body = model.AddComponent<SkinnedMeshRenderer>();
		body.materials = new[] { new Material(), new Material(), new Material() };
		var unit = model.transform;
		foreach (var bone in new[] { "Hip", "Spine", "Chest", "FlightUnit" }) { unit = Mission.Child(bone, unit).transform; }
		Mission.Particles("Overheat", unit);
		var beam = Mission.Child("Beam", go.transform);
		beam.AddComponent<LineRenderer>();
		var wd = go.AddComponent<WDObject>();
		wd.Set("wdShot", go.AddComponent<WDShot>()).Set("wis", beam.AddComponent<WDIrradiationLazerShot>()).Set("skinMesh", body)
			.Set("colorPalette", go.AddComponent<ColorPalette>().Set("_Colors", new[] { Color.red, Color.blue }));
		s.Timeline(index, start, points);
		return wd;
	}

	/// <summary>A ranger (RangerObject) standing at (field) position at from start: model with animator, body (child 1) with its materials.</summary>
	public static RangerObject Ranger(MissionScene s, string name, int start, Vector3 at)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		int index = s.Child(go);
		Mission.Child("Model", go.transform).AddComponent<Animator>();
		var body = Mission.Child("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
		body.materials = new[] { new Material(), new Material(), new Material() };
		var ranger = go.AddComponent<RangerObject>().Set("skinMesh", body).Set("blowAwayValue", 50)
			.Set("colorPalette", go.AddComponent<ColorPalette>().Set("_Colors", new[] { Color.green }));
		s.Timeline<RangerTimeLineObject>(index, start, Mission.Point(0, at, Vector3.zero), Mission.Point(60 * 60, at, Vector3.zero));
		return ranger;
	}

	/// <summary>RangerParts: a pool of count pieces a kind (a part with a piece that has a renderer and a rigidbody); a ranger throws one of each.</summary>
	public static RangerPartsManager RangerParts(GameObject go, int count, params string[] kinds)
	{
		var pools = new Transform[kinds.Length];
		var partNo = new int[kinds.Length];
		for (int k = 0; k < kinds.Length; k++)
		{
			pools[k] = Mission.Child(kinds[k], go.transform).transform;
			partNo[k] = k;
			Mission.Pool(pools[k], count, part =>
			{
				var piece = Mission.Child("Piece", part.transform);
				piece.AddComponent<MeshRenderer>();
				piece.AddComponent<Rigidbody>();
				part.AddComponent<RangerPart>();
			});
		}
		return go.AddComponent<RangerPartsManager>().Set("parts", pools)
			.Set("partsList", new[] { new PartList { partNo = partNo } });
	}
}
