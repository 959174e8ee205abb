using ShootingEngine;
using UnityEngine;

/// <summary>
/// The bosses, stage pieces and commands of the later missions, as their prefabs would be: the mother
/// ship with its core, panels and genocide cannon, drones, spiders, the death queen's cannons, wasp
/// eggs, Erginus with its horns, the training wing diver, the dropping stage parts and Mission4Controller.
/// </summary>
public static partial class Actors
{
	/// <summary>Enemy ids of the helpers below (EnemyMaster rows).</summary>
	public const int MotherShipId = 6000, GenocideCannonId = 6200, PanelId = 6300, DroneId = 6400, SpiderId = 1200, WaspEggId = 1300,
		DeathQueenId = 1400, ErginusId = 3100, PillarId = 5200;

	/// <summary>A mesh model with a damage flash under parent (its renderer has materials, the flash's are set).</summary>
	static DamageFlash Model(Transform parent, string name = "Model", int layer = 0, int materials = 1)
	{
		var model = Mission.Child(name, parent, layer);
		var renderer = model.AddComponent<MeshRenderer>();
		renderer.materials = new Material[materials];
		for (int i = 0; i < materials; i++) { renderer.materials[i] = new Material(); }
		return model.AddComponent<DamageFlash>().Set("flashMaterials", new[] { new Material() }).Set("flashMaterials2", new[] { new Material() });
	}

	/// <summary>An enemy body of kind T on layer Enemy with a box collider, its model and shot point, on a timeline of kind TL.</summary>
	static T Body<T, TL>(MissionScene s, string name, int characterId, int start, TimeObject[] points, out TL tlo) where T : EnemyObject where TL : TimeLineObject
	{
		var go = new GameObject(name);
		go.layer = Mission.LayerOf("Enemy");
		go.SetActive(false);
		int index = s.Child(go);
		go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
		var flash = Model(go.transform);
		var enemy = go.AddComponent<T>();
		enemy.Set("shotPoint", Mission.Child("ShotPoint", go.transform).transform);
		if (GameData.FindField(typeof(T), "damageFlash") != null) { enemy.Set("damageFlash", flash); }
		tlo = s.Timeline<TL>(index, start, points);
		tlo.CharacterID = characterId;
		return enemy;
	}

	/// <summary>The mother ship's body (MotherShipObject; its life is the boss task's) with its two explosion effects and its core (MotherShipCore) firing shotId every interval seconds.</summary>
	public static MotherShipObject MotherShip(MissionScene s, int shotId, float interval, int start, params TimeObject[] points)
	{
		TimeLineObject tlo;
		var ship = Body<MotherShipObject, TimeLineObject>(s, "MotherShip", MotherShipId, start, points, out tlo);
		var effects = new[] { Mission.Child("Explosion", ship.transform), Mission.Child("Explosion (1)", ship.transform) };
		ship.Set("explosionEffects", effects);
		var core = Mission.Child("Core", ship.transform);
		core.AddComponent<MotherShipCore>().Set("shotTimes", new[] { interval, 2 * interval }).Set("shotIds", new[] { shotId, shotId });
		return ship;
	}

	/// <summary>
	/// A hull panel (MotherShipPanelObject) under the mother ship's parent "Panels": its panel model (child 0), damage
	/// effects and decoration (MotherShipPanelDecoration, three levels down, mirroring the panel's pose). The parent
	/// panel of a name drives the flashes and shots of the panels named after it. The broken panel goes to Mission6's PanelParts.
	/// </summary>
	public static MotherShipPanelObject Panel(MissionScene s, string name, bool parent, int start, params TimeObject[] points)
	{
		TimeLineObject tlo;
		var panel = Body<MotherShipPanelObject, TimeLineObject>(s, name, PanelId, start, points, out tlo);
		var decoration = Mission.Child("Decoration", Mission.Child("Frame", panel.transform.GetChild(0)).transform);
		Mission.Child(name, decoration.transform).AddComponent<MotherShipPanelDecoration>();
		return panel.Set("parent", parent).Set("effect", Mission.Child("Smoke", panel.transform))
			.Set("damageEffectFast", Mission.Particles("DamageFast", panel.transform)).Set("damageEffect", Mission.Particles("Damage", panel.transform));
	}

	/// <summary>
	/// The genocide cannon (GenocideCannonObject; its life is the boss task's) with its ring parts (mother ship parts
	/// whose model has the glow material second), lights, death and damage effects.
	/// </summary>
	public static GenocideCannonObject GenocideCannon(MissionScene s, MotherShipPatrObject[] parts, int start, params TimeObject[] points)
	{
		TimeLineObject tlo;
		var cannon = Body<GenocideCannonObject, TimeLineObject>(s, "GenocideCannon", GenocideCannonId, start, points, out tlo);
		foreach (var part in parts) { part.GetComponentInChildren<Renderer>(true).materials = new[] { new Material(), new Material() }; }
		var dead = Mission.Child("DeadEffect", cannon.transform);
		dead.SetActive(false);
		return cannon.Set("parts", parts).Set("lights", new[] { Mission.Child("Light", cannon.transform).AddComponent<Light>() }).Set("deadEffect", dead)
			.Set("damageEffectFast", Mission.Particles("DamageFast", cannon.transform))
			.Set("damageEffects", new[] { Mission.Particles("Explosion", cannon.transform), Mission.Particles("Explosion (1)", cannon.transform), Mission.Particles("Explosion (2)", cannon.transform) });
	}

	/// <summary>A flying enemy of kind T (DroneObject, GiantWaspObject ...) on its timeline.</summary>
	public static T Flyer<T>(MissionScene s, string name, int characterId, int start, params TimeObject[] points) where T : GiantAntObject
	{
		return Enemy<T, TimeLineObject>(s, name, characterId, start, points);
	}

	/// <summary>The death queen (DeathQueenObject) with its abdomen and back cannons (DeathQueenCannon: model with its emission material second and shot point).</summary>
	public static DeathQueenObject DeathQueen(MissionScene s, int shotId, int start, params TimeObject[] points)
	{
		var queen = Enemy<DeathQueenObject, TimeLineObject>(s, "DeathQueen", DeathQueenId, start, points);
		queen.Set("abdomenAttackShotId", shotId).Set("backAttackShotId", shotId).Set("emissionCurve", AnimationCurve.Linear(0, 0, 1, 1));
		queen.AbdomenAttack = queen.BackAttack = true;
		foreach (var abdomen in new[] { true, false })
		{
			var cannon = Mission.Child(abdomen ? "AbdomenCannon" : "BackCannon", queen.transform);
			Mission.Child("ShotPoint", Model(cannon.transform, "model", 0, 2).transform);
			cannon.AddComponent<DeathQueenCannon>().Set("abdomen", abdomen);
		}
		return queen;
	}

	/// <summary>A wasp egg (EnemyWaspEgg) at the (field) position at; its burst is the "beehive" scene's EggExplosionEffect.</summary>
	public static EnemyWaspEgg WaspEgg(MissionScene s, string name, int start, Vector3 at)
	{
		var go = new GameObject(name);
		go.layer = Mission.LayerOf("Enemy");
		go.SetActive(false);
		int index = s.Child(go);
		go.AddComponent<SphereCollider>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<DamageFlash>().Set("flashMaterials", new[] { new Material() }).Set("flashMaterials2", new[] { new Material() });
		var egg = go.AddComponent<EnemyWaspEgg>().Set("characterId", WaspEggId);
		s.Timeline(index, start, Mission.Point(0, at, Vector3.zero), Mission.Point(60 * 60, at, Vector3.zero)).CharacterID = WaspEggId;
		return egg;
	}

	/// <summary>
	/// Erginus (ErginusObject) as child 0 of its own scene's time manager, so that its shot commands
	/// (ErginusShotObject) find it; its horns (HornThunderEffect, off until they fire), hands, feet, head and effects.
	/// </summary>
	public static ErginusObject Erginus(MissionScene s, int start, params TimeObject[] points)
	{
		if (s.TimeManager == null) { s.TimeManager = s.Object("TimeManager").AddComponent<TimeManager>(); }
		var erginus = Enemy<ErginusObject, TimeLineObject>(s, "Erginus", ErginusId, start, points);
		erginus.transform.SetSiblingIndex(0);
		s.Timelines[s.Timelines.Count - 1].ObjectIndex = 0;
		var horns = new HornThunderEffect[2];
		for (int i = 0; i < horns.Length; i++)
		{
			var horn = Mission.Child("Horn" + i, erginus.transform);
			horn.SetActive(false);
			horn.AddComponent<LineRenderer>();
			horns[i] = horn.AddComponent<HornThunderEffect>();
		}
		foreach (var bone in new[] { "leftFoot", "rightFoot", "leftHand", "rightHand", "head" }) { erginus.Set(bone, Mission.Child(bone, erginus.transform).transform); }
		return erginus.Set("horns", horns).Set("boss", true).Set("dustParticle", Mission.Particles("Dust", erginus.transform)).Set("waterParticle", Mission.Particles("Water", erginus.transform))
			.Set("bigDamageEffect", Mission.Particles("BigDamage", erginus.transform));
	}

	/// <summary>Erginus's horn shot: horn hornNo fires shotId at local time.</summary>
	public static ErginusShotObject HornShot(int time, int hornNo, int shotId)
	{
		var shot = MissionScene.Point<ErginusShotObject>(time);
		shot.HornNo = hornNo;
		shot.ShotID = shotId;
		return shot;
	}

	/// <summary>The training wing diver (TrainingWDObject) flying along its points.</summary>
	public static TrainingWDObject TrainingWingDiver(MissionScene s, int start, params TimeObject[] points)
	{
		var go = new GameObject("TrainingWD");
		go.SetActive(false);
		int index = s.Child(go);
		Mission.Child("WDM002", go.transform).AddComponent<Animator>();
		var wd = go.AddComponent<TrainingWDObject>();
		s.Timeline(index, start, points);
		return wd;
	}

	/// <summary>
	/// A dropping stage part (StageDropPart) held by count pillars (StageDropPartPillar on layer Enemy, each with its
	/// model and its fracture), the scene's DropSmokeEffect / DropSmokeSmallEffect and the part's EmitPoint.
	/// </summary>
	public static StageDropPart DropPart(MissionScene s, Vector3 at, int count)
	{
		if (GameObject.Find("DropSmokeEffect") == null)
		{
			s.Object("DropSmokeEffect").AddComponent<ParticleSystem>();
			s.Object("DropSmokeSmallEffect").AddComponent<ParticleSystem>();
		}
		var go = s.Object("StageDropPart");
		go.transform.position = at;
		go.AddComponent<MeshCollider>();
		go.AddComponent<BoxCollider>().enabled = false;
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<PauseTween>();
		Mission.Child("EmitPoint", go.transform);
		var pillars = new StageDropPartPillar[count];
		for (int i = 0; i < count; i++)
		{
			var pillar = Mission.Child("Pillar" + i, go.transform, Mission.LayerOf("Enemy"));
			pillar.transform.localPosition = new Vector3(i * 4 - 2 * (count - 1), 0, 0);
			pillar.AddComponent<SphereCollider>().radius = 1.5f;
			pillar.AddComponent<PauseTween>();
			Model(pillar.transform, "model");
			var fracture = Mission.Child("fracture", pillar.transform);
			Mission.Child("Piece", fracture.transform).AddComponent<Rigidbody>();
			pillars[i] = pillar.AddComponent<StageDropPartPillar>().Set("mainPillar", true).Set("characterId", PillarId);
		}
		return go.AddComponent<StageDropPart>().Set("pillars", pillars).Set("underPillars", new StageDropPartPillar[0]);
	}

	/// <summary>An opening or ending text (TextObject of kind type) telling its lines through a TextUI with its text controller and message.</summary>
	public static VoiceTimeLineObject Text(MissionScene s, TextTypes type, int start, float wait, params string[] textIds)
	{
		var tlo = Voice<TextObject>(s, start, wait, textIds);
		var ui = s.Object("TextUI", s.FullHD);
		ui.AddComponent<CanvasGroup>();
		var controller = ui.AddComponent<TextScroll>().Set("textType", type).gameObject.AddComponent<TextController>().Set("message", Mission.Child("Message", ui.transform).AddComponent<UnityEngine.UI.Text>());
		s.TimeManager.transform.GetChild(tlo.ObjectIndex).GetComponent<TextObject>().Set("textType", type).Set("texUI", ui.AddComponent<TextUI>().Set("textController", controller));
		return tlo;
	}

	/// <summary>A stage object carrying a command kind T (FreeShotPointObject, a text ...) on a timeline of kind TL.</summary>
	public static TL Holder<T, TL>(MissionScene s, string name, int start, params TimeObject[] points) where T : MoveObject where TL : TimeLineObject
	{
		var go = new GameObject(name);
		go.AddComponent<T>();
		return s.Timeline<TL>(s.Child(go), start, points);
	}
}

public static partial class Scenes
{
	/// <summary>The hive scene that mission 5 loads beside its stage (MissionSceneMaster): the wasp eggs' burst.</summary>
	public static void beehive()
	{
		var s = new MissionScene("beehive", 5);
		s.Object("Inactivator").AddComponent<Inactivator>();
		s.Object("EggExplosionEffect").AddComponent<ParticleSystem>();
		s.Finish();
	}
}

public static partial class MissionParts
{
	/// <summary>
	/// MissionNPC's pieces: the broken-tank pools (TankParts: "PartHead (n)/TankHead", "TankFoundation (n)/TankFoundation"),
	/// the rangers' pool (RangerParts) and the two wing divers the event shots aim at (TimeManager/NPC_WD, NPC_WD (1)).
	/// Mission4 holds its Mission4Controller.
	/// </summary>
	static void Npc(MissionScene s)
	{
		if (s.Name == "Mission4") { s.Object("Mission4Controller").AddComponent<Mission4Controller>(); }
		if (s.Name != "MissionNPC") { return; }
		var tanks = s.Object("TankParts");
		var pools = new Transform[2];
		string[][] kinds = { new[] { "PartHead", "TankHead" }, new[] { "TankFoundation", "TankFoundation" } };
		for (int k = 0; k < kinds.Length; k++)
		{
			pools[k] = Mission.Child(kinds[k][0], tanks.transform).transform;
			for (int i = 0; i <= 20; i++)
			{
				var part = Mission.Child(i == 0 ? kinds[k][0] : kinds[k][0] + " (" + i + ")", pools[k]);
				var piece = Mission.Child(kinds[k][1], part.transform);
				piece.AddComponent<MeshRenderer>();
				piece.AddComponent<Rigidbody>();
				part.AddComponent<TankPart>();
			}
		}
		tanks.AddComponent<TankPartsManager>().Set("parts", pools).Set("partsList", new[] { new PartList { partNo = new[] { 0, 1 } } });
		Actors.RangerParts(s.Object("RangerParts"), 2, "Head", "Body");
		foreach (var wd in new[] { "NPC_WD", "NPC_WD (1)" })
		{
			var at = new Vector3(wd == "NPC_WD" ? -8 : 8, 0, -4);
			Actors.WingDiver(s, wd, 0, Mission.Point(0, at, Vector3.zero), Mission.Point(Mission.EndTime + 10 * Mission.Second, at, Vector3.zero));
		}
	}
}
