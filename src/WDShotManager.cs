/*
 * Pooled manager for WDShotBullet. Each shot fetches a bullet, places it on the shooter, aims it
 * along the shooter's up, and advances it one frame. An empty pool fires nothing.
 */
using TimeManager = ShootingEngine.TimeManager;

public class WDShotManager : NPCNomalShotManagerBase<WDShotBullet>
{
    protected override void ShotLocalCoordinate(UnityEngine.Transform transform)
    {
        WDShotBullet bullet = FetchBullet();
        if (bullet == null)
        {
            return;
        }
        bullet.transform.position = transform.position;
        bullet.transform.rotation = transform.rotation;
        bullet.MoveDir = transform.up;
        // Advances one frame at the engine rate right away, so the bullet starts ahead of the
        // muzzle.
        bullet.Move(1f / TimeManager.Fps);
    }
}
