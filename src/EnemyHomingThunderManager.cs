/*
 * Spawns EnemyHomingThunder trails in the parent's local space and leaves ShotWorldCoordinate
 * empty. Each shot is fetched, placed, given a world-space direction and its record, then advanced
 * by one frame plus flyingTime.
 */
using UnityEngine;

public class EnemyHomingThunderManager : EnemyShotManagerBase<EnemyHomingThunder>
{
    protected override bool WorldCoordinate { get { return false; } }

    protected override void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime) { }

    protected override void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
    {
        var bullet = FetchBullet();

        // When FetchBullet returns null, no shot is fired.
        if (bullet == null)

            return;

        bullet.Angle = localAngle;

        bullet.transform.localPosition = localPostion;

        bullet.transform.localScale = Vector3.one * shot.Scale;

        bullet.MoveDir = transform.parent.localToWorldMatrix.MultiplyVector(bullet.MoveDir);

        // ShotInfo must run before Move, because it sets the record that Move reads and fetches
        // the LineRenderer.
        bullet.ShotInfo = shot;

        bullet.Move(1f / ShootingEngine.TimeManager.Fps + flyingTime);
    }
}
