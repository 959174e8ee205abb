/*
 * Drives a straight enemy beam drawn with a two-point LineRenderer, from a tail
 * (worldStartPosition) to a head (the transform). Each Update calls Move to place both ends, then
 * raycasts the segment between them for the player and redraws the line; Move itself raycasts
 * against the stage. With a shotPoint set, the beam is rebuilt every frame from that point's
 * projection and facing; otherwise the head moves along moveDir. The beam fades when both ends
 * leave the view, on a hit, or when the shot point becomes inactive.
 */
using ShootingEngine;

using UnityEngine;

public class EnemyLaserBeam : ShotBase
{
    protected const float fadeoutTime = 0.25f;

    /// <summary>
    /// Seconds before the tail starts to follow the head. ShotInfo sets it to LifeLength, so at
    /// constant speed the beam grows to Velocity × LifeLength, for example 10 × 0.5 = 5 units.
    /// </summary>
    protected float startDelay = 0.5f;

    protected float time;

    protected float destroyTime;

    protected float totalDestoryTime;

    private GameStatus gameStatus;

    protected Player player;

    protected LineRenderer lineRenderer;

    private EnemyShotMasterRecord shot;

    /// <summary>
    /// Tail position in the parent's local space; worldStartPosition is its world copy, recomputed
    /// in every Move.
    /// </summary>
    protected Vector3 startPosition;

    protected Vector3 worldStartPosition;

    /// <summary>
    /// Optional muzzle; when it is set, Move rebuilds both ends from it each frame.
    /// </summary>
    protected Transform shotPoint;

    protected bool hit;

    [SerializeField]
    private ParticleSystem ps;

    public Transform ShotPoint { set { shotPoint = value; } }

    public EnemyShotMasterRecord ShotInfo
    {
        set
        {
            transform.localScale = Vector3.one * value.Scale;

            shot = value;

            Velocity = value.Velocity;

            Acceleration = value.Acceleration;

            Damage = value.Damage;

            time = 0;

            destroyTime = 0;

            startDelay = value.LifeLength;

            hit = false;

            lineRenderer = GetComponent<LineRenderer>();

            lineRenderer.material.color = Color.white;

            lineRenderer.widthMultiplier = value.Scale;

            lineRenderer.material.mainTextureOffset = new Vector2(UnityEngine.Random.Range(0.0f, 1.0f), 1.0f);

            startPosition = transform.localPosition;

            lineRenderer.positionCount = 0;
        }
    }

    protected override string TargetLayerName { get { return "Player"; } }

    /// <summary>
    /// Caches GameStatus and the grandparent's Player child. Hit and the shotPoint branch of Move
    /// both rely on them.
    /// </summary>
    virtual protected void Awake()
    {
        gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");

        player = transform.parent.parent.Find("Player").GetComponent<Player>();
    }

    protected override void DestroyBullet()
    {
        GetComponentInParent<EnemyLaserBeamManager>().DestroyBullet(this);
    }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        if (hit)

            return;

        hit = true;

        if (target.gameObject.layer == CollisionUtil.PlayerLayer)
        {
            gameStatus.Damage(shot.Damage);
        }

        var efc = GameObject.Find("EnemyNormalShotEffect").GetComponent<ParticleSystem>();

        if (target.gameObject.layer == CollisionUtil.PlayerLayer)
        {
            efc.transform.position = position;

            efc.transform.rotation = Quaternion.LookRotation(normal);
        }
        else
        {
            var cam = Camera.main.transform.position;

            var dirVec = (transform.position - cam).normalized;

            RaycastHit hit0;

            if (Physics.Raycast(cam, dirVec, out hit0, 1000.0f, CollisionUtil.PlayerMask))
            {
                efc.transform.position = hit0.point;

                efc.transform.rotation = Quaternion.LookRotation(hit0.normal);
            }
            else
            {
                return;
            }
        }

        efc.Emit(20);

        if (shot.DestroyAtHit)
        {
            DestroyBullet();
        }
    }

    protected override void Update()
    {
        if (shot == null)

            return;

        Vector3[] positions = new Vector3[2];

        // While fading, the beam keeps moving and being redrawn, with alpha destroyTime /
        // totalDestoryTime; time no longer advances.
        if (destroyTime != 0)
        {
            destroyTime -= Time.deltaTime;

            if (destroyTime < 0)
            {
                DestroyBullet();
            }
            else
            {
                Move(Time.deltaTime);

                lineRenderer.GetPositions(positions);

                positions[0] = worldStartPosition;

                positions[1] = transform.position;

                lineRenderer.SetPositions(positions);

                lineRenderer.material.color = new Color(1, 1, 1, destroyTime / totalDestoryTime);
            }

            return;
        }

        // A deactivated muzzle starts the fade. time is raised to at least startDelay and stays
        // fixed while fading, so Move keeps placing the ends at that time.
        if (shotPoint != null && !shotPoint.gameObject.activeInHierarchy)
        {
            destroyTime = totalDestoryTime = fadeoutTime;

            if (time < startDelay)
            {
                time = startDelay;
            }

            return;
        }

        Move(Time.deltaTime);

        positions[0] = worldStartPosition;

        positions[1] = transform.position;

        Vector3 dist = positions[1] - positions[0];

        RaycastHit raycastHit;

        // The player test covers the whole segment from tail to head.
        if (Physics.Raycast(positions[0], dist.normalized, out raycastHit, dist.magnitude, CollisionUtil.PlayerMask))
        {
            Hit(raycastHit.collider.transform, raycastHit.point, raycastHit.normal);
        }

        lineRenderer.positionCount = 2;

        lineRenderer.SetPositions(positions);

        time += Time.deltaTime;

        // The beam fades only when both ends are out of view; a hit gives the longer 0.5 s fade.
        if ((MiscUtil.IsOutOfView(worldStartPosition, fadeoutTime) && MiscUtil.IsOutOfView(transform.position, fadeoutTime)) || hit)
        {
            destroyTime = totalDestoryTime = hit ? 0.5f : fadeoutTime;

            return;
        }
    }

    override public void Move(float deltaTime, float maxVelocity = 0)
    {
        Velocity += Acceleration * deltaTime;

        if (maxVelocity != 0)
        {
            Velocity = Mathf.Min(Velocity, maxVelocity);
        }

        RaycastHit raycastHit;

        float distance = Velocity * deltaTime;

        Vector3 gotoPos = Vector3.zero;

        // In this branch the head's distance is time × Velocity rather than a per-frame step, so
        // Acceleration only acts through Velocity.
        if (shotPoint != null)
        {
            Vector3 hitpoint = Vector3.zero;

            // The muzzle is projected along the camera ray onto the plane through the player, with
            // the player's parent's up as normal. When the ray misses, hitpoint stays at the
            // parent's local origin.
            Plane plane = new Plane(player.transform.parent.up, player.transform.position);

            Ray ray = new Ray();

            ray.origin = Camera.main.transform.position;

            ray.direction = (shotPoint.position - ray.origin).normalized;

            float distance0;

            if (plane.Raycast(ray, out distance0))
            {
                Debug.DrawLine(ray.origin, ray.GetPoint(distance0), Color.white, 0.1f);

                hitpoint = transform.parent.worldToLocalMatrix.MultiplyPoint(ray.GetPoint(distance0));
            }

            // The beam heading is the muzzle's back vector in the parent's space, turned into a 2D
            // angle and offset by this shot's Angle.
            Vector3 shotAngle = shotPoint.rotation * Vector3.back;
            Vector3 shotAngleVec = transform.parent.worldToLocalMatrix.MultiplyVector(shotAngle);

            float shot2DAngle = ShootingEngine.MathUtil.Get2DAngle(shotAngleVec.x, shotAngleVec.z) + Angle;

            Vector3 dirVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * shot2DAngle), 0, Mathf.Cos(Mathf.Deg2Rad * shot2DAngle));

            // The head sits time × Velocity from the projected muzzle. After startDelay the tail
            // trails it by startDelay × Velocity.
            gotoPos = hitpoint + dirVec * time * Velocity;

            if (time > startDelay)
            {
                startPosition = hitpoint + dirVec * (time - startDelay) * Velocity;
            }
            else
            {
                startPosition = hitpoint;
            }
        }
        else
        {
            // Without a muzzle, the head steps along moveDir in local space and the tail follows
            // once time exceeds startDelay.
            gotoPos = transform.localPosition + moveDir * distance;

            if (time > startDelay)
            {
                startPosition += moveDir * distance;
            }
        }

        worldStartPosition = transform.parent.localToWorldMatrix.MultiplyPoint(startPosition);

        Vector3 dir = transform.parent.localToWorldMatrix.MultiplyPoint(gotoPos) - worldStartPosition;

        float disMag = dir.magnitude;

        // A stage obstacle between the tail and the new head calls Hit, and the head is not moved.
        if (Physics.Raycast(worldStartPosition, dir.normalized, out raycastHit, disMag, stageLayerMask))
        {
            Hit(raycastHit.transform, raycastHit.point, raycastHit.normal);
        }
        else
        {
            transform.localPosition = gotoPos;
        }
    }

    public override void Disappear()
    {
        // Starts the normal fade without setting hit, so no damage or effect follows.
        destroyTime = totalDestoryTime = fadeoutTime;
    }
}
