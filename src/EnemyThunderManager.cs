/*
 * Places pooled thunder bolts from either a world position and rotation or a local position and
 * angle. It then applies the shot record and pre-advances the bolt by one frame plus flyingTime.
 */
using UnityEngine;
using ShootingEngine;

public class EnemyThunderManager : EnemyShotManagerBase<EnemyThunder>
{
	protected override bool WorldCoordinate
	{
		get
		{
			return true;
		}
	}

	protected override void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
	{
		EnemyThunder enemyThunder = this.FetchBullet();
		if (enemyThunder == null)
		{
			return;
		}
		// Position is set before ShotInfo because the setter records it as the bolt's start point.
		enemyThunder.transform.position = postion;
		enemyThunder.transform.localScale = Vector3.one * shot.Scale;
		enemyThunder.MoveDir = rotation * Vector3.forward;
		enemyThunder.ShotInfo = shot;
		enemyThunder.Move(1f / TimeManager.Fps + flyingTime, 0f);
	}

	protected override void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
	{
		EnemyThunder enemyThunder = this.FetchBullet();
		if (enemyThunder == null)
		{
			return;
		}
		enemyThunder.Angle = localAngle;
		enemyThunder.transform.localPosition = localPostion;
		enemyThunder.transform.localScale = Vector3.one * shot.Scale;
		// MoveDir, as set by Angle, is converted to world space through the manager's parent.
		enemyThunder.MoveDir = base.transform.parent.localToWorldMatrix.MultiplyVector(enemyThunder.MoveDir);
		enemyThunder.ShotInfo = shot;
		enemyThunder.Move(1f / TimeManager.Fps + flyingTime, 0f);
	}
}
