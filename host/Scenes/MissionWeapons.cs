using UnityEngine;

/// <summary>
/// The player's weapon managers, by weapon TypeID (index 7 is the drone of weapon 7002, see
/// Player.GetWeaponManager). They hang on the field, so their shots move in field space.
/// </summary>
public static class Weapons
{
	static readonly Color[] FlashColors = { Color.white, Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, Color.gray };

	public static IWeaponManage[] Managers(MissionScene s, Player player, Mazzle mazzle)
	{
		var managers = new IWeaponManage[8];
		managers[0] = Laser(s.Field, "BulletManager", player, mazzle, 48);
		return managers;
	}

	static T Manager<T>(Transform field, string name, Player player, Mazzle mazzle) where T : IWeaponManage
	{
		var go = Mission.Child(name, field);
		go.SetActive(false);
		var manager = go.AddComponent<T>();
		manager.Set("player", player).Set("mazzle", mazzle).Set("mazzleFlashColors", FlashColors);
		return manager;
	}

	/// <summary>The normal laser: a pool of NormalShot.</summary>
	public static BulletManager Laser(Transform field, string name, Player player, Mazzle mazzle, int count)
	{
		var manager = Manager<BulletManager>(field, name, player, mazzle);
		Mission.Pool(manager.transform, count, b =>
		{
			var shot = b.AddComponent<NormalShot>();
			shot.Set("bound", Mission.Bound(b)).Set("ps", Mission.Particles("Hit", b.transform));
		});
		manager.gameObject.SetActive(true);
		return manager;
	}
}
