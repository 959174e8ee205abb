/*
 * Pools HectorLaserBeam shots and launches them in local coordinates only; each fetched beam is
 * positioned, scaled, linked to its shot point and advanced by one frame plus flyingTime.
 */
using ShootingEngine;
using UnityEngine;

public class HectorLaserBeamManager : EnemyShotManagerBase<HectorLaserBeam>
{
    protected override bool WorldCoordinate
    {
        get { return false; }
    }

    protected override void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
    {
    }

    protected override void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
    {
        HectorLaserBeam laserBeam = FetchBullet();
        // An empty pool skips the shot.
        if (laserBeam == null) return;
        
        laserBeam.Angle = localAngle;
        laserBeam.transform.localPosition = localPostion;
        laserBeam.transform.localScale = Vector3.one * shot.Scale;
        // MoveDir is passed through the parent's local-to-world matrix.
        laserBeam.MoveDir = transform.parent.localToWorldMatrix.MultiplyVector(laserBeam.MoveDir);
        laserBeam.ShotInfo = shot;
        laserBeam.ShotPoint = shotPoint;

        laserBeam.Move(1f / TimeManager.Fps + flyingTime);
    }
}
