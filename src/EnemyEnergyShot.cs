/*
 * Energy bullet whose destruction hands it back to the nearest EnemyEnergyShotManager among its
 * parents.
 */
using UnityEngine;
using ShootingEngine;

public class EnemyEnergyShot : EnemyNormalShot
{
	protected override void DestroyBullet()
	{
		GetComponentInParent<EnemyEnergyShotManager>().DestroyBullet(this);
	}
}
