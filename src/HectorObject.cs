/*
 * Moves and fights as a timeline-driven enemy with a body and two breakable arms. Pose comes from
 * the timeline points. Interp points ease toward their end pose, and stay points hold position
 * while turning the body. Other times sample a short time window, and gaps between position points
 * follow a cached ground path walked at even speed. UpdateObject and EmitObjects set each arm's
 * weapon type and switch its AimIK targets. EmitObjects also plays charge effects and fires arm
 * and head shots, some after a coroutine delay. Health is split into a body pool and two arm
 * pools, and PartDamage routes hits to the arm pools by bone name.
 */
using System.Collections;
using UnityEngine;
using ShootingEngine;
using RootMotion.FinalIK;

/// <summary>
/// The body pool is half of enemyInfo.HP and each arm pool a quarter. The arm pools are set in
/// Awake and SetEnemyID, and OnEnable shows both arms again.
/// </summary>
public class HectorObject : GiantAntObject
{
    /// <summary>
    /// When an arm breaks, this effect emits 5 particles at the hit point, facing along the hit
    /// normal.
    /// </summary>
    [SerializeField]
    private ParticleSystem armDamageEffectFast;

    /// <summary>
    /// When an arm breaks, this effect emits 30 particles at that arm's AimIK position, with a
    /// random yaw.
    /// </summary>
    [SerializeField]
    private ParticleSystem armDamageEffect;

    /// <summary>
    /// Remaining left arm health; the arm counts as broken at zero or below. With HP 100 it starts
    /// at 25.
    /// </summary>
    private float LeftArm_armor = 1;

    /// <summary>
    /// Same as the left pool, for the right arm.
    /// </summary>
    private float RightArm_armor = 1;

    /// <summary>
    /// Flashed on every hit to the left arm while it is still intact, including the hit that breaks
    /// it.
    /// </summary>
    [SerializeField]
    private DamageFlash leftArmDamageFlash;

    [SerializeField]
    private DamageFlash rightArmDamageFlash;

    /// <summary>
    /// Index 0 is the left arm and index 1 the right arm, matching how UpdateObject assigns the
    /// weapon types. EmitObjects also indexes this array by (int)hectorShotObject.Type, so the
    /// single-arm shot types must map to 0 and 1.
    /// </summary>
    [SerializeField]
    private HectorWeaponManager[] weaponManager;

    [SerializeField]
    private ParticleSystem bigDamageEffect;

    /// <summary>
    /// Its solver target is switched between the gatling aim point, aimPoint, the player and
    /// leftAimPoint. Its GameObject is disabled when the left arm breaks.
    /// </summary>
    [SerializeField]
    private AimIK leftAim;

    [SerializeField]
    private AimIK rightAim;

    /// <summary>
    /// Hidden when the left arm breaks and shown again in OnEnable.
    /// </summary>
    [SerializeField]
    private GameObject LeftArm;

    [SerializeField]
    private GameObject RightArm;

    /// <summary>
    /// Spawns left arm debris when the arm breaks, or when the body dies with the arm still intact.
    /// </summary>
    [SerializeField]
    private EnemyPartsManager partManager_LeftArm;

    [SerializeField]
    private EnemyPartsManager partManager_RightArm;

    /// <summary>
    /// Aim target for plasma cannon arms. At the emit of a two-arm shot, both arm points are moved
    /// onto its position.
    /// </summary>
    [SerializeField]
    private SparkLaunchersShot aimPoint;

    /// <summary>
    /// Its solver transform supplies the right axis used to spread the arm points apart at the
    /// start of a two-arm shot.
    /// </summary>
    [SerializeField]
    private AimIK headIK;

    /// <summary>
    /// Moved sideways at the start of a two-arm shot and snapped onto aimPoint at its emit time.
    /// </summary>
    [SerializeField]
    private GameObject leftArmPoint;

    [SerializeField]
    private GameObject rightArmPoint;

    /// <summary>
    /// Arm aim target during two-arm shots; EmitObjects sets its moveSpeed to 1 at the emit time.
    /// </summary>
    [SerializeField]
    private SparkLaunchersShot leftAimPoint;

    [SerializeField]
    private SparkLaunchersShot rightAimPoint;

    /// <summary>
    /// Charge particle systems indexed by (int)HectorWeaponType, so their order must follow that
    /// enum.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] ps;

    protected float animatorIdAroundDir;
    protected float animatorIdInfluenceDir;
    protected int animatorIdDamage;
    /// <summary>
    /// Set to true when a head shot or a single-arm shot fires in EmitObjects.
    /// </summary>
    public bool isShot = false;

    /// <summary>
    /// 左腕破壊判定
    /// </summary>
    private bool IsLeftArmBreak { get { return LeftArm_armor <= 0; } }

    /// <summary>
    /// Same test as the left arm, for the right arm. Damage also uses it to skip debris for an arm
    /// that has already broken.
    /// </summary>
    private bool IsRighttArmBreak { get { return RightArm_armor <= 0; } }

    private Quaternion defaultRotation;

    #region GiantAntObject

    /// <summary>
    /// 現在位置取得.
    /// </summary>
    /// <param name="time">現在時間</param>
    public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
    {
        // Timeline points use times relative to the timeline object's start.
        int localTime = time - tlo.StartTime;
        // Interp points are only followed at play time; in the editor they fall through to the
        // cached or computed pose below.
        if (Application.isPlaying)
        {
            TimeObject offset = tlo.GetPointAtTime(localTime);
            if (offset is InterpObject)
            {
                InterpObject item = (InterpObject)offset;
                // Ticks left until the interp point ends.
                int interval = item.EndTime - localTime;
                Vector3 targetPosition;
                Quaternion targetRotation;
                // Recurses for the pose one tick after the interp ends. The absolute time
                // StartTime + EndTime + 1 maps back to local time EndTime + 1.
                GetPositionAndRotation(tlo, tlo.StartTime + item.EndTime + 1, fieldMtx, out targetPosition, out targetRotation);
                if (interval == 0)
                {
                    position = targetPosition;
                }
                else
                {
                    // Each call covers 1 / interval of the remaining distance from the current
                    // transform position. With interval 4 a quarter of the gap is closed, and with
                    // interval 1 the factor is 1, so the target is reached.
                    position = Vector3.Lerp(transform.position, targetPosition, 1f / interval);
                }
                // Faces the direction of travel, with up taken from the target rotation. When
                // nothing moved, the look vector would be zero, so the target rotation is used
                // instead.
                if (position != transform.position)
                {
                    rotation = Quaternion.LookRotation(position - transform.position, targetRotation * Vector3.up);
                }
                else
                {
                    rotation = targetRotation;
                }
                // Returns straight after the animator update, so a RotationObject's extra rotation
                // is not applied while interpolating.
                UpdateAnimator(tlo, localTime, ref position, ref rotation);
                return;
            }
        }
        // A cached pose wins when one exists; the animator is still only driven at play time.
        if (tlo.GetCachedPositionAndRotation(localTime, out position, out rotation))
        {
            if (Application.isPlaying)
            {
                UpdateAnimator(tlo, localTime, ref position, ref rotation);
            }
        }
        else
        {
            TimeObject pointAtTime = tlo.GetPointAtTime(localTime);
            if (pointAtTime is RepeatObject)
            {
                RepeatObject repeatObject = (RepeatObject)pointAtTime;
                // Inside a repeat section, localTime is remapped into the repeated range before
                // any points are looked up.
                localTime = repeatObject.GetRepeadtLocalTime(localTime);
            }
            // In the editor, a changed timeline (new ModifiedNo or hash) clears the ground path
            // cache. Setting groundPathLength to -1 satisfies the rebuild test in
            // GetPositionAtTime before it reads pList.Length, so the nulled arrays are not
            // touched.
            if (!Application.isPlaying && (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash))
            {
                pList = null;
                normalList = null;
                lengthList = null;
                groundPathLength = -1f;
                tloHash = 0;
            }
            JumpObject jumpObject = null;
            StayPointObject stayPointObject = null;
            RotationObject rotationObject = null;
            // Picks the first jump, the first active stay and the first rotation point whose range
            // contains localTime; both ends of each range are inclusive.
            foreach (TimeObject point in tlo.Points)
            {
                if (jumpObject == null && point is JumpObject && localTime >= point.StartTime && localTime <= point.EndTime)
                {
                    jumpObject = (JumpObject)point;
                }
                if (stayPointObject == null && point is StayPointObject && ((StayPointObject)point).IsStay && localTime >= point.StartTime && localTime <= point.EndTime)
                {
                    stayPointObject = (StayPointObject)point;
                }
                if (rotationObject == null && point is RotationObject && localTime >= point.StartTime && localTime <= point.EndTime)
                {
                    rotationObject = (RotationObject)point;
                }
            }
            // While staying, the position is held, and the body turns toward the stay point's
            // rotation until turnPeakTime and then back. The turn back only happens if a later position
            // point exists; otherwise the body keeps the stay rotation.
            if (stayPointObject != null)
            {
                // The window runs from one tick before the stay to one tick after it and does not
                // depend on localTime. This keeps the position fixed for the whole stay.
                GetPositionAtTime(tlo, stayPointObject.StartTime - 1, stayPointObject.EndTime + 1, fieldMtx, out position, out rotation);
                Vector3 edgePosition;
                Quaternion rotationBeforeStay;
                // Only the rotations just before and just after the stay are kept; edgePosition is
                // discarded.
                GetPositionAtTime(tlo, stayPointObject.StartTime - 1, fieldMtx, out edgePosition, out rotationBeforeStay);
                Quaternion rotationAfterStay;
                GetPositionAtTime(tlo, stayPointObject.EndTime + 1, fieldMtx, out edgePosition, out rotationAfterStay);
                // Without both flags, the rotation stays the one taken from the stay window above.
                if (stayPointObject.LookToRotation && stayPointObject.RotationEnabled)
                {
                    // The turn peaks halfway through the stay by default. For a shot point it
                    // peaks at EmitTime, so the body faces the stay rotation when it fires.
                    int turnPeakTime = stayPointObject.TimeLength / 2;
                    if (stayPointObject is ShotPointObject)
                    {
                        turnPeakTime = ((ShotPointObject)stayPointObject).EmitTime;
                    }
                    float percent = 0f;
                    if (localTime - stayPointObject.StartTime < turnPeakTime)
                    {
                        rotation = rotationBeforeStay;
                        // Example: TimeLength 60 with a peak of 30 gives 0.5 at 15 ticks in. A
                        // peak of 0 never reaches this branch, because localTime is at least
                        // StartTime.
                        percent = (float)(localTime - stayPointObject.StartTime) / turnPeakTime;
                    }
                    else
                    {
                        rotation = rotationAfterStay;
                        bool hasLaterPositionPoint = false;
                        foreach (TimeObject point in tlo.Points)
                        {
                            if (point is PointObject && point.StartTime > stayPointObject.EndTime && ((PointObject)point).PositionEnabled)
                            {
                                hasLaterPositionPoint = true;
                                break;
                            }
                        }
                        if (hasLaterPositionPoint)
                        {
                            // Example: TimeLength 60 with a peak of 30 gives 1 - 15 / 30 = 0.5 at
                            // 45 ticks in.
                            percent = 1f - (float)(localTime - stayPointObject.StartTime - turnPeakTime) / (stayPointObject.TimeLength - turnPeakTime);
                        }
                        else
                        {
                            percent = 1f;
                        }
                    }
                    percent = MathUtil.Bezier3D(0f, 0f, 1f, 1f, percent);
                    Quaternion stayRotation = Quaternion.Euler(stayPointObject.Rotation);
                    // A percent of 0 keeps the before or after rotation, and 1 gives the full stay
                    // rotation.
                    rotation = Quaternion.Lerp(rotation, stayRotation, percent);
                }
            }
            else
            {
                // The loop stops at the first position-enabled point at or after localTime. Only
                // stay points listed before it can become lastEndedStayPoint, and the last of them
                // wins.
                StayPointObject lastEndedStayPoint = null;
                PointObject pointObject = null;
                foreach (TimeObject point in tlo.Points)
                {
                    if (point is PointObject && point.StartTime >= localTime && ((PointObject)point).PositionEnabled)
                    {
                        pointObject = (PointObject)point;
                        break;
                    }
                    if (point is StayPointObject && point.EndTime < localTime)
                    {
                        lastEndedStayPoint = (StayPointObject)point;
                    }
                }
                // After the final stay, with no later movement, the body keeps that stay's
                // rotation while the position comes from the single-time query.
                if (lastEndedStayPoint != null && pointObject == null && lastEndedStayPoint.RotationEnabled)
                {
                    Vector3 up;
                    position = GetPositionAtTime(tlo, localTime, fieldMtx, out up, out rotation);
                    rotation = Quaternion.Euler(lastEndedStayPoint.Rotation);
                }
                else
                {
                    // The window is centred on localTime: 10 ticks for normal enemies, 30 for
                    // bosses. For example, localTime 100 gives 95 to 105 for a non-boss.
                    int windowLength = (IsBoss ? 30 : 10);
                    int windowStart = localTime - windowLength / 2;
                    int windowEnd = localTime + windowLength / 2;
                    foreach (TimeObject point in tlo.Points)
                    {
                        // Window edges that fall inside a jump are pushed out of it, so the
                        // heading is not sampled across the jump.
                        if (point is JumpObject)
                        {
                            if (windowStart >= point.StartTime && windowStart <= point.EndTime)
                            {
                                windowStart = point.EndTime + 1;
                            }
                            if (windowEnd >= point.StartTime && windowEnd <= point.EndTime)
                            {
                                windowEnd = point.StartTime - 1;
                            }
                        }
                        // A start inside an active stay moves to just after the stay, and the end
                        // is mirrored around localTime. Example: localTime 100 and a stay ending
                        // at 97 give a window of 98 to 102. A stay ending at 99 gives 100 to 100,
                        // so the end is bumped to 101.
                        if (point is StayPointObject && ((StayPointObject)point).IsStay)
                        {
                            if (windowStart >= point.StartTime && windowStart <= point.EndTime)
                            {
                                windowStart = point.EndTime + 1;
                                windowEnd = localTime + (localTime - windowStart);
                                if (windowStart == windowEnd)
                                {
                                    windowEnd++;
                                }
                            }
                            // The mirror case for an end inside a stay. Example: localTime 100 and
                            // a stay starting at 103 give a window of 98 to 102.
                            if (windowEnd >= point.StartTime && windowEnd <= point.EndTime)
                            {
                                windowEnd = point.StartTime - 1;
                                windowStart = localTime - (windowEnd - localTime);
                                if (windowStart == windowEnd)
                                {
                                    windowStart--;
                                }
                            }
                        }
                    }
                    // The two-time overload returns the midpoint of the window as the position and
                    // the heading across it as the rotation.
                    GetPositionAtTime(tlo, windowStart, windowEnd, fieldMtx, out position, out rotation);
                }
            }
            if (rotationObject != null)
            {
                Vector3 extraRotation = rotationObject.GetRotation(localTime);
                // The timed rotation is multiplied on the right, so it applies about the body's
                // own axes.
                rotation *= Quaternion.Euler(extraRotation);
            }
            if (Application.isPlaying)
            {
                UpdateAnimator(tlo, localTime, ref position, ref rotation);
            }
        }
    }

    /// <summary>
    /// 現在位置取得
    /// </summary>
    /// <param name="localTime">ローカル時間</param>
    /// <param name="position">位置</param>
    protected override void GetPositionAtTime(TimeLineObject tlo, int localTime, int localTime2, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation, bool checkTwice = true)
    {
        Vector3 up;
        // A zero position from the single-time overload means there are no position points or it
        // is not a Hector timeline. The method then returns that result unchanged.
        position = GetPositionAtTime(tlo, localTime, fieldMtx, out up, out rotation);
        if (position == Vector3.zero)
        {
            return;
        }
        Vector3 nextUp;
        // The rotation from this second sample replaces the first one and supplies bodyUp below.
        Vector3 nextPosition = GetPositionAtTime(tlo, localTime2, fieldMtx, out nextUp, out rotation);
        if (nextPosition != position)
        {
            up = Vector3.Lerp(up, nextUp, 0.5f);
            Vector3 bodyUp = rotation * Vector3.up;
            HectorTimeLineObject HectorTLO = tlo as HectorTimeLineObject;
            if (HectorTLO == null)
            {
                return;
            }

            // A ray is cast 2 units down along the body's up, starting one unit above the
            // position. If it misses, a second ray is cast upward from one unit below. The hit
            // normal becomes up, and the body faces from the first sample to the second. If both
            // rays miss, the second sample's rotation is kept.
            if (!HectorTLO.BackWalk)
            {
                RaycastHit hitInfo;
                if (Physics.Raycast(position + bodyUp, bodyUp * -1f, out hitInfo, 2f, CollisionUtil.StageMask))
                {
                    rotation = Quaternion.LookRotation(nextPosition - position, hitInfo.normal);
                }
                else if (Physics.Raycast(position - bodyUp, bodyUp, out hitInfo, 2f, CollisionUtil.StageMask))
                {
                    rotation = Quaternion.LookRotation(nextPosition - position, hitInfo.normal);
                }
            }
            else
            {
                // In BackWalk mode the forward direction is reversed, so the body faces away from
                // the direction it moves.
                RaycastHit hitInfo;
                if (Physics.Raycast(position + bodyUp, bodyUp * -1f, out hitInfo, 2f, CollisionUtil.StageMask))
                {
                    rotation = Quaternion.LookRotation(position - nextPosition, hitInfo.normal);
                }
                else if (Physics.Raycast(position - bodyUp, bodyUp, out hitInfo, 2f, CollisionUtil.StageMask))
                {
                    rotation = Quaternion.LookRotation(position - nextPosition, hitInfo.normal);
                }
            }
            // The returned position is halfway between the two samples.
            position = Vector3.Lerp(position, nextPosition, 0.5f);
        }
        else
        {
            // When both samples sit at the same spot, the heading comes from rotation-enabled
            // points. Exactly one such point gives its rotation directly.
            PointObject[] timeObjects = tlo.GetTimeObjects<PointObject>((PointObject i) => i.RotationEnabled);
            if (timeObjects.Length == 1)
            {
                rotation = Quaternion.Euler(timeObjects[0].Rotation);
            }
            else if (checkTwice)
            {
                if (timeObjects.Length > 0 && localTime <= timeObjects[0].StartTime)
                {
                    GetPositionAtTime(tlo, timeObjects[0].StartTime, timeObjects[0].StartTime + 1, fieldMtx, out position, out rotation, checkTwice: false);
                }
                else if (timeObjects.Length > 0 && localTime >= timeObjects[timeObjects.Length - 1].EndTime)
                {
                    GetPositionAtTime(tlo, timeObjects[timeObjects.Length - 1].StartTime - 2, timeObjects[timeObjects.Length - 1].StartTime - 1, fieldMtx, out position, out rotation, checkTwice: false);
                }
                else
                {
                    GetPositionAtTime(tlo, localTime - 2, localTime2 + 2, fieldMtx, out position, out rotation, checkTwice: false);
                }
            }
            else
            {
                // If the retry also finds no movement, the body keeps its current transform
                // rotation.
                rotation = base.transform.rotation;
            }
        }
    }

    /// <summary>
    /// 現在位置取得
    /// </summary>
    /// <param name="localTime">ローカル時間</param>
    /// <param name="up">変換マトリクス</param>
    /// <returns>座標位置</returns>
    protected override Vector3 GetPositionAtTime(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx, out Vector3 up, out Quaternion rotation)
    {
        HectorTimeLineObject HectorTLO = tlo as HectorTimeLineObject;

        // Only points with positions enabled are considered.
        PointObject[] posPoints = tlo.GetPositionObjects();
        // Callers read a zero position as "no pose data".
        if (posPoints.Length == 0 || HectorTLO == null)
        {
            up = Vector3.up;
            rotation = Quaternion.identity;
            return Vector3.zero;
        }
        int curPoint, nextPoint;
        tlo.GetNearstPoints(posPoints, localTime, out curPoint, out nextPoint, forceToGetTwo: true);
        // Without a pair of neighbouring points, the interpolated timeline pose is projected onto
        // the ground and the rotation is identity.
        if (curPoint == -1 || nextPoint == -1)
        {
            rotation = Quaternion.identity;
            return GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
        }
        int endTime = posPoints[curPoint].EndTime;
        // gapTicks counts the ticks from the end of the current point to the start of the next
        // one.
        int gapTicks = posPoints[nextPoint].StartTime - endTime;

        // While still inside the current point, the interpolated position is used and the body
        // faces from this point toward the next. If the two points share a position, the current
        // point's rotation is used.
        if (localTime <= endTime)
        {
            Vector3 groundPosition = GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
            if (posPoints[nextPoint].Position != posPoints[curPoint].Position)
            {
                rotation = Quaternion.LookRotation(posPoints[nextPoint].Position - posPoints[curPoint].Position, up);
            }
            else
            {
                rotation = Quaternion.Euler(posPoints[curPoint].Rotation);
            }
            return groundPosition;
        }
        // The ground path cache is rebuilt when the timeline was edited, when it was cleared, or
        // when the gap start or length no longer matches. It holds gapTicks + 1 samples, one per tick
        // from endTime to the next point's start.
        if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0f || pList.Length != gapTicks + 1 || groundPathEndTime != endTime)
        {
            // Stores the hash and ModifiedNo that the editor-mode check in GetPositionAndRotation
            // compares against.
            tloHash = tlo.GetHashCode();
            modifiedNo = tlo.ModifiedNo;
            groundPathEndTime = endTime;
            pList = new Vector3[gapTicks + 1];
            normalList = new Vector3[gapTicks + 1];
            lengthList = new float[gapTicks + 1];
            groundPathLength = 0f;
            tlo.MakeInterpCache(fieldMtx);
            for (int i = 0; i <= gapTicks; i++)
            {
                // Each tick from endTime onward is projected onto the ground, and its surface
                // normal is stored. lengthList[0] stays 0, and each later entry holds the distance
                // walked from the first sample.
                pList[i] = GetPositionOnGround(tlo.InterpPosition(i + endTime, fieldMtx), tlo.InterpRotation(i + endTime, fieldMtx), out normalList[i]);
                if (i != 0)
                {
                    groundPathLength += Vector3.Distance(pList[i], pList[i - 1]);
                    lengthList[i] = groundPathLength;
                }
            }
        }
        // When the next point starts right at endTime, there is a single sample, so the current
        // point's rotation supplies the up vector.
        if (gapTicks == 0)
        {
            rotation = Quaternion.Euler(posPoints[curPoint].Rotation);
            up = MathUtil.GetMatrix(rotation).MultiplyVector(Vector3.up);
            return pList[0];
        }
        // Maps elapsed time within the gap to a distance along the cached ground path, so the body
        // moves at even speed over slopes. Example: gapTicks 100, total length 50, 40 ticks in gives 20
        // units.
        float targetDistance = lengthList[gapTicks] * (localTime - endTime) / gapTicks;
        // targetDistance is at least 0 here and lengthList[0] is 0, so the first iteration never
        // breaks and segment never drops to -1. With no break, segment ends at gapTicks - 1.
        int segment = 0;
        // Linear scan for the first cumulative length past targetDistance, then steps back one so segment is
        // the segment start. The scan stops at gapTicks - 1 so that segment + 1 stays inside the arrays.
        for (; segment < gapTicks - 1; segment++)
        {
            if (targetDistance < lengthList[segment])
            {
                segment--;
                break;
            }
        }
        // The blend is the fraction of the way through the segment. Example: cumulative lengths 18
        // and 22 with a target of 20 give 0.5. Two equal samples leave it at 0, which avoids
        // dividing by zero.
        float segmentBlend = 0f;
        if (lengthList[segment + 1] != lengthList[segment])
        {
            segmentBlend = (targetDistance - lengthList[segment]) / (lengthList[segment + 1] - lengthList[segment]);
        }
        // A target beyond the end of the path clamps to the last sample.
        if (targetDistance > lengthList[lengthList.Length - 1])
        {
            segment = lengthList.Length - 2;
            segmentBlend = 1f;
        }
        up = Vector3.Lerp(normalList[segment], normalList[segment + 1], segmentBlend).normalized;
        if (posPoints[nextPoint].Position != posPoints[curPoint].Position)
        {
            rotation = Quaternion.LookRotation(posPoints[nextPoint].Position - posPoints[curPoint].Position, up);
        }
        else
        {
            // Unlike the in-point branch, equal point positions here fall back to the next point's
            // rotation.
            rotation = Quaternion.Euler(posPoints[nextPoint].Rotation);
        }
        return Vector3.Lerp(pList[segment], pList[segment + 1], segmentBlend);
    }

    /// <summary>
    /// オブジェクトの状態を更新する
    /// </summary>
    /// <param name="tlo">タイムラインオブジェクト</param>
    /// <param name="time">時間</param>
    /// <param name="fieldMtx">変換マトリクス</param>
    public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
    {
        base.UpdateObject(tloBase, time, fieldMtx);

        TimeLineObject tlo = tloBase as TimeLineObject;
        HectorTimeLineObject HectorTLO = tlo as HectorTimeLineObject;
        if (HectorTLO == null)
        {
            return;
        }

        // Weapon types are copied from the timeline on every call: index 0 takes the left type and
        // index 1 the right.
        weaponManager[0].WeaponType = HectorTLO.LeftWeaponType;
        weaponManager[1].WeaponType = HectorTLO.RightWeaponType;

        if (Application.isPlaying)
        {
            // The player is looked up by its scene path once and then reused.
            if (player == null)
            {
                player = UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field/Player").GetComponent<Player>();
            }
            // Each arm's aim target is reassigned on every call by its weapon type. Gatling guns
            // aim at a scene aim point looked up by name, plasma cannons at aimPoint, and spark
            // launchers at the player.
            if (HectorTLO.LeftWeaponType == HectorWeaponType.ParticleGatlingGuns)
            {
                leftAim.solver.target = UiUtil.Find("MissionCommon:ParticleGatlingGuns_AimPoint").transform;
            }
            else if (HectorTLO.LeftWeaponType == HectorWeaponType.PlasmaCannons)
            {
                leftAim.solver.target = aimPoint.transform;
            }
            else if (HectorTLO.LeftWeaponType == HectorWeaponType.SparkLaunchers)
            {
                leftAim.solver.target = player.transform;
            }
            if (HectorTLO.RightWeaponType == HectorWeaponType.ParticleGatlingGuns)
            {
                rightAim.solver.target = UiUtil.Find("MissionCommon:ParticleGatlingGuns_AimPoint").transform;
            }
            else if (HectorTLO.RightWeaponType == HectorWeaponType.PlasmaCannons)
            {
                rightAim.solver.target = aimPoint.transform;
            }
            else if (HectorTLO.RightWeaponType == HectorWeaponType.SparkLaunchers)
            {
                rightAim.solver.target = player.transform;
            }
        }
    }

    /// <summary>
    /// このオブジェクトのＩＤを設定.
    /// </summary>
    /// <param name="tlo">タイムラインオブジェクト</param>
    public override void SetEnemyID(TimeLineObject tlo)
    {
        // isNewTimeLineObject is true only when the timeline object changes, so the enemy is registered with the
        // game state once per timeline object.
        bool isNewTimeLineObject = currentTimeLineObject == null || tlo != currentTimeLineObject;
        // For a new timeline object in the Mission1Boss state with that task value set, the body
        // armor is zeroed and the method returns. This skips base registration and the arm health
        // reset.
        if (isNewTimeLineObject && status != null && status.State == GameStates.Mission1Boss && (bool)status.GetGameStateTaskValue(GameStates.Mission1Boss, 4000))
        {
            armor = 0f;
            return;
        }
        base.SetEnemyID(tlo);
        if (isNewTimeLineObject)
        {
            // Registration runs once per new timeline object. A boss is also added as a receiver
            // for status messages.
            status.SendGameStateTaskMessage(ShootUpTimeTaskMessages.AddEnemy);
            if (IsBoss)
            {
                status.AddReciever(gameObject);
            }
        }
        // Runs on every call, so arm and body health refill even for the same timeline object.
        // Example: HP 200 gives a body of 100 and arms of 50 each.
        armor = ((enemyInfo == null) ? 1 : (enemyInfo.HP / 2));
        LeftArm_armor = ((enemyInfo == null) ? 1 : (enemyInfo.HP / 2 / 2));
        RightArm_armor = ((enemyInfo == null) ? 1 : (enemyInfo.HP / 2 / 2));
    }

    /// <summary>
    /// ダメージを与える
    /// </summary>
    /// <param name="weapon">武器</param>
    /// <param name="position">位置</param>
    /// <param name="normal">方向</param>
    /// <param name="forceMultiplier">吹き飛びの力に乗算する値</param>
    public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
    {
        base.Damage(weapon, position, normal, 2.5f);
        // When the body dies, each arm that is still intact also breaks off as debris, pushed
        // opposite the hit normal with a force scaled by the weapon's AP.
        if (IsDead)
        {
            if (!IsLeftArmBreak)
            {
                partManager_LeftArm.CreateParts(base.transform.position, base.transform.rotation, base.transform.localScale, -normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0f);
            }
            if (!IsRighttArmBreak)
            {
                partManager_RightArm.CreateParts(base.transform.position, base.transform.rotation, base.transform.localScale, -normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0f);
            }
        }
    }

    /// <summary>
    /// パーツにダメージを与える
    /// </summary>
    /// <param name="obj">パーツオブジェクト</param>
    /// <param name="weapon">武器</param>
    /// <param name="position">位置</param>
    /// <param name="normal">方向</param>
    /// <param name="forceMultiplier">吹き飛びの力に乗算する値</param>
    public override void PartDamage(GameObject obj, WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
    {
        // Hits are routed by the hit object's name. Any other name changes no arm health but still
        // runs the hit counting and death handling below.
        switch (obj.name)
        {
            case "clav_L":
                {
                    // Hits on a broken arm return before status.Hit, so they are not counted at
                    // all.
                    if (IsLeftArmBreak) 
                    {
                        return;
                    }
                    LeftArm_armor -= weapon.AP;
                    // The hit that breaks the arm plays the arm effects, hides the arm and its
                    // AimIK, and spawns debris at the hit part. It also fires the counter shot
                    // when its ID is nonzero and plays sound 70007.
                    if (IsLeftArmBreak)
                    {
                        armDamageEffect.transform.position = leftAim.transform.position;
                        armDamageEffect.transform.rotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
                        armDamageEffect.transform.localScale = Vector3.one;
                        armDamageEffect.Emit(30);
                        armDamageEffectFast.transform.position = position;
                        armDamageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
                        armDamageEffectFast.transform.localScale = Vector3.one;
                        armDamageEffectFast.Emit(5);
                        leftAim.gameObject.SetActive(false);
                        LeftArm.SetActive(false);
                        partManager_LeftArm.CreateParts(obj.transform.position, obj.transform.rotation, base.transform.localScale, -normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0f);
                        if (enemyInfo.CounterShotID != 0)
                        {
                            Shot(base.transform, enemyInfo.CounterShotID, base.transform.position, base.transform.rotation, 0);
                        }
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(70007, null);
                    }
                    leftArmDamageFlash.Flash();
                    // The true argument also finds DamageFlash components on inactive children.
                    obj.GetComponentInChildren<DamageFlash>(true).Flash();
                    break;
                }
            case "clav_R":
                {
                    if (IsRighttArmBreak) 
                    {
                        return;
                    }
                    RightArm_armor -= weapon.AP;
                    if (IsRighttArmBreak)
                    {
                        armDamageEffect.transform.position = rightAim.transform.position;
                        armDamageEffect.transform.rotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
                        armDamageEffect.transform.localScale = Vector3.one;
                        armDamageEffect.Emit(30);
                        armDamageEffectFast.transform.position = position;
                        armDamageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
                        armDamageEffectFast.transform.localScale = Vector3.one;
                        armDamageEffectFast.Emit(5);
                        rightAim.gameObject.SetActive(false);
                        RightArm.SetActive(false);
                        partManager_RightArm.CreateParts(obj.transform.position, obj.transform.rotation, base.transform.localScale, -normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0f);
                        if (enemyInfo.CounterShotID != 0)
                        {
                            Shot(base.transform, enemyInfo.CounterShotID, base.transform.position, base.transform.rotation, 0);
                        }
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(70007, null);
                    }
                    rightArmDamageFlash.Flash();
                    obj.GetComponentInChildren<DamageFlash>(true).Flash();
                    break;
                }
        }
        status.Hit();
        float previousArmor = Armor;
        // PartDamage does not lower the body armor itself; this block only reacts when the body is
        // already dead. A non-boss is deactivated, while a boss stays active.
        if (IsDead)
        {
            DamageEffect.transform.position = base.transform.position;
            DamageEffect.transform.rotation = Quaternion.Euler(0.0f, Random.Range(0.0f, 360f), 0.0f);
            DamageEffect.transform.localScale = Vector3.one;
            DamageEffect.Emit(30);
            DamageEffectFast.transform.position = position;
            DamageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
            DamageEffectFast.transform.localScale = Vector3.one;
            DamageEffectFast.Emit(5);
            if (!IsBoss)
            {
                base.gameObject.SetActive(false);
            }
            // The boolean test on PartsManager uses Unity's object check, so a missing or
            // destroyed manager skips the debris.
            if (enemyInfo.Destroy && (bool)PartsManager)
            {
                PartsManager.CreateParts(base.transform.position, base.transform.rotation, base.transform.localScale, -normal * weapon.AP * forceMultiplier, enemyInfo.Material);
            }
            // UserData values 1 to 4 map to an item type. Clearing enableItem makes the drop
            // happen once.
            if (enableItem && currentTimeLineObject != null && currentTimeLineObject.UserData >= 1 && currentTimeLineObject.UserData <= 4)
            {
                ItemManager itemManager = UiUtil.FindComponent<ItemManager>("MissionCommon:EnemyTimeManager/Camera/Field/ItemManager");
                itemManager.CreateItem(ItemManager.UserDataToItemType(currentTimeLineObject.UserData), base.transform.position, GetHashCode());
                enableItem = false;
            }
            SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Die);
        }
        else
        {
            DamageEffectFast.transform.position = position;
            DamageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
            DamageEffectFast.transform.localScale = Vector3.one;
            DamageEffectFast.Play();
            // The bands are tenths of HP. For example, armor 45 of HP 100 is band 4. The damage
            // trigger and sound run only when the band differs.
            int previousBand = (int)(previousArmor / enemyInfo.HP * 10f);
            int currentBand = (int)(Armor / enemyInfo.HP * 10f);
            if (previousBand != currentBand)
            {
                if (animator != null)
                {
                    animator.SetTrigger("Damage");
                }
                SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Damage);
            }
        }
        if (IsBoss)
        {
            // A boss reports the weapon's AP together with its BossIndex.
            status.SendGameStateTaskMessage(BossGameStateTaskMessages.BossLifeChanged, weapon.AP, BossIndex);
        }
    }
    #endregion GiantAntObject

    /// <summary>
    /// 弾の発射処理
    /// </summary>
    /// <param name="tlo">タイムライン用オブジェクト</param>
    /// <param name="fromTime">前回更新時間</param>
    /// <param name="toTime">現時点の時間</param>
    /// <returns>現在の時間</returns>
    /// <remarks>
    /// タイムライン用オブジェクトの中からfromTimeからtoTimeまでの間で発生する弾を発射する。
    /// </remarks>
    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
    {
        TimeLineObject tlo = tloBase as TimeLineObject;
        HectorTimeLineObject HectorTLO = (HectorTimeLineObject)tlo;
        if (tlo == null)
        {
            // With no timeline object, the whole window counts as processed.
            return toTime;
        }
        if (IsDead)
        {
            // Once dead, no Hector-specific shots are fired; the base handling takes over.
            return base.EmitObjects(tlo, fromTime, toTime);
        }

        TimeObject timeObject = null;
        // Points are walked in list order. The loop stops at the first point whose absolute start
        // is after toTime, so points listed after it are not checked in this call.
        for (int i = 0; i < tlo.Points.Count; i++)
        {
            timeObject = tlo.Points[i];
            if (toTime < tlo.StartTime + timeObject.StartTime)
            {
                break;
            }
            if (timeObject is HectorShotObject)
            {
                HectorShotObject hectorShotObject = (HectorShotObject)timeObject;
                // The emit time in absolute ticks. Example: timeline start 1000, point start 50
                // and EmitTime 30 give 1080.
                int PlanEmitTime = tlo.StartTime + timeObject.StartTime + timeObject.EmitTime;
                int shotStartTime = tlo.StartTime + timeObject.StartTime;
                int shotEndTime = shotStartTime + timeObject.TimeLength;
                #region ホワイトアウト狙い待機状態
                // Each time test uses the inclusive window fromTime to toTime. At the start of a
                // two-arm shot, the arm points are pushed half the field box width to the left and
                // right along the head's right axis. The arms then aim at their own aim points.
                if (shotStartTime >= fromTime && shotStartTime <= toTime && hectorShotObject.Type == ShotPointType.Both)
                {
                    GameObject field = UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field/FieldBox");
                    Vector3 directionToPlayer = (player.transform.position - headIK.solver.transform.position).normalized;
                    leftArmPoint.transform.position = leftAim.solver.transform.position - headIK.solver.transform.right * field.transform.localScale.x / 2;
                    rightArmPoint.transform.position = rightAim.solver.transform.position - headIK.solver.transform.right * -field.transform.localScale.x / 2;
                    leftAim.solver.target = leftAimPoint.transform;
                    rightAim.solver.target = rightAimPoint.transform;
                }
                else if (shotEndTime >= fromTime && shotEndTime <= toTime && hectorShotObject.Type == ShotPointType.Both)
                {
                    // At the end of a two-arm shot, both arms are re-aimed according to the left
                    // arm's weapon type only: gatling guns aim at aimPoint, the other types at the
                    // player.
                    switch (HectorTLO.LeftWeaponType)
                    {
                        case HectorWeaponType.ParticleGatlingGuns:
                            leftAim.solver.target = aimPoint.transform;
                            rightAim.solver.target = aimPoint.transform;
                            break;
                        case HectorWeaponType.PlasmaCannons:
                        case HectorWeaponType.SparkLaunchers:
                            leftAim.solver.target = player.transform;
                            rightAim.solver.target = player.transform;
                            break;
                    }
                }
                #endregion
                // Halfway through a two-arm shot, the head fires as well.
                int halfTime = tlo.StartTime + timeObject.StartTime + timeObject.TimeLength / 2;
                if (halfTime >= fromTime && halfTime <= toTime && hectorShotObject.Type == ShotPointType.Both)
                {
                    // The head fires shot 1504 through a coroutine, 1.3 seconds after its BothHead
                    // animation trigger.
                    StartCoroutine(BothHeadShot(1504, PlanEmitTime));
                }
                // Five ticks before the emit time, the arm weapons play 30 charge particles, or
                // the head opening animation is triggered.
                if (PlanEmitTime - 5 >= fromTime && PlanEmitTime - 5 <= toTime)
                {
                    if (hectorShotObject.Type != ShotPointType.Head)
                    {
                        if (hectorShotObject.Type == ShotPointType.Both)
                        {
                            for (int j = 0; j < 2; j++)
                            {
                                // This break only leaves the two-arm loop. A broken left arm
                                // therefore also skips the right arm's charge effect.
                                if (!weaponManager[j].gameObject.activeInHierarchy)
                                {
                                    break;
                                }
                                ps[(int)weaponManager[j].WeaponType].transform.position = weaponManager[j].Data.ShotPoint.position;
                                ps[(int)weaponManager[j].WeaponType].Emit(30);
                            }
                        }
                        else
                        {
                            // This break leaves the point loop itself, so any later points are not
                            // processed in this call.
                            if (!weaponManager[(int)hectorShotObject.Type].gameObject.activeInHierarchy)
                            {
                                break;
                            }
                            ps[(int)weaponManager[(int)hectorShotObject.Type].WeaponType].transform.position = weaponManager[(int)hectorShotObject.Type].Data.ShotPoint.position;
                            ps[(int)weaponManager[(int)hectorShotObject.Type].WeaponType].Emit(30);
                        }
                    }
                    else
                    {
                        animator.SetTrigger("HeadOpen");
                    }
                }
                if (PlanEmitTime >= fromTime && PlanEmitTime <= toTime)
                {
                    Transform shotObject = base.transform;
                    Vector3 outPos;
                    Quaternion outRot;
                    if (hectorShotObject != null)
                    {
                        if (hectorShotObject.Type == ShotPointType.Head)
                        {
                            // Head shots leave from shotPoint after a one-second delay, using the
                            // pose captured here.
                            isShot = true;
                            outPos = shotPoint.position;
                            outRot = shotPoint.rotation;
                            shotObject = shotPoint;
                            StartCoroutine(HeadShot(shotObject, hectorShotObject.PresetID, outPos, outRot, PlanEmitTime));
                        }
                        else if (hectorShotObject.Type == ShotPointType.Both)
                        {
                            #region インターバル待機スパーク
                            // At the emit time, both arm points snap onto aimPoint before the arms
                            // fire.
                            leftArmPoint.transform.position = aimPoint.transform.position;
                            rightArmPoint.transform.position = aimPoint.transform.position;
                            leftAim.solver.target = leftAimPoint.transform;
                            rightAim.solver.target = rightAimPoint.transform;
                            leftAimPoint.moveSpeed = rightAimPoint.moveSpeed = 1f;
                            #endregion
                            for (int k = 0; k < 2; k++)
                            {
                                if (!weaponManager[k].gameObject.activeInHierarchy)
                                {
                                    break;
                                }
                                // Each array holds the same shot point twice and is indexed by k,
                                // so arm k fires from its own shot point.
                                Vector3[] positions = { weaponManager[k].Data.ShotPoint.position, weaponManager[k].Data.ShotPoint.position };
                                Quaternion[] rotations = { weaponManager[k].Data.ShotPoint.rotation, weaponManager[k].Data.ShotPoint.rotation };
                                Transform[] shile = { weaponManager[k].Data.ShotPoint, weaponManager[k].Data.ShotPoint };
                                Shot(shile[k], hectorShotObject.PresetID, positions[k], rotations[k], 0, PlanEmitTime);
                            }
                        }
                        else
                        {
                            // As with the charge effect, a broken arm leaves the point loop
                            // entirely.
                            if (!weaponManager[(int)hectorShotObject.Type].gameObject.activeInHierarchy)
                            {
                                break;
                            }
                            isShot = true;
                            outPos = weaponManager[(int)hectorShotObject.Type].Data.ShotPoint.position;
                            outRot = weaponManager[(int)hectorShotObject.Type].Data.ShotPoint.rotation;
                            shotObject = weaponManager[(int)hectorShotObject.Type].Data.ShotPoint;
                            Shot(shotObject, hectorShotObject.PresetID, outPos, outRot, 0, PlanEmitTime);
                            // Plasma cannon arm shots also play sound 70004.
                            if (weaponManager[(int)hectorShotObject.Type].WeaponType == HectorWeaponType.PlasmaCannons)
                            {
                                SingletonMonoBehaviour<SoundManager>.Instance.Play(70004, null, 1f);
                            }
                        }
                    }
                    else
                    {
                        GetPositionAndRotation(tlo, PlanEmitTime, tm.FieldMatrix, out outPos, out outRot);
                    }
                    // The shot sound plays for every emit when enemyInfo is set.
                    if (enemyInfo != null)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Shot);
                    }
                }
            }
        }
        return toTime;
    }

    /// <summary>
    /// WaitForSeconds uses scaled game time. The shot uses the position and rotation passed in when
    /// the coroutine started, not the pose one second later.
    /// </summary>
    private IEnumerator HeadShot(Transform shotPoint, int ID, Vector3 position, Quaternion rotation, int emitTime)
    {
        yield return new WaitForSeconds(1f);
        Shot(shotPoint, ID, position, rotation, 0, emitTime);
    }

    /// <summary>
    /// Unlike HeadShot, this reads shotPoint's pose after the 1.3-second wait, so the shot follows
    /// the head's pose at the moment of firing.
    /// </summary>
    private IEnumerator BothHeadShot(int shotID, int emitTime)
    {
        animator.SetTrigger("BothHead");
        yield return new WaitForSeconds(1.3f);
        Vector3 position;
        Quaternion rotation;
        Transform shotObject;
        position = shotPoint.position;
        rotation = shotPoint.rotation;
        shotObject = shotPoint;
        Shot(shotObject, shotID, position, rotation, 0, emitTime);
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public override void Awake()
    {
        // The TimeManager is taken from the parents when it is not already set; EmitObjects reads
        // its FieldMatrix.
        if (tm == null)
        {
            tm = GetComponentInParent<TimeManager>();
        }
        // Same split as SetEnemyID: half of HP for the body and a quarter for each arm.
        armor = ((enemyInfo == null) ? 1 : (enemyInfo.HP / 2));
        LeftArm_armor = ((enemyInfo == null) ? 1 : (enemyInfo.HP / 2 / 2));
        RightArm_armor = ((enemyInfo == null) ? 1 : (enemyInfo.HP / 2 / 2));
    }

    /// <summary>
    /// オブジェクトが有効になった時
    /// </summary>
    private void OnEnable()
    {
        // A zero prevPosition makes the first UpdateAnimator after enabling report zero speed.
        prevPosition = Vector3.zero;
        InitAnimator();
        if (animator != null)
        {
            // Random.Range with int bounds excludes the maximum, so IdleNo is 0, 1 or 2.
            animator.SetInteger("IdleNo", Random.Range(0, 3));
        }
        // Restores arms broken in an earlier life. Their health is refilled in Awake and
        // SetEnemyID, not here.
        leftAim.gameObject.SetActive(true);
        LeftArm.SetActive(true);
        rightAim.gameObject.SetActive(true);
        RightArm.SetActive(true);
    }

    /// <summary>
    /// アニメータ関連初期化
    /// </summary>
    protected override void InitAnimator()
    {
        // Objects tagged "Target" get no animator. If no Animator child is found, the lookup runs
        // again on the next call.
        if (animator == null && base.tag != "Target")
        {
            animator = base.GetComponentInChildren<Animator>();
            prevPosition = Vector3.zero;
            animatorIdAroundDir = Animator.StringToHash("AroundDir");
            animatorIdInfluenceDir = Animator.StringToHash("InfluenceDir");
            animatorIdMoveSpeed = Animator.StringToHash("MoveSpeed");
            animatorIdDamage = Animator.StringToHash("Damage");
        }
    }

    /// <summary>
    /// アニメータを更新する
    /// </summary>
    /// <param name="tlo">タイムラインオブジェクト</param>
    /// <param name="localTime">ローカル時間</param>
    protected override void UpdateAnimator(TimeLineObject tlo, int localTime, ref Vector3 position, ref Quaternion rotation)
    {
        HectorTimeLineObject HectorTLO = tlo as HectorTimeLineObject;
        // Skips inactive objects, non-Hector timelines and disabled GameObjects.
        if (!IsActive || HectorTLO == null || !base.gameObject.activeSelf)
        {
            return;
        }
        InitAnimator();
        TimeObject timeObject = tlo.GetPointAtTime(localTime);
        if (timeObject is RepeatObject)
        {
            RepeatObject item = (RepeatObject)timeObject;
            localTime = item.GetRepeadtLocalTime(localTime);
            timeObject = tlo.GetPointAtTime(localTime);
        }

        float moveSpeed = 0f;
        // Speed is the distance per second from the last stored position. Example: 0.5 units in
        // 0.02 s gives 25. A zero delta time would give infinity, so the speed is set to 0
        // instead.
        if (prevPosition != Vector3.zero && position != Vector3.zero)
        {
            moveSpeed = Vector3.Distance(prevPosition, position) / UnityEngine.Time.deltaTime;
            if (float.IsInfinity(moveSpeed))
            {
                moveSpeed = 0f;
            }
        }
        // Backward walking reports a negative speed to the animator.
        if (HectorTLO.BackWalk)
        {
            moveSpeed = -moveSpeed;
        }
        animator.SetFloat(animatorIdMoveSpeed, moveSpeed);
        // The stored previous position is the transform's current position, not the newly computed
        // one.
        prevPosition = base.transform.position;
        prevRotation = base.transform.rotation;
    }
}
