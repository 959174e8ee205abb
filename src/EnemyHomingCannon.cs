/*
 * Drives a single homing enemy bullet drawn as a sprite. The ShotInfo setter loads a shot record
 * and resets per-shot state. Each Update then advances the bullet with Move, steers it toward the
 * player with TrackTarget once its delay has passed, and starts a timed fade when it expires,
 * leaves the view or hits something. Move and TrackTarget both raycast and pass any contact to
 * Hit, which applies damage once, plays the shared impact particles and may release the bullet at
 * once. ShotInfo must be assigned first, because Update does nothing and Move reads the record's
 * Scale until it is.
 */
using System.Collections;

using ShootingEngine;

using UnityEngine;

public class EnemyHomingCannon : ShotBase
{
    /// <summary>
    /// Seconds the bullet fades after it expires or leaves the view; it is also the margin passed
    /// to MiscUtil.IsOutOfView.
    /// </summary>
    private const float fadeoutTime = 0.25f;

    /// <summary>
    /// Seconds since ShotInfo was assigned, compared with the record's Gravity and LifeLength.
    /// </summary>
    private float time;

    /// <summary>
    /// Remaining fade time; zero means the bullet is still flying, and any other value makes Update
    /// only count down.
    /// </summary>
    private float destroyTime;

    private float totalDestoryTime;

    private float waveFrequency;

    private float waveSize;

    private float refrection;

    private Player player;

    private GameStatus gameStatus;

    private EnemyShotMasterRecord shot;

    /// <summary>
    /// Set by the first Hit so later contacts are ignored; it also makes Update start the 0.5 s
    /// fade.
    /// </summary>
    private bool hit;

    [SerializeField]
    private ParticleSystem ps;

    public EnemyShotMasterRecord ShotInfo
    {
        // Copies speed, acceleration and damage from the record and resets the timers, the hit
        // flag and the sprite colour, so nothing from an earlier use of this object carries over.
        // It also plays the firing sound on every assignment.
        set
        {
            transform.localScale = Vector3.one * value.Scale;

            shot = value;

            Velocity = value.Velocity;

            Acceleration = value.Acceleration;

            Damage = value.Damage;

            time = 0;

            destroyTime = 0;

            if (value.ShotType == EnemyShotType.HomingThunder)
            {
                // Each HomingThunder shot gets its own frequency and amplitude between 0.5 and 1.5
                // times the record's values. For example, a WaveFrequency of 0.4 gives 0.2 to 0.6.
                waveFrequency = value.WaveFrequency * UnityEngine.Random.Range(0.5f, 1.5f);

                waveSize = value.WaveAmplitude * UnityEngine.Random.Range(0.5f, 1.5f);
            }
            else
            {
                waveFrequency = 0;

                waveSize = 0;
            }

            refrection = 0 * UnityEngine.Random.Range(0.5f, 1.5f);

            hit = false;

            var tex = GetComponent<SpriteRenderer>();

            tex.color = Color.white;

            SoundManager.Instance.Play(SE_ID.ENEMY_WAVE_SHOT, null, 1.0f);
        }
    }

    protected override string TargetLayerName { get { return "Player"; } }

    protected override void DestroyBullet()
    {
        GetComponentInParent<EnemyHomingCannonManager>().DestroyBullet(this);
    }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        if (hit)

            return;

        hit = true;

        // Lowers the sprite alpha by 1.5 per second, so full opacity reaches zero after about 0.67
        // s.
        StartCoroutine(Alpha());

        if (target.gameObject.layer == CollisionUtil.PlayerLayer)
        {
            // GameStatus is looked up on the first player hit and then cached.
            if (gameStatus == null)

                gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");

            gameStatus.Damage(shot.Damage);
        }

        var efc = GameObject.Find("EnemyNormalShotEffect").GetComponent<ParticleSystem>();

        // A player contact puts the effect at the contact point. For any other target, the effect
        // moves to where a ray from the camera through the bullet meets the player mask, within
        // 1000 units.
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
                // When that ray finds nothing, no particles are emitted and the DestroyAtHit
                // release below is skipped as well.
                return;
            }
        }

        efc.Emit(20);

        // With DestroyAtHit the bullet goes back to the manager at once instead of waiting for the
        // fade in Update.
        if (shot.DestroyAtHit)
        {
            DestroyBullet();
        }
    }

    private IEnumerator Alpha()
    {
        var tex = GetComponent<SpriteRenderer>();

        while (tex.color.a > 0)
        {
            tex.color = new Color(
                tex.color.r,

                tex.color.g,

                tex.color.b,

                tex.color.a - Time.deltaTime * 1.5f
            );

            yield return null;
        }
    }

    /// <summary>
    /// Pushes the bullet half a unit off a surface along its normal. It then slides the bullet back
    /// along the camera ray onto the plane through the grandparent's position, with the
    /// grandparent's up as normal, so its on-screen spot is kept.
    /// </summary>
    private void Refrect(Vector3 position, Vector3 normal)
    {
        transform.position = position + normal * 0.5f;

        Vector3 campos = Camera.main.transform.position;

        Transform trans = transform.parent.parent;

        Plane plane = new Plane(trans.up, trans.position);

        Ray ray;

        ray = new Ray();

        ray.origin = campos;

        ray.direction = (transform.position - campos).normalized;

        float distance;

        if (plane.Raycast(ray, out distance))
        {
            transform.position = ray.GetPoint(distance);
        }

        Vector3 normal_local = transform.parent.worldToLocalMatrix.MultiplyVector(normal);

        // The normal is converted to parent-local space and weighted 0.5 plus refrection before
        // renormalising. For example, MoveDir (0,0,1) and normal (1,0,0) give (0.5,0,1), about
        // (0.45,0,0.89).
        MoveDir = (MoveDir + normal_local * (0.5f + refrection)).normalized;
    }

    protected override void Update()
    {
        if (shot == null)

            return;

        // While fading, the bullet neither moves nor homes; once the countdown drops below zero it
        // is handed back to the manager.
        if (destroyTime != 0)
        {
            destroyTime -= Time.deltaTime;

            if (destroyTime < 0)
            {
                DestroyBullet();
            }

            return;
        }

        // The player is the Player child of the grandparent, found once and cached for
        // TrackTarget.
        if (player == null)

            player = transform.parent.parent.Find("Player").GetComponent<Player>();

        Ray ray;

        ray = new Ray();

        ray.origin = Camera.main.transform.position;

        for (int i = 0, n = 1; i < n; ++i)
        {
            var intTime = time + Time.deltaTime * i / n;

            Move(Time.deltaTime / n);

            Vector3 wavePos = Vector3.zero;

            if (waveFrequency != 0)
            {
                wavePos = new Vector3(
                    Mathf.Sin(Mathf.PI / waveFrequency * intTime) * waveSize / n,

                    0,

                    Mathf.Sin(Mathf.PI / (waveFrequency * 1.5f) * intTime) * waveSize / n
                );
            }
        }

        time += Time.deltaTime;

        // Homing starts after Gravity seconds. CannonLaser shots stop homing at half their
        // LifeLength, and every other type homes until it ends.
        if (time > shot.Gravity)
        {
            if (shot.ShotType == EnemyShotType.CannonLaser)
            {
                if (time < shot.LifeLength / 2)
                {
                    TrackTarget();
                }
            }
            else
            {
                TrackTarget();
            }
        }

        if (time > shot.LifeLength || MiscUtil.IsOutOfView(transform.position, fadeoutTime) || hit)
        {
            // A hit gives a 0.5 s fade, and expiry or leaving the view gives fadeoutTime.
            destroyTime = totalDestoryTime = hit ? 0.5f : fadeoutTime;

            // Only natural expiry fires the follow-up shot named by a non-zero EmitID. It is fired
            // at this bullet's position and rotation and stamped with the TimeManager's current
            // time.
            if (time > shot.LifeLength)
            {
                if (shot.EmitID != 0)
                {
                    var tm = GetComponentInParent<ShootingEngine.TimeManager>();

                    transform.parent.GetComponent<EnemyHomingThunderManager>().Shot(
                        transform,

                        shot.EmitID,

                        transform.position,

                        transform.rotation,

                        0,

                        tm.Time
                    );
                }
            }

            return;
        }
    }

    private void TrackTarget()
    {
        if (player == null)

            return;

        Vector3 playerCenter = player.GetComponentInChildren<Collider>().bounds.center;

        Vector3 dir = playerCenter - transform.position;

        Debug.DrawLine(transform.position, transform.position + dir, Color.green);

        var euler = Quaternion.LookRotation(MoveDir);

        var playerRotate = Quaternion.LookRotation(dir);

        float angle = Quaternion.Angle(euler, playerRotate);

        if (angle != 0.0f)
        {
            // Quaternion.Angle is never negative, so the clamp only caps the turn. A 30° gap with
            // PullPower 90 at 60 fps allows 1.5°, and Slerp moves 1.5/30 = 0.05 of the way.
            float turn = Mathf.Clamp(
                angle,

                -shot.PullPower * Time.deltaTime,

                shot.PullPower * Time.deltaTime
            );

            var q = Quaternion.Slerp(euler, playerRotate, turn / angle);

            MoveDir = q * Vector3.forward;

            Debug.DrawLine(transform.position, transform.position + MoveDir, Color.cyan);
        }

        // The look-ahead ray spans moveDir itself, so its length is moveDir's magnitude, and only
        // the player mask is tested.
        Vector3 nextPosition = transform.position + moveDir;

        Vector3 nextDir = nextPosition - transform.position;

        float distance = nextDir.magnitude;

        RaycastHit hit2;

        if (Physics.Raycast(transform.position, nextDir.normalized, out hit2, distance, CollisionUtil.PlayerMask))
        {
            Hit(hit2.transform, hit2.point, hit2.normal);
        }
    }

    /// <summary>
    /// Applies acceleration and, when maxVelocity is non-zero, caps the speed at it. The step
    /// follows moveDir plus 0.0001 × Scale of its left vector. A stage hit along the step calls Hit
    /// and leaves the bullet in place; otherwise the bullet moves and turns to face moveDir.
    /// </summary>
    override public void Move(float deltaTime, float maxVelocity = 0)
    {
        Velocity += Acceleration * deltaTime;

        if (maxVelocity != 0)
        {
            Velocity = Mathf.Min(Velocity, maxVelocity);
        }

        RaycastHit raycastHit;

        float distance = Velocity * deltaTime;

        Vector3 dirV = Quaternion.LookRotation(moveDir) * Vector3.left * 0.0001f * shot.Scale;

        Vector3 gotoPos = transform.position + (moveDir + dirV) * distance;

        Vector3 dir = gotoPos - transform.position;

        float disMag = dir.magnitude;

        if (Physics.Raycast(transform.position, dir.normalized, out raycastHit, disMag, stageLayerMask))
        {
            Hit(raycastHit.transform, raycastHit.point, raycastHit.normal);
        }
        else
        {
            transform.position = gotoPos;

            transform.rotation = Quaternion.LookRotation(moveDir);
        }
    }

    public override void Disappear()
    {
        // Starts the normal fade without setting hit, so no damage or effect follows.
        destroyTime = totalDestoryTime = fadeoutTime;
    }
}
