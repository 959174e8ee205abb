/*
 * Drives one enemy projectile whose hits are judged on a ground plane through the player, as seen
 * from the camera. Each step projects the bullet's current and next positions onto that plane,
 * raycasts between the two projections, and otherwise tests overlap with the player's sphere.
 * ShotInfo must be set before SetTargetDistance, which reads Velocity and gravity, resets the
 * timers and stores the player collider. Move relies on that collider. Update either fades a
 * disappearing bullet or moves it, turns it to face its step and feeds an eight-point trail. When
 * its lifetime runs out the bullet can hand off to a follow-up shot.
 */
using UnityEngine;

public class EnemyNormalShot : ShotBase
{
    /// <summary>
    /// Set by SetTargetDistance for a nonzero target distance; only then does Fall add an arc.
    /// </summary>
    private bool fall;
    private SphereCollider playerCollider;
    /// <summary>
    /// Difference between the shot position given to SetTargetDistance and the bullet; HitTestStage
    /// shifts both ends of its linecast by it.
    /// </summary>
    private Vector3 originPositionOffset;
    /// <summary>
    /// Where the last stage test ended; the next linecast starts here.
    /// </summary>
    private Vector3 prevPosition;
    private Vector3 prevLocalPosition;
    /// <summary>
    /// Prefab scale captured in Awake; SetTargetDistance multiplies the caller-set scale by it
    /// component-wise.
    /// </summary>
    private Vector3 originalScale;
    private Color originalColor;
    /// <summary>
    /// Tint property id found in Awake; 0 when neither property exists, which turns the fade into a
    /// one-frame disappearance.
    /// </summary>
    private int colorNameId;
    private SphereCollider collider;
    /// <summary>
    /// Upward launch speed chosen so the arc lands at the computed flight time; 0 for straight
    /// shots.
    /// </summary>
    private float InitialVerticalVelocity { get; set; }

    /// <summary>
    /// CSVのデータ
    /// </summary>
    private EnemyShotMasterRecord shot;

    /// <summary>ステージとの当たり判定があるか</summary>
    private bool hitStage;
    public bool HitStage { get { return hitStage; } set { hitStage = value; } }

    /// <summary>地面衝突時の下側補正</summary>
    const float minHitY = -30.0f;

    protected override string TargetLayerName { get { return "Player"; } }
    public Transform shotPoint;
    public ShieldPlane plane;
    /// <summary>
    /// Overwrites Velocity, Acceleration and Damage from the record on every launch.
    /// </summary>
    public EnemyShotMasterRecord ShotInfo
    {
        set
        {
            this.shot = value;
            Velocity = shot.Velocity;
            Acceleration = shot.Acceleration;
            Damage = shot.Damage;
        }
    }

    // 消えるまでの時間
    private float time = 0;

    /// <summary>
    /// 消える前の最後の残像時間
    /// </summary>
    private float destroyTime = 0;

    //プレイヤー
    Player player;

    //位置履歴
    Vector3[] posHistory = new Vector3[8];
    /// <summary>
    /// Next slot of the eight-entry ring of world positions; wraps with modulo 8.
    /// </summary>
    int posHistoryIndex = 0;

    /// <summary>
    /// Lets Hit react only once per launch; SetTargetDistance clears it.
    /// </summary>
    bool hit = false;

    LineRenderer line;

    // Use this for initialization
    public void Awake()
    {
        originalScale = transform.localScale;
        collider = GetComponent<SphereCollider>();
        // Clear marks that no tint was found; SetTargetDistance then skips restoring the color.
        originalColor = Color.clear;
        Renderer renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            if (renderer.material.HasProperty("_Color"))
            {
                originalColor = renderer.material.color;
                colorNameId = Shader.PropertyToID("_Color");
            }
            else if (renderer.material.HasProperty("_TintColor"))
            {
                originalColor = renderer.material.GetColor("_TintColor");
                colorNameId = Shader.PropertyToID("_TintColor");
            }
        }

        // Depends on a fixed hierarchy: Player is a child of the grandparent, the shot manager is
        // four levels up and the normal shot manager is the direct parent.
        player = transform.parent.parent.Find("Player").GetComponent<Player>();
        enemyShotManager = transform.parent.parent.parent.parent.GetComponent<EnemyShotManager>();
        manager = transform.parent.GetComponent<EnemyNormalShotManager>();
        line = GetComponent<LineRenderer>();
    }

    GameStatus gameStatus;


    /// <summary>
    /// 弾（またはエネミー弾）を消去する。 The pool is the normal or the energy shot manager.
    /// </summary>
    protected override void DestroyBullet()
    {
        GetComponentInParent<BulleteManagerBase<EnemyNormalShot>>().DestroyBullet(this);
    }

    bool worldCoordinates;

    EnemyShotManager enemyShotManager;
    EnemyNormalShotManager manager;

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        // One Move can reach Hit from both the projected raycast and HitTestStage; this flag keeps
        // damage and effects to one.
        if (hit) { return; }
        hit = true;
        // Damage is sent only for targets on EnemyLayer; GameStatus is looked up once and cached.
        if (target.gameObject.layer == EnemyLayer)
        {
            if (gameStatus == null)
            {
                gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
            }
            gameStatus.Damage(Damage);
        }
        // ヒットエフェクト
        ParticleSystem ps = GameObject.Find("EnemyNormalShotEffect").GetComponent<ParticleSystem>();
        if (target.gameObject.layer == EnemyLayer)
        {
            ps.transform.position = position;
            ps.transform.rotation = Quaternion.LookRotation(normal);
        }
        else
        {   // ここで探してるのは壁、石柱
            var position1 = Camera.main.transform.position;
            var direction = (transform.position - position1).normalized;
            if (Physics.Raycast(position1, direction, out var hitInfo, 1000, hitLayerMask))
            {
                ps.transform.position = hitInfo.point;
                ps.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
            }
            else { return; }
        }
        ps.Emit(20);
        if (shot.DestroyAtHit) { DestroyBullet(); }
    }

    protected override void Update()
    {
        // Alpha scales linearly with the time left over a 0.5 s window; 0.25 s left gives half the
        // original alpha. At zero the bullet is destroyed.
        if (destroyTime > 0)
        {
            destroyTime -= Time.deltaTime;
            if (destroyTime <= 0)
            {
                DestroyBullet();
            }
            else
            {
                if (colorNameId != 0)
                {
                    Renderer renderer = GetComponent<Renderer>();
                    Color color = new Color(originalColor.r, originalColor.g, originalColor.b,
                        originalColor.a * destroyTime / 0.5f);
                    renderer.material.SetColor(colorNameId, color);
                }
            }
            return;
        }
        // The step is measured in the same space it is applied in, and the bullet is turned to
        // face it.
        if (worldCoordinates)
        {
            Vector3 previousPosition = transform.position;
            UpdateSub();
            Vector3 delta = transform.position - previousPosition;
            transform.rotation = Quaternion.LookRotation(delta);
        }
        else
        {
            Vector3 previousPosition = transform.localPosition;
            UpdateSub();
            Vector3 delta = transform.localPosition - previousPosition;
            transform.localRotation = Quaternion.LookRotation(delta);
        }
        // The newest position goes into the current slot, then the points are laid out newest
        // first. With i = 0 the oldest slot goes to line index 7; with i = 7 the slot just written
        // goes to index 0.
        if (line != null)
        {
            posHistory[posHistoryIndex] = transform.position;
            line.positionCount = posHistory.Length;
            for (int i = 0; i < posHistory.Length; i++)
            {
                line.SetPosition(posHistory.Length - i - 1,
                    posHistory[(posHistoryIndex + i + 1) % posHistory.Length]);
            }
            posHistoryIndex = (posHistoryIndex + 1) % posHistory.Length;
        }
    }

	void UpdateSub()
	{
	    // Moving first means time has already advanced through Fall before the lifetime check.
	    Move(Time.deltaTime, 0);
		// Once time exceeds a positive LifeLength, an in-view bullet with an EmitID fires the
		// follow-up shot from its position, facing MoveDir. Otherwise it is destroyed. Without a
		// lifetime, DestoryIfInvisible decides.
		if (shot.LifeLength > 0)
		{
		    if (shot.LifeLength < time)
		    {
	            if (shot.EmitID != 0 && !MiscUtil.IsOutOfView(transform.position, 0.4f))
		        {
                    var tm = GetComponentInParent<ShootingEngine.TimeManager>();
		            if (worldCoordinates)
		            {
		                transform.rotation = Quaternion.LookRotation(MoveDir);
		            }
		            else
		            {
		                transform.localRotation = Quaternion.LookRotation(MoveDir);
		            }
                    enemyShotManager.Shot(transform, shot.EmitID, transform.position, transform.rotation, 0, tm.Time);
                    // Disappear makes destroyTime positive, so later Updates only fade and cannot
                    // emit again.
                    if (manager.DestroyOnEmit) { DestroyBullet(); } else { Disappear(); }
                }
		        else
		        {
		            DestroyBullet();
		        }
		    }
		}
		else
		{
            DestoryIfInvisible();
		}
	}

    /// <summary>
    /// Velocity grows by Acceleration per second. The plane runs through the player with the
    /// player's parent up as its normal.
    /// </summary>
    public override void Move(float deltaTime, float maxVelocity = 0)
    {
        Velocity += Acceleration * deltaTime;

        var pos = Camera.main.transform.position;
        var groundPlane = new Plane(player.transform.parent.up, player.transform.position);
        var ray = new Ray();
        ray.origin = pos;
        ray.direction = (transform.position - pos).normalized;
        // 地面より下にある場合の場合
        if (!groundPlane.Raycast(ray, out var enter))
        {
            transform.position = Fall(transform.position, deltaTime);
            HitTestStage();
            return;
        }
        // Below minHitY in local space the bullet moves and falls with only the stage test, and no
        // target or player test.
        if (transform.localPosition.y < minHitY)
        {
            if (worldCoordinates)
            {
                transform.position += MoveDir * Velocity * deltaTime;
            }
            else
            {
                transform.localPosition += MoveDir * Velocity * deltaTime;
            }
            transform.position = Fall(transform.position, deltaTime);
            HitTestStage();
            return;
        }
        // This is the bullet's current position projected onto the plane, not its own position.
        Vector3 previousPosition = ray.GetPoint(enter);
        Debug.DrawLine(ray.origin, previousPosition, Color.white, 0.1f);
        Vector3 nextPosition;
        if (worldCoordinates)
        {
            nextPosition = transform.position + MoveDir * Velocity * deltaTime;
        }
        else
        {
            // A local step is turned into a world point through the grandparent's local-to-world
            // matrix.
            nextPosition = transform.parent.parent.localToWorldMatrix.
                MultiplyPoint(transform.localPosition + MoveDir * Velocity * deltaTime);
        }
        // Every path through Move calls Fall exactly once, so time advances once per step.
        nextPosition = Fall(nextPosition, deltaTime);
        ray.direction = (nextPosition - pos).normalized;
        // If the next point no longer projects onto the plane, the bullet moves there with no
        // target test.
        if (!groundPlane.Raycast(ray, out var nextEnter))
        {
            transform.position = nextPosition;
            HitTestStage();
            return;
        }
        Vector3 point2 = ray.GetPoint(nextEnter);
        Debug.DrawLine(ray.origin, point2, Color.blue, 0.1f);
        var hitInfo = new RaycastHit();

        // The ray runs from the current projection toward the next one at twice their gap;
        // projections 0.5 apart give a 1.0-unit ray.
        var maxDistance = Vector3.Distance(point2, previousPosition) * 2;
        var direction = (point2 - previousPosition).normalized;
        // ダメージ処理ほか
        if (this.shot.ShotType == EnemyShotType.ShieldBearerShot)
        {
            if (shotPoint == null||plane == null)
            {
                DestroyBullet();
                return;
            }
            var ray2 = new Ray(pos, (point2 - pos).normalized);
            var hit = plane.IsInsideCircle(ray2, plane.radius);
            if (!hit && shot.DestroyAtHit)
            {
                DestroyBullet();
                return;
            }
            
        }
        Debug.DrawRay(previousPosition, direction * maxDistance, Color.red, 0.1f);
        if (Physics.Raycast(previousPosition, direction, out hitInfo, maxDistance, hitLayerMask))
        {
            Hit(hitInfo.transform, hitInfo.point, hitInfo.normal);
            transform.position = hitInfo.point;
        }
        else {
            transform.position = nextPosition;
            var radius = playerCollider.radius;
            if (collider != null) { radius += collider.radius * transform.localScale.x; }
            var center = playerCollider.transform.localToWorldMatrix.MultiplyPoint(playerCollider.center);
            var distance = Vector3.Distance(center, transform.position);
            if (distance < radius)
            {
                var normal = (center - transform.position).normalized;
                Hit(playerCollider.transform, center + normal * playerCollider.radius, normal);
            }
        }
        HitTestStage();
    }

    //着弾
    private Vector3 Fall(Vector3 pos, float deltaTime)
    {
        // Only the change in arc height between the old and new elapsed time is added, so the
        // height stays right for any step size; gravity is passed negated.
        var beforeTime = time;
        time += deltaTime;
        if (fall)
        {
            var beforePos = ShootingEngine.MathUtil.GetFallingPosition(-shot.Gravity,
                InitialVerticalVelocity, beforeTime);
            var afterPos = ShootingEngine.MathUtil.GetFallingPosition(-shot.Gravity,
                InitialVerticalVelocity, time);
            pos.y += afterPos - beforePos;
        }
        return pos;
    }

    void HitTestStage()
    {
        // Runs only with hitStage set. The segment since the last test is linecast against
        // hitLayerMask, and on a hit the bullet snaps to the point before prevPosition is updated.
        if (hitStage)
        {
            RaycastHit rayHit;
            if (Physics.Linecast(prevPosition + originPositionOffset,
                transform.position + originPositionOffset, out rayHit, hitLayerMask))
            {
                Hit(rayHit.transform, rayHit.point, rayHit.normal);
                transform.position = rayHit.point;
            }
            prevPosition = transform.position;
        }
    }


    public void SetTargetDistance(SphereCollider playerCollider, float distance, Vector3 shotPosition)
    {
        hit = false;
        // A zero distance gives a straight, non-falling shot.
        if (distance == 0)
        {
            InitialVerticalVelocity = 0;
            fall = false;
        }
        else
        {
            // Flight time is distance over launch speed: 20 units at speed 10 gives 2 s for the
            // arc to land.
            var flyingTime = distance / Velocity;
            InitialVerticalVelocity = ShootingEngine.MathUtil.GetInitialVelocityToLand(-shot.Gravity, flyingTime);
            fall = true;
        }
        this.playerCollider = playerCollider;
        time = 0;
        destroyTime = 0;
        originPositionOffset = shotPosition - transform.position;
        prevPosition = transform.position;
        // With a uniform caller scale s and a prefab scale of (1, 2, 1) this gives (s, 2s, s).
        Vector3 scl = new Vector3(transform.localScale.x * originalScale.x,
            transform.localScale.y * originalScale.y,
            transform.localScale.z * originalScale.z);
        transform.localScale = scl;
        if (originalColor != Color.clear)
        {
            Renderer renderer = GetComponent<Renderer>();
            if (colorNameId != 0)
            {
                renderer.material.SetColor(colorNameId, originalColor);
            }
            else
            {
                renderer.material.color = originalColor;
            }
        }
        if (worldCoordinates)
        {
            MoveDir = transform.parent.localToWorldMatrix.MultiplyVector(MoveDir);
        }
        // Every trail slot starts at the launch point so the line begins collapsed.
        if (line != null)
        {
            for (int i = 0; i < posHistory.Length; i++)
            {
                posHistory[i] = transform.position;
            }
            posHistoryIndex = 0;
        }
        // The fresh bullet moves and turns once here; the manager then calls Move again.
        Update();
    }

    /// <summary>
    /// Starts the fade; without a tint id it lasts one frame at the engine's Fps.
    /// </summary>
    public override void Disappear()
    {
        if (colorNameId != 0)
        {
            destroyTime = 0.5f;

        }
        else
        {
            // たまに残像がなくなっていた。
            destroyTime = 1f / ShootingEngine.TimeManager.Fps;
        }
    }

    public void DestroyBullets()
    {
        DestroyBullet();
    }

    /// <summary>
    /// Any particle collision destroys the bullet at once.
    /// </summary>
    void OnParticleCollision(GameObject obj)
    {
        DestroyBullet();
    }
}
