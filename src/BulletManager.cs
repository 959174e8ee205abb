/*
 * Takes a free NormalShot from the pool, sets its position, firing point, angle and weapon,
 * advances it by time, and returns false when none is free.
 */
using UnityEngine;

public class BulletManager : WeaponManagerbase<NormalShot>
{
	protected override bool ShotBullet(int index, Vector3 position, float angle, float time, WeaponMasterRecord weapon)
	{
		var shot = FetchBullet();
		if(shot != null)
		{
			shot.transform.position = position;
			shot.shotPos = position;
			shot.Angle = angle;
			shot.WeaponInfo = weapon;
			shot.Move(time);
			return true;
		}

		return false;
	}
}
