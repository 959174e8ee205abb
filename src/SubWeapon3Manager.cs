/*
 * Fires SubWeapon3 beams from the pool without any targeting; selecting the weapon has no effect
 * on the UI.
 */
using UnityEngine;

/// <summary>
/// サブ武器3（光波）生成
/// </summary>
public class SubWeapon3Manager : WeaponManagerbase<SubWeapon3>
{
	protected override float MazzleScale
	{
		get
		{
			return 3.5f;
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	public override void OnSelected(WeaponMasterRecord weapon, bool selected)
	{
	}

	/// <returns>成功したらtrue</returns>
	protected override bool ShotBullet(int index, Vector3 position, float angle, float time, WeaponMasterRecord weapon)
	{
		var bullet = FetchBullet();
		if (bullet != null)
		{
			bullet.transform.position = position;
			bullet.shotPos = position;
			bullet.Angle = angle;
			bullet.WeaponInfo = weapon;
			// Move(0) runs the collision sweep at the spawn point with zero travel and sets the
			// rotation.
			bullet.Move(0);
			return true;
		}

		return false;
	}
}
