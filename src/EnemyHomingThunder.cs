/*
 * Drives a homing enemy shot drawn as a LineRenderer trail. Each Update moves and steers the head,
 * then appends its position plus an optional sine wobble to a list of at most 120 points kept in
 * the parent's local space. It then redraws the line and raycasts every trail segment for player
 * contact. Contact goes through Hit, which damages once and plays the shared impact particles.
 * Expiry, leaving the view or a hit starts a fade that dims the line's material. The points are
 * converted back to world space every frame, so the trail moves with the parent.
 */
using System.Collections.Generic;

using ShootingEngine;

using UnityEngine;

public class EnemyHomingThunder : ShotBase
{
    private const float fadeoutTime = 0.25f;

    private float time;

    /// <summary>
    /// Remaining fade time; zero means the shot is still flying.
    /// </summary>
    private float destroyTime;

    private float totalDestoryTime;

    private float waveFrequency;

    private float waveSize;

    private float refrection;

    private Player player;

    private GameStatus gameStatus;

    /// <summary>
    /// Fetched in ShotInfo and used by Update and GetWorldPositions, so ShotInfo must run first.
    /// </summary>
    private LineRenderer lineRenderer;

    private EnemyShotMasterRecord shot;

    private bool hit;

    /// <summary>
    /// Trail points in parent-local space, oldest first; the last entry is always the current head.
    /// </summary>
    private List<Vector3> localPositions = new List<Vector3>();

    [SerializeField]
    private ParticleSystem ps;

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

            // Only HomingThunder records get a wobble, scaled randomly between 0.5 and 1.5 times
            // WaveFrequency and WaveAmplitude.
            if (value.ShotType == EnemyShotType.HomingThunder)
            {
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

            lineRenderer = GetComponent<LineRenderer>();

            lineRenderer.material.color = Color.white;

            lineRenderer.widthMultiplier = value.Scale;

            // The trail restarts as a single point at the spawn position.
            lineRenderer.positionCount = 1;

            localPositions.Clear();

            localPositions.Add(transform.localPosition);

            // Random horizontal texture offset between 0 and 1 for each shot.
            lineRenderer.material.mainTextureOffset = new Vector2(UnityEngine.Random.Range(0.0f, 1.0f), 1.0f);
        }
    }

    protected override string TargetLayerName { get { return "Player"; } }

    protected override void DestroyBullet()
    {
        GetComponentInParent<EnemyHomingThunderManager>().DestroyBullet(this);
    }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        // Only the first contact counts, even when several trail segments report one in the same
        // frame.
        if (hit)

            return;

        hit = true;

        if (target.gameObject.layer == CollisionUtil.PlayerLayer)
        {
            // GameStatus is looked up on the first player hit and cached.
            if (gameStatus == null)

                gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");

            gameStatus.Damage(shot.Damage);
        }

        var efc = GameObject.Find("EnemyNormalShotEffect").GetComponent<ParticleSystem>();

        // A player contact puts the effect at the contact point. Otherwise, a camera ray through
        // the head picks the spot on the player mask within 1000 units.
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
                // release is skipped.
                return;
            }
        }

        efc.Emit(20);

        if (shot.DestroyAtHit)
        {
            DestroyBullet();
        }
    }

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

        MoveDir = (MoveDir + normal_local * (0.5f + refrection)).normalized;
    }

    protected override void Update()
    {
        if (shot == null)

            return;

        // While fading, the trail stops growing but is still redrawn. Its alpha is destroyTime /
        // totalDestoryTime, so 0.125 s left of a 0.25 s fade gives 0.5.
        if (destroyTime != 0)
        {
            destroyTime -= Time.deltaTime;

            if (destroyTime < 0)
            {
                DestroyBullet();
            }
            else
            {
                lineRenderer.material.color = new Color(1, 1, 1, destroyTime / totalDestoryTime);
            }

            lineRenderer.SetPositions(GetWorldPositions());

            return;
        }

        // The player is the Player child of the grandparent, found once and cached.
        if (player == null)

            player = transform.parent.parent.Find("Player").GetComponent<Player>();

        // Contact is tested on the plane through the player, with the player's parent's up as
        // normal. Each trail point is projected onto it along a ray from the camera.
        Plane plane = new Plane(player.transform.parent.up, player.transform.position);

        Ray ray;

        ray = new Ray();

        ray.origin = Camera.main.transform.position;

        for (int i = 0, n = 1; i < n; ++i)
        {
            var intTime = time + Time.deltaTime * i / n;

            Move(Time.deltaTime / n);

            // Below 120 points a new slot is added. At 120 the list shifts down one, dropping the
            // oldest point, and the last slot is reused for the head.
            if (lineRenderer.positionCount < 120)
            {
                localPositions.Add(Vector3.zero);
            }
            else
            {
                for (int j = 0; j < localPositions.Count - 1; ++j)
                {
                    localPositions[j] = localPositions[j + 1];
                }
            }

            Vector3 wavePos = Vector3.zero;

            // The x part repeats every 2f seconds and the z part every 3f seconds; f = 0.5 gives 1
            // s and 1.5 s.
            if (waveFrequency != 0)
            {
                wavePos = new Vector3(
                    Mathf.Sin(Mathf.PI / waveFrequency * intTime) * waveSize / n,

                    0,

                    Mathf.Sin(Mathf.PI / (waveFrequency * 1.5f) * intTime) * waveSize / n
                );
            }

            // The wobble is added only to the stored point, so the trail waves while the transform
            // keeps its straight course.
            localPositions[localPositions.Count - 1] = transform.parent.worldToLocalMatrix.MultiplyPoint(transform.position + wavePos);

            float distance = 0;

            float rayDistance;

            // This call also resizes lineRenderer.positionCount to match the list.
            Vector3[] positions = GetWorldPositions();

            lineRenderer.SetPositions(positions);

            ray.direction = (positions[0] - ray.origin).normalized;

            plane.Raycast(ray, out rayDistance);

            Vector3 prevPos = ray.GetPoint(rayDistance);

            // Each pair of consecutive projected points is raycast against the player mask, so
            // touching any part of the trail counts, not just the head. distance sums the
            // world-space trail length.
            for (int j = 0; j < positions.Length - 1; ++j)
            {
                distance += Vector3.Distance(positions[j], positions[j + 1]);

                ray.direction = (positions[j + 1] - ray.origin).normalized;

                plane.Raycast(ray, out rayDistance);

                Vector3 curPos = ray.GetPoint(rayDistance);

                var dist = curPos - prevPos;

                Debug.DrawLine(curPos, prevPos, Color.red);

                RaycastHit hit;

                if (Physics.Raycast(prevPos, dist.normalized, out hit, dist.magnitude, CollisionUtil.PlayerMask))
                {
                    Hit(hit.collider.transform, hit.point, hit.normal);
                }

                prevPos = curPos;
            }

            // Texture tiling follows trail length over Scale; a length of 20 at Scale 2 gives -1.
            lineRenderer.material.mainTextureScale = new Vector2(-0.1f * distance / shot.Scale, 1);
        }

        time += Time.deltaTime;

        // Homing starts after Gravity seconds. CannonLaser shots stop homing at half their
        // LifeLength, and other types home until they end.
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

            // Only natural expiry fires the follow-up shot for a non-zero EmitID, using this
            // transform and the TimeManager's current time.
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

    /// <summary>
    /// Converts every stored point to world space through the parent's current matrix. It returns
    /// one entry per point and keeps positionCount equal to the list size.
    /// </summary>
    private Vector3[] GetWorldPositions()
    {
        Vector3[] roots = new Vector3[localPositions.Count];

        lineRenderer.positionCount = localPositions.Count;

        for (int j = 0; j < localPositions.Count; ++j)
        {
            roots[j] = transform.parent.localToWorldMatrix.MultiplyPoint(localPositions[j]);
        }

        return roots;
    }

    /// <summary>
    /// Turns MoveDir toward the centre of the player's collider by at most PullPower × deltaTime
    /// degrees. A 30° gap with PullPower 90 at 60 fps turns 1.5°, a Slerp fraction of 0.05.
    /// </summary>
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
            float turn = Mathf.Clamp(
                angle,

                -shot.PullPower * Time.deltaTime,

                shot.PullPower * Time.deltaTime
            );

            var q = Quaternion.Slerp(euler, playerRotate, turn / angle);

            MoveDir = q * Vector3.forward;

            Debug.DrawLine(transform.position, transform.position + MoveDir, Color.cyan);
        }
    }

    /// <summary>
    /// Applies acceleration with an optional cap; zero means no cap. It steps along moveDir plus a
    /// 0.0001 × Scale sideways nudge. A stage hit calls Hit without moving the shot; otherwise the
    /// shot moves and faces moveDir.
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
