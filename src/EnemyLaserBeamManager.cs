/*
 * Launches enemy laser beams for the base shot routine. Because WorldCoordinate is false, that
 * routine only ever calls ShotLocalCoordinate. The beam gets the field-local position and angle,
 * the record's uniform scale and the record itself. It is then advanced by one frame plus the lag
 * between its scheduled and actual firing time.
 */
using UnityEngine;

public class EnemyLaserBeamManager : EnemyShotManagerBase<EnemyLaserBeam>
{

    protected override bool WorldCoordinate
    {
        get
        {
            return false;
        }
    }

    protected override void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
    {
    }

    protected override void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
    {
        EnemyLaserBeam bullet = FetchBullet();
        if (bullet == null)
        {
            return;
        }
        bullet.Angle = localAngle;
        bullet.transform.localPosition = localPostion;
        bullet.transform.localScale = Vector3.one * shot.Scale;
        // The beam's direction is turned into world space by the parent's matrix before the record
        // is applied; nothing else is rotated.
        bullet.MoveDir = transform.parent.localToWorldMatrix.MultiplyVector(bullet.MoveDir);
        bullet.ShotInfo = shot;
        if (shot.ShotType == EnemyShotType.LaserBeam || shot.ShotType == EnemyShotType.GenocideLaser)
        {
            // Only LaserBeam and GenocideLaser are given the shot point; other types are not
            // assigned one here.
            bullet.ShotPoint = shotPoint;
        }
        bullet.Move(1f / ShootingEngine.TimeManager.Fps + flyingTime, 0);
    }
}
