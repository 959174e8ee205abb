using ShootingEngine;
using UnityEngine;

/// <summary>
/// Bullet used by Ixion shots and pooled by WDShotManager. Each Update returns it to the pool when
/// no camera renders it, then moves it along MoveDir and raycasts 1 unit along transform.up against
/// the Enemy and Stage layers. A hit emits five particles facing the surface normal and returns the
/// bullet to the pool.
/// </summary>
public class WDShotBullet : ShotBase
{
    [SerializeField]
    private ParticleSystem	ps;
    private const int speed = 60;

    protected override string TargetLayerName
    {
        get { return "Enemy"; }
    }
    protected override void Update()
    {
        //カリング
        if (!GetComponent<Renderer>().isVisible)
        {
            DestroyBullet();
        }

        Move(Time.deltaTime);
    }
    public override void Move(float deltaTime, float maxVelocity = 0f)
    {
        // The step is scaled by 60, so a 1/60 second frame moves exactly one MoveDir.
        transform.position += MoveDir * (deltaTime * 60);
        Ray();
    }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        HitEffcet(position, normal);
    }
    private void Ray()
    {
        RaycastHit raycastHit;
        int mask = LayerMask.GetMask("Enemy", "Stage");
        bool ishit = Physics.Raycast(transform.position, transform.up,out raycastHit,1,mask);
        if (ishit)
        {
            Hit(raycastHit.transform, raycastHit.point,raycastHit.normal);
        }
    }
    private void HitEffcet(Vector3 pos, Vector3 normal)
    {
        ps.transform.position = pos;
        // Particles point away from the surface along its normal.
        ps.transform.rotation = Quaternion.LookRotation(normal);
        ps.Emit(5);   
        
        DestroyBullet();
    }

    protected override void DestroyBullet()
    {
        // Hands the bullet back to the WDShotManager found on its parents.
        GetComponentInParent<WDShotManager>().DestroyBullet(this);
    }
    /// <summary>
    /// Empty, so Disappear has no effect on this bullet.
    /// </summary>
    public override void Disappear()
    {
    }

}
