/*
 * Fires ShieldBearerThunder bullets in the parent's local space. WorldCoordinate is false and the
 * world-coordinate path does nothing. ShotLocalCoordinate takes a bullet from the pool, places and
 * scales it, and links it to the shield of the ShieldBearerObject above the shot point. It then
 * advances the bullet by one frame plus the flight time, so it starts where it should already be.
 */
using UnityEngine;

public class ShieldBearerThunderManager : EnemyShotManagerBase<ShieldBearerThunder> {
    protected override bool WorldCoordinate {
        get {
            return false;
        }
    }

    protected override void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime) {
    }

    protected override void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime) {
        var bullet = FetchBullet();
        // A null from FetchBullet drops the shot.
        if (bullet == null) return;
        bullet.Angle = localAngle;
        bullet.transform.localPosition = localPostion;
        bullet.transform.localScale = Vector3.one * shot.Scale;
        bullet.MoveDir = transform.parent.localToWorldMatrix.MultiplyVector(bullet.MoveDir);
        // Requires a ShieldBearerObject above the shot point whose shield carries a ShieldPlane.
        bullet.shield = shotPoint.GetComponentInParent<ShieldBearerObject>().Shield.GetComponent<ShieldPlane>();
        bullet.radius = shotPoint.GetComponentInParent<ShieldBearerObject>().Shield.GetComponent<ShieldPlane>().radius;
        bullet.ShotInfo = shot;
        // Only beam-type shots keep the shot point, which Move needs for its curved path. Other
        // shots move straight along MoveDir.
        if (shot.ShotType == EnemyShotType.LaserBeam || shot.ShotType == EnemyShotType.GenocideLaser || shot.ShotType == EnemyShotType.ShieldBearerThunder) {
            bullet.ShotPoint = shotPoint;
        }
        bullet.Move(1.0f / ShootingEngine.TimeManager.Fps + flyingTime);
    }
}
