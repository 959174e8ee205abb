using UnityEngine;

/// <summary>
/// The player's weapon managers, by weapon TypeID: 0 the laser, 1-6 the sub-weapons, 7 the drones
/// of weapon 7002 (Player.GetWeaponManager). They hang on the field, so their shots move in field
/// space; the drones hang on the player, whom they circle. The lock-on (TargetUI) is
/// MissionCommon:Canvas/FullHD/Targets.
/// </summary>
public static class Weapons
{
	static readonly Color[] Colors = { Color.white, Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, Color.gray };
	public const int PoolSize = 48;

	public static IWeaponManage[] Managers(MissionScene s, Player player, Mazzle mazzle)
	{
		var field = s.Field;
		var managers = new IWeaponManage[8];
		managers[0] = Laser(field, "BulletManager", player, mazzle);

		managers[1] = Manager<SubWeapon1Manager>(field, "SubWeapon1Manager", player, mazzle, b =>
		{
			b.AddComponent<LineRenderer>();
			var impact = Mission.Child("Impact", b.transform);
			impact.AddComponent<ParticleSystem>();
			b.AddComponent<SubWeapon1>().Set("impactEffect", impact.AddComponent<ImpactEffects>());
		}).Set("colors", Colors);

		var targets = TargetUI(s, player);
		managers[2] = Manager<SubWeapon2Manager>(field, "SubWeapon2Manager", player, mazzle, b =>
		{
			b.AddComponent<MeshRenderer>();
			b.AddComponent<TrailRenderer>();
			b.AddComponent<SubWeapon2>().Set("bound", Mission.Bound(b)).Set("ps", Mission.Particles("Explosion", b.transform))
				.Set("hitParticle", Mission.Particles("Hit", b.transform));
		}).Set("targetUI", targets);

		managers[3] = Manager<SubWeapon3Manager>(field, "SubWeapon3Manager", player, mazzle, b =>
		{
			b.AddComponent<LineRenderer>();
			b.AddComponent<SubWeapon3>().Set("bound", Mission.Bound(b)).Set("ps", Mission.Particles("Hit", b.transform));
		});
		managers[4] = Manager<SubWeapon4Manager>(field, "SubWeapon4Manager", player, mazzle, b =>
		{
			b.AddComponent<LineRenderer>();
			b.AddComponent<SubWeapon4>().Set("bound", Mission.Bound(b)).Set("ps", Mission.Particles("Hit", b.transform));
		}).Set("status", s.GameStatus);
		managers[5] = Manager<SubWeapon5Manager>(field, "SubWeapon5Manager", player, mazzle, b =>
		{
			b.AddComponent<ParticleSystem>();
			b.AddComponent<SubWeapon5>().Set("bound", Mission.Bound(b)).Set("ps", Mission.Particles("Explosion", b.transform));
		});
		managers[6] = Drones(field, "SubWeapon6Manager", player, mazzle, null);
		managers[7] = Drones(field, "SubWeapon6Manager (7002)", player, mazzle, Laser(field, "DroneBulletManager", player, mazzle));
		foreach (var m in managers) { m.gameObject.SetActive(true); }
		return managers;
	}

	/// <summary>A manager under parent with a pool of bullets made by make; left inactive until all are wired.</summary>
	static T Manager<T>(Transform parent, string name, Player player, Mazzle mazzle, System.Action<GameObject> make = null) where T : IWeaponManage
	{
		var go = Mission.Child(name, parent);
		go.SetActive(false);
		var manager = go.AddComponent<T>();
		manager.Set("player", player).Set("mazzle", mazzle).Set("mazzleFlashColors", Colors);
		if (make != null) { Mission.Pool(go.transform, PoolSize, make); }
		return manager;
	}

	/// <summary>The normal laser: a pool of NormalShot.</summary>
	static BulletManager Laser(Transform field, string name, Player player, Mazzle mazzle)
	{
		var manager = Manager<BulletManager>(field, name, player, mazzle, b =>
			b.AddComponent<NormalShot>().Set("bound", Mission.Bound(b)).Set("ps", Mission.Particles("Hit", b.transform)));
		manager.gameObject.SetActive(true);
		return manager;
	}

	/// <summary>Drones circling the player (CircleDeployer spreads them); with a bullet manager they fire (7002).</summary>
	static SubWeapon6Manager Drones(Transform field, string name, Player player, Mazzle mazzle, BulletManager bullets)
	{
		var manager = Manager<SubWeapon6Manager>(player.transform, name, player, mazzle, b =>
		{
			b.AddComponent<MeshRenderer>();
			b.AddComponent<SubWeapon6>().Set("bound", Mission.Bound(b)).Set("trans", Mission.Bound(b))
				.Set("ps", Mission.Particles("Hit", b.transform));
		}).Set("manager", bullets);
		manager.gameObject.AddComponent<CircleDeployer>().Set("_radius", 3f);
		return manager;
	}

	/// <summary>MissionCommon:Canvas/FullHD/Targets: the lock-on frame (child 0) and a lock icon a slot.</summary>
	static TargetUI TargetUI(MissionScene s, Player player)
	{
		var targets = s.FullHD.Find("Targets").gameObject;
		var frame = Mission.Child("Rect", targets.transform).AddComponent<RectTransform>();
		for (int i = 0; i < 8; i++)
		{
			var icon = Mission.Child("Lock" + i, targets.transform);
			icon.AddComponent<RectTransform>();
			icon.SetActive(false);
		}
		return targets.AddComponent<TargetUI>().Set("player", player).Set("rectTarget", frame);
	}
}
