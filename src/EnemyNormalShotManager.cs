/*
 * Launches ordinary enemy shots for the base routine, which only calls ShotLocalCoordinate because
 * WorldCoordinate is false. For shield bearer shots it attaches the bearer's shot point and shield
 * when both are found. It then positions, scales and configures the bullet, and catches it up by
 * one frame plus its firing lag.
 */
using UnityEngine;

public class EnemyNormalShotManager : EnemyShotManagerBase<EnemyNormalShot>
{

    protected override bool WorldCoordinate
    {
        get
        {
            return false;
        }
    }

    protected override void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
    {
        EnemyNormalShot bullet = FetchBullet();
        if (bullet == null)
        {
            return;
        }
        // Cleared on every launch; for ShieldBearerShot a null shot point makes Move destroy the
        // bullet.
        bullet.shotPoint = null;
        // ShieldBearerまわり
        {
            if (shot.ShotType == EnemyShotType.ShieldBearerShot)
            {
                if (shotPoint.GetComponentInParent<ShieldBearerObject>() != null)
                {
                    var plane = shotPoint.GetComponentInParent<ShieldBearerObject>().Shield.
                        GetComponent<ShieldPlane>();
                    if (plane != null)
                    {
                        bullet.shotPoint = shotPoint;
                        bullet.plane = plane;
                    }
                }
            }
        }

        bullet.Angle = localAngle;
        bullet.transform.localPosition = localPostion;
        // Scale grows with the camera's field of view relative to 40 degrees: record scale 1 at 60
        // degrees gives 1.5.
        bullet.transform.localScale = Vector3.one * shot.Scale * Camera.main.fieldOfView / 40;
        bullet.ShotInfo = shot;
        // The bullet's own world position is passed in, so its stage-test offset is zero.
        bullet.SetTargetDistance(playerCollider, targetDistance, bullet.transform.position);
        // Only QueenShot bullets linecast against the stage.
        bullet.HitStage = (shot.ShotType == EnemyShotType.QueenShot);
        bullet.Move(1f / ShootingEngine.TimeManager.Fps + flyingTime, 0);
    }

    protected override void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
    {
    }
}
