/*
 * Fires the sixth sub weapon from a pooled bullet, with a larger muzzle flash scale than the base
 * default: 3.5 instead of 2.5.
 */
using UnityEngine;

public class SubWeapon6Manager : WeaponManagerbase<SubWeapon6>
{
	[SerializeField]
	BulletManager manager;
	public BulletManager bulletManager { get { return manager; } }



	protected override float MazzleScale { get { return 3.5f; } }
	public Player player { get { return Player; } }

	void Update()
	{

	}

	public override void OnSelected(WeaponMasterRecord weapon, bool selected)
	{
		
	}


	protected override bool ShotBullet(int index, Vector3 position, float angle, float time, WeaponMasterRecord weapon)
	{
		// An empty pool returns null, so nothing is placed and false reports that no shot went
		// out.
		SubWeapon6 subWeapon = FetchBullet();
		if (subWeapon != null)
		{
			subWeapon.transform.position = position;
			subWeapon.Angle = angle;
			subWeapon.WeaponInfo = weapon;
			subWeapon.Move(time, 0.0f);
			GetComponent<CircleDeployer>().Deploy();

			return true;
		}

		return false;
	}
}
