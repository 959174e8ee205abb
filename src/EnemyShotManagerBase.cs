/*
 * Base for enemy shot managers that turns a shot record into timed volleys. Shot converts the
 * origin into this manager's local space and starts a coroutine. For each of the record's Count
 * volleys, the coroutine waits out pauses, works out origin and aim, and fires CountAtOnce bullets
 * through the subclass's world or local launch method. In local mode the origin is projected from
 * the camera onto a plane through the player, and the aim becomes an angle in that plane. Between
 * volleys frame time builds up from Time.deltaTime, and the lag past each volley's schedule is
 * passed on as flying time.
 */
using ShootingEngine;
using System.Collections;
using UnityEngine;

/// <summary>
/// 敵の弾専用のマネージャ。EnemyShotManager から使用される。
/// </summary>
public abstract class EnemyShotManagerBase<T> : BulleteManagerBase<T> where T : IDisappearableShot
{
    /// <summary>
    /// Read by a shot when its lifetime ends: true destroys it after emitting, false makes it fade.
    /// </summary>
    public bool DestroyOnEmit { get { return destroyOnEmit; } }

    [SerializeField]
    private MasterData masterData;
    [SerializeField]
    private ShootingEngine.TimeManager tm;
    [SerializeField]
    private Player player;
    [SerializeField]
    private GameStatus status;
    [SerializeField]
    private bool destroyOnEmit;

    /// <summary>
    /// Seeded in Awake from the real time since startup, cut to whole seconds.
    /// </summary>
    private ShootingEngine.Xorshift random = new ShootingEngine.Xorshift();

    /// <summary>
    /// ライフゲージ、ボルトゲージの情報
    /// </summary>
    protected GameStatus Status { get { return status; } }

    /// <summary>
    /// Taken from the player's SphereCollider in Awake when a player is assigned.
    /// </summary>
    protected SphereCollider playerCollider;
    protected SphereCollider npcCollider;

    /// <summary>
    /// ワールド座標系かどうか。（SolDivideFieldのフィールドで発射されるときは、フィールドの影響で
    /// ローカル座標系かもしれない）。
    /// </summary>
    protected abstract bool WorldCoordinate { get; }

    protected abstract void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime);

    protected abstract void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime);

    protected override void Awake()
    {
        base.Awake();
        random.SetSeed((ulong)Time.realtimeSinceStartup);
        if (player != null)
        {
            playerCollider = player.GetComponent<SphereCollider>();
        }
    }

    void Upadate()
    {

    }

    /// <summary>
    /// 弾の発射を開始する
    /// </summary>
    public override void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation,
        int localTime, int time)
    {
        Vector3 localPosition = this.transform.worldToLocalMatrix.MultiplyPoint(shotPosition);
        // Unity runs the coroutine up to its first yield before Shot returns, so the first volley
        // fires at once.
        StartCoroutine(_Shot(transform, presetId, localPosition, rotation, localTime, time));
    }

    /// <summary>
    /// 弾の発射処理
    /// </summary>
    /// <param name="presetId">プリセットID</param>
    /// <param name="localPosition">発射位置</param>
    /// <param name="time">最初に発射した基準から経過した時間（秒）</param>
    /// <returns></returns>
    private IEnumerator _Shot(Transform transform, int presetId, Vector3 localPosition, Quaternion rotation,
        int localTime, int time)
    {
        EnemyShotMasterRecord info;
        // An unknown preset id logs a warning and fires nothing.
        if (!masterData.EnemyShotMaster.TryGetValue(presetId, out info))
        {
            Debug.LogWarningFormat("{0} : ID {1} is not found", GetType().Name, presetId);
            yield break;
        }

        // Captured once; only QueenShot and HectorThunderShot refresh it each time they aim at the
        // player.
        Vector3 playerLocalPositon = player.transform.localPosition;
        Vector3 cameraLocalPosition = this.transform.worldToLocalMatrix.
            MultiplyPoint(Camera.main.transform.position);
        Vector3 worldPosition = this.transform.localToWorldMatrix.MultiplyPoint(localPosition);
        // NaN means no aim yet. The first bullet's angle is reused by later bullets and volleys,
        // except for the interpolating types, which reset it every volley.
        float fieldLocalAngle = float.NaN;
        float targetDistance = 0;
        // Seconds since the coroutine began, advanced only while waiting between volleys.
        float frameTime = 0;

        Vector3 prevPosition = Vector3.zero;
        Quaternion prevRotation = Quaternion.identity;
        Vector3 currentPosition = Vector3.zero;
        Quaternion currentRotation = Quaternion.identity;
        float prevFrameTime = 0;
        // Without a source transform the saved poses stay at the origin and identity.
        if (transform != null)
        {
            prevPosition = transform.position;
            prevRotation = transform.rotation;
            currentPosition = prevPosition;
            currentRotation = prevRotation;
        }
        ParticleSystem ps = UiUtil.FindComponent<ParticleSystem>("MissionCommon:HectorMazzle");
        for (int i = 0; i < info.Count; i++)
        {
            while (Pauser.IsPausing)
            {
                yield return null;
            }
            // 発射元となるFieldの情報を取得
            Matrix4x4 fieldMatrix = this.transform.localToWorldMatrix;
            Vector3 cameraPos = Camera.main.transform.position;
            Vector3 up = this.transform.up;
            Plane plane = new Plane(up, player.transform.position);

            Vector3 position = worldPosition;
            // Volley i is scheduled at i times Interval frames: Interval 6 at 60 Fps puts volley 3
            // at 0.3 s. flyingTime is how far the frame clock has run past that.
            var shotTime = (float)(i * info.Interval) / (float)ShootingEngine.TimeManager.Fps;
            var flyingTime = (float)frameTime - shotTime;
            {
                if (info.ShotType == EnemyShotType.QueenShot || info.ShotType == EnemyShotType.HugeSpiderShot
                    || info.ShotType == EnemyShotType.Thunder || info.ShotType == EnemyShotType.CannonShot
                    || info.ShotType == EnemyShotType.ShieldBearerShot)
                {
                    // Places the volley between the pose saved before the last wait and the
                    // source's live pose, by where shotTime falls. Frame times 0.28 and 0.32 with
                    // shotTime 0.3 give 0.5, and an empty span uses the live pose.
                    float ratio = (frameTime - prevFrameTime == 0) ? 1 :
                        (shotTime - prevFrameTime) / (frameTime - prevFrameTime);
                    fieldLocalAngle = float.NaN;

                    position = Vector3.Lerp(prevPosition, transform.position, ratio);
                    rotation = Quaternion.Lerp(prevRotation, transform.rotation, ratio);
                }
                else if (info.ShotType == EnemyShotType.HectorThunderShot ||
                    info.ShotType == EnemyShotType.VehicleLaserShot
                    || info.ShotType == EnemyShotType.ShieldBearerThunder)
                {
                    float ratio = (frameTime - prevFrameTime == 0) ? 1 :
                        (shotTime - prevFrameTime) / (frameTime - prevFrameTime);
                    fieldLocalAngle = float.NaN;

                    // These types blend toward the pose recorded at the end of the previous
                    // volley's frame instead of the live transform.
                    position = Vector3.Lerp(prevPosition, currentPosition, ratio);
                    rotation = Quaternion.Lerp(prevRotation, currentRotation, ratio);
                }
            }
            if (WorldCoordinate)
            {
                for (int j = 0; j < info.CountAtOnce; j++)
                {
                    Quaternion q = Quaternion.identity;
                    switch (info.Aim)
                    {
                        case EnemyShotAim.Player:
                            // Player and Camera aim straight at the target and use its distance;
                            // None and Zero use a fixed distance of 10.
                            Vector3 v =  player.transform.position - position;
                            q = Quaternion.LookRotation(v);
                            targetDistance = v.magnitude;
                            break;
                        case EnemyShotAim.Camera:
                            Vector3 cv = Camera.main.transform.position - position;
                            q = Quaternion.LookRotation(cv);
                            targetDistance = cv.magnitude;
                            break;
                        case EnemyShotAim.None:
                            q = rotation;
                            targetDistance = 10;
                            break;
                        case EnemyShotAim.Zero:
                            q = Quaternion.identity;
                            targetDistance = 10;
                            break;
                    }
                    // Spread is drawn in thousandths: Fluctuations 4 draws from Range(-2000,
                    // 2000), giving about -2 to 2.
                    float angle = random.Range((int)(info.Fluctuations * -500), (int)(info.Fluctuations * 500)) / 1000.0f;
                    if (info.WaveAmplitude != 0 && info.WaveFrequency != 0)
                    {
                        float t = (float)i * (float)info.Interval / (float)ShootingEngine.TimeManager.Fps;
                        // The sine starts at its peak, so volley 0 is offset by the full
                        // WaveAmplitude; it is skipped unless both amplitude and frequency are
                        // nonzero.
                        angle += Mathf.Sin(t * info.WaveFrequency * 2 * Mathf.PI + Mathf.PI / 2) * info.WaveAmplitude;
                    }
                    if (info.CountAtOnce > 1)
                    {
                        // Spreads the bullets evenly and centered over Angle: Angle 30 with 3
                        // bullets adds -15, 0 and 15.
                        angle += info.Angle * j / (info.CountAtOnce - 1) - info.Angle / 2;
                    }

                    ShotWorldCoordinate(transform, position, q * Quaternion.Euler(angle, 0, 0), targetDistance, info, flyingTime);
                }
            }
            else
            {
                float distance;
                Vector3 direction;
                // If the camera ray through the origin misses the plane, this volley fires
                // nothing.
                direction = (position - cameraPos).normalized;
                var ray = new Ray(cameraPos, direction);
                if (plane.Raycast(ray, out distance))
                {
                    Vector3 intersection = cameraPos + direction * distance;
                    for (int j = 0; j < info.CountAtOnce; j++)
                    {
                        Vector3 localIntersection = this.transform.worldToLocalMatrix.MultiplyPoint(intersection);
                        tm.FieldMatrix.GetFieldMatrix(time);
                        if (float.IsNaN(fieldLocalAngle))
                        {
                            switch (info.Aim)
                            {
                                case EnemyShotAim.Player:
                                    if(info.ShotType == EnemyShotType.QueenShot || info.ShotType == EnemyShotType.HectorThunderShot)
                                        playerLocalPositon = player.transform.localPosition;
                                    // The angle comes from the x and z of the vector from the
                                    // player to the projected origin, in this manager's local
                                    // space.
                                    Vector3 delta = (localIntersection - playerLocalPositon).normalized;
                                    fieldLocalAngle = ShootingEngine.MathUtil.Get2DAngle(delta.x, delta.z);
                                    targetDistance = Vector3.Distance(localIntersection, playerLocalPositon);
                                    break;
                                case EnemyShotAim.Camera:
                                    Vector3 cameraDelta = (localIntersection - cameraLocalPosition).normalized;
                                    fieldLocalAngle = ShootingEngine.MathUtil.Get2DAngle(cameraDelta.x, cameraDelta.z);
                                    targetDistance = Vector3.Distance(localIntersection, cameraLocalPosition);
                                    break;
                                case EnemyShotAim.None:
                                    // The back direction of the source rotation is brought into
                                    // this manager's space.
                                    Vector3 direction1 = rotation * Vector3.back;
                                    Vector3 fieldDirection = this.transform.worldToLocalMatrix.MultiplyVector(direction1);
                                    fieldLocalAngle = ShootingEngine.MathUtil.Get2DAngle(fieldDirection.x, fieldDirection.z);
                                    targetDistance = 10;
                                    break;
                                case EnemyShotAim.Zero:
                                    fieldLocalAngle = 0;
                                    targetDistance = 10;
                                    break;
                            }
                        }

                        float angle = random.Range((int)(info.Fluctuations * -500), (int)(info.Fluctuations * 500)) / 1000.0f;
                        if (info.WaveAmplitude != 0 && info.WaveFrequency != 0)
                        {
                            float t = (float)i * (float)info.Interval / (float)ShootingEngine.TimeManager.Fps;
                            angle += Mathf.Sin(t * info.WaveFrequency * 2 * Mathf.PI + Mathf.PI / 2) * info.WaveAmplitude;
                        }
                        if (info.CountAtOnce > 1)
                        {
                            angle += info.Angle * j / (info.CountAtOnce - 1) - info.Angle / 2;
                        }
                        if (info.ShotType == EnemyShotType.HectorThunderShot)
                        {
                            // A HectorThunderShot bullet fires only while its source is active in
                            // the hierarchy.
                            if (transform.gameObject.activeInHierarchy)
                            {
                                ShotLocalCoordinate(transform, localIntersection, fieldLocalAngle + angle, targetDistance, info, flyingTime);
                            }
                        }
                        else
                        {
                            ShotLocalCoordinate(transform, localIntersection, fieldLocalAngle + angle, targetDistance, info, flyingTime);
                        }
                    }
                }
            }

            if ( info.ShotType == EnemyShotType.HectorThunderShot || info.ShotType == EnemyShotType.VehicleLaserShot
                || info.ShotType == EnemyShotType.ShieldBearerThunder )
            {
                // Records the source pose at the end of this frame; the next volley blends toward
                // it.
                yield return new WaitForEndOfFrame();
                currentPosition = transform.position;
                currentRotation = transform.rotation;
            }
            if (info.ShotType == EnemyShotType.HectorThunderShot)
            {
                // The muzzle effect is emitted after a further end-of-frame wait, only if the
                // source is still active.
                yield return new WaitForEndOfFrame();
                if (transform.gameObject.activeInHierarchy)
                {
                    ps.transform.position = transform.position;
                    ps.transform.rotation = Quaternion.LookRotation(transform.forward);
                    ps.Emit(1);
                }
            }
            // 射撃音
            if (info.ShotType == EnemyShotType.HectorThunderShot || info.ShotType == EnemyShotType.ShieldBearerShot)
            {
                SoundManager.Instance.Play(70003, null, 1f);
            }

            // Waits until the frame clock reaches the next volley. The pose and time before the
            // first wait become the blend start, and pauses stall without advancing frameTime. If
            // frameTime is already past, the next volley fires in the same frame and nothing is
            // saved.
            float loopUntil = ((float)((i + 1) * info.Interval) / (float)ShootingEngine.TimeManager.Fps);
            bool timeChanged = false;
            while (frameTime < loopUntil)
            {
                if (!timeChanged)
                {
                    if (transform != null)
                    {
                        prevPosition = transform.position;
                        prevRotation = transform.rotation;
                        prevFrameTime = frameTime;
                    }
                    timeChanged = true;
                }
                yield return null;
                frameTime += Time.deltaTime;
                while (Pauser.IsPausing) { yield return null; }
            }
            // 発射元の MoveObject が非アクティブなら終了
            if (transform != null && transform.GetComponent<MoveObject>() != null
                && !transform.gameObject.activeSelf)
            {
                yield break;
            }
        }
        // Plays only after the last volley, so an early exit skips it.
        if (info.ShotType == EnemyShotType.HectorGreenShot)
        {
            SoundManager.Instance.Play(70006, null, 1f);
        }
    }

    public void Begin()
    {
    }

    public void UpdateShot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time)
    {
    }

    public void End()
    {
    }

    protected override bool Shot(Vector3 position, float time, WeaponMasterRecord weapon)
    {
        return true;
    }
}
