/*
 * Moves a ground tank along its timeline and animates it. GetPositionAndRotation resolves a pose
 * by projecting the timeline's interpolated path onto stage geometry with raycasts, and builds a
 * per-frame ground-path cache for the gap between two position points so the tank keeps a constant
 * speed along the surface; this cache is shared between calls and rebuilt when the timeline or the
 * gap changes. In play mode each pose also feeds UpdateAnimator. EmitObjects triggers shots and
 * explosions, and once Explosion sets isDead, emission and animator updates stop.
 */
using UnityEngine;
using System;
using ShootingEngine;

namespace ShootingEngine
{
    [DisallowMultipleComponent]
    public class TankObject : EnemyObject
    {
        [SerializeField]
        private ParticleSystem particle;
        [SerializeField]
        private GameObject tankPart;
        [SerializeField]
        private TankPartsManager partsManager;
        // 次の位置を敵情報から補間する設定(インスペクタから編集出来るようにはするな)
        private const int nextPositionFrames = 10;

        private Animator animator;
        private EnemyShotManager shotManager;
        private Vector3 prevPosition;
        private Quaternion prevRotation;
        /// <summary>
        /// Animator parameter hashes, computed once in InitAnimator so later updates do not hash
        /// the names again.
        /// </summary>
        private int animatorIdDir;
        private int animatorIdIsShot;
        private int animatorIdIsLeft_90;
        private int animatorIdIsLeft_45;
        private int animatorIdIsRight_90;
        private int animatorIdIsRight_45;
        private int animatorIdHorizontalDir;

        /// <summary>
        /// Hash and ModifiedNo of the timeline the ground-path cache was built from; a mismatch
        /// makes the cache stale.
        /// </summary>
        private int tloHash;
        private int modifiedNo;
        /// <summary>
        /// Ground-path cache indexed by frame offset from groundPathStartTime: ground positions,
        /// surface normals, and cumulative path length up to each frame (lengthList[0] stays 0).
        /// </summary>
        private Vector3[] pList;
        private Vector3[] normalList;
        private float[] lengthList;

        /// <summary>
        /// A negative value means no ground-path cache exists; GetPositionAtTime tests it before
        /// touching pList, so the arrays may be null while it is below zero.
        /// </summary>
        private float groundPathLength = -1f;
        private int groundPathStartTime;

        /// <summary>
        /// Ground speed in units per second at which the Walk state plays at rate 1; for example,
        /// 60 units per second gives an animator speed of 2.
        /// </summary>
        protected virtual int WalkAnimationSpeed { get { return 30; } }

        /// <summary>
        /// Height of the tank above the hit surface, measured along the surface normal.
        /// </summary>
        protected virtual float GroundLevel { get { return 1f; } }

        bool isDead = false;
        bool isHit  = false;
        bool isShot = false;

        protected override void Start()
        {
            isDead = false;

            // Without an inspector reference, the parts manager is looked up by its scene path.
            if (partsManager == null)
            {
                partsManager = UiUtil.Find("MissionNPC:TankParts").GetComponent<TankPartsManager>();
            }
        }
        public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
        {
            // Point times on the timeline are relative to tlo.StartTime, so everything below works
            // in local frames.
            int localTime = time - tlo.StartTime;
            if (Application.isPlaying)
            {
                var pto = tlo.GetPointAtTime(localTime);
                if (pto is InterpObject)
                {
                    var io = (InterpObject)pto;
                    // Frames left until the interpolation section ends.
                    int localTime1 = io.EndTime - localTime;
                    Vector3 position1 = Vector3.zero;
                    Quaternion rotation1 = Quaternion.identity;
                    // Pose one frame past the end of the section, used as the target the tank
                    // closes in on.
                    GetPositionAndRotation(tlo, tlo.StartTime + io.EndTime + 1, fieldMtx, out position1, out rotation1);
                    // Each call covers 1/(frames left) of the gap from the current transform, so
                    // the tank arrives when the section ends; with 4 frames left it moves a
                    // quarter of the way, and at 0 it snaps to the target.
                    if (localTime1 == 0)
                        position = position1;
                    else
                        position = Vector3.Lerp(transform.position, position1, 1f / localTime1);
                    // Faces along the movement this frame, keeping the up direction of the target
                    // pose; without movement it takes the target rotation.
                    rotation = position != transform.position ? Quaternion.LookRotation(position - transform.position, rotation1 * Vector3.up) : rotation1;
                    UpdateAnimator(tlo, localTime, position, rotation);
                    return;
                }
            }

            // A pose already cached on the timeline skips all ground raycasts.
            if (tlo.GetCachedPositionAndRotation(localTime, out position, out rotation))
            {
                if (Application.isPlaying)
                {
                    UpdateAnimator(tlo, localTime, position, rotation);
                }
                return;
            }

            var pt = tlo.GetPointAtTime(localTime);
            if (pt is RepeatObject)
            {
                var repeat = (RepeatObject)pt;
                // Inside a repeat section the time is mapped back into the repeated span before
                // sampling.
                localTime = repeat.GetRepeadtLocalTime(localTime);
            }

            if (!Application.isPlaying)
            {
                // In edit mode the timeline can change between calls, so the ground-path cache is
                // dropped when the timeline's modification number or hash no longer matches.
                if (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash)
                {
                    pList = null;
                    normalList = null;
                    lengthList = null;
                    groundPathLength = -1f;
                    tloHash = 0;
                }
            }

            JumpObject jo = null;
            StayPointObject spto = null;
            // Picks the first jump point and the first stay point whose inclusive local span
            // contains localTime.
            foreach (var item in tlo.Points)
            {
                if (jo == null && item is JumpObject && localTime >= item.StartTime && localTime <= item.EndTime)
                {
                    jo = (JumpObject)item;
                }
                if (spto == null && item is StayPointObject && localTime >= item.StartTime && localTime <= item.EndTime)
                {
                    spto = (StayPointObject)item;
                }
            }

            if (spto != null)
            {
                // While staying, the pose is sampled one frame before and one frame after the
                // stay, so the tank keeps the place and heading of the movement on either side.
                GetPositionAtTime(tlo, spto.StartTime - 1, spto.EndTime + 1, fieldMtx, out position, out rotation);
            }
            else
            {
                // Otherwise it samples five frames back and five ahead; the pose is their
                // midpoint, facing from the earlier sample to the later one, which smooths the
                // heading through corners.
                GetPositionAtTime(tlo, localTime - 5, localTime + 5, fieldMtx, out position, out rotation);
            }

            if (Application.isPlaying)
            {
                UpdateAnimator(tlo, localTime, position, rotation);
            }
        }

        /// <summary>
        /// Blends two sampled times into one pose: the midpoint position and a heading from the
        /// first sample to the second, with up taken from the averaged normal and refined by a
        /// short raycast.
        /// </summary>
        private void GetPositionAtTime(TimeLineObject tlo, int localTime, int localTime2, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
        {
            Vector3 normal1;

            position = GetPositionAtTime(tlo, localTime, fieldMtx, out normal1, out rotation);

            // Vector3.zero is what the sampler returns when the timeline has no position points;
            // it is passed on so that UpdateObject leaves the transform alone.
            if (position == Vector3.zero)
            {
                return;
            }
            Vector3 normal2;
            // This call overwrites rotation, which is set again below in either branch.
            Vector3 position2 = GetPositionAtTime(tlo, localTime2, fieldMtx, out normal2, out rotation);

            if (position2 != position)
            {
                Vector3 normal = Vector3.Lerp(normal1, normal2, 0.5f);
                rotation = Quaternion.LookRotation(position2 - position, normal);
                // Local up of the provisional heading, used as the raycast axis.
                Vector3 rayDir = rotation * Vector3.up;

                RaycastHit hitInfo;
                // Casts from one unit above toward the ground, within two units, against stage
                // layers; on a miss it casts upward from one unit below against every layer, and
                // the normal of the first hit replaces the averaged up.
                if (Physics.Raycast(position + rayDir, rayDir * -1f, out hitInfo, 2.0f, CollisionUtil.StageMask))
                {
                    rotation = Quaternion.LookRotation(position2 - position, hitInfo.normal);
                }
                else if (Physics.Raycast(position - rayDir, rayDir, out hitInfo, 2.0f))
                {
                    rotation = Quaternion.LookRotation(position2 - position, hitInfo.normal);
                }
                position = Vector3.Lerp(position, position2, 0.5f);
            }
            else
            {
                // When both samples sit at the same place there is no heading; a single
                // rotation-enabled point supplies it, and otherwise the tank keeps its current
                // rotation.
                var rotationPoints = tlo.GetTimeObjects<PointObject>(i => i.RotationEnabled);
                if (rotationPoints.Length == 1)
                {
                    rotation = Quaternion.Euler(rotationPoints[0].Rotation);
                }
                else
                {
                    rotation = transform.rotation;
                }
            }
        }


        /// <summary>
        /// 時間から位置を求める
        /// </summary>
        /// <param name="tlo"></param>
        /// <param name="localTime"></param>
        /// <param name="fieldMtx"></param>
        /// <param name="up"></param>
        /// <param name="rotation"></param>
        /// <returns></returns>
        private Vector3 GetPositionAtTime(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx, out Vector3 up, out Quaternion rotation)
        {
            var points = tlo.GetPositionObjects();
            if (points.Length == 0)
            {
                up = Vector3.up;
                rotation = Quaternion.identity;
                return Vector3.zero;
            }

            int index1, index2;
            // The indices bracket localTime between two position points; -1 on either side falls
            // back to the interpolated path projected onto the ground.
            tlo.GetNearstPoints(points, localTime, out index1, out index2);
            if (index1 == -1 || index2 == -1)
            {
                rotation = Quaternion.identity;
                return GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
            }
            int tagTime1 = points[index1].EndTime;
            // Until the first point's end, the interpolated position is projected directly and the
            // tank faces from the first point toward the second.
            if (localTime <= tagTime1)
            {
                var position = GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
                if (points[index2].Position != points[index1].Position)
                {
                    rotation = Quaternion.LookRotation(points[index2].Position - points[index1].Position, up);
                }
                else
                {
                    rotation = Quaternion.Euler(points[index1].Rotation);
                }
                return position;
            }

            // Length in frames of the gap between the first point's end and the second point's
            // start.
            int tagTime2 = points[index2].StartTime - tagTime1;

            // Rebuilds the cache when the timeline changed, no cache exists, the gap length
            // differs or the gap starts elsewhere; groundPathLength is tested before pList.Length
            // so that a null array is never read.
            if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0 || pList.Length != tagTime2 + 1 || groundPathStartTime != tagTime1)
            {
                groundPathStartTime = tagTime1;
                tloHash = tlo.GetHashCode();
                modifiedNo = tlo.ModifiedNo;
                pList = new Vector3[tagTime2 + 1];
                normalList = new Vector3[tagTime2 + 1];
                lengthList = new float[tagTime2 + 1];
                groundPathLength = 0.0f;

                // Projects every frame of the gap onto the ground and adds up the distances
                // between consecutive samples.
                for (int i = 0; i <= tagTime2; i++)
                {
                    pList[i] = GetPositionOnGround(tlo.InterpPosition(i + tagTime1, fieldMtx), tlo.InterpRotation(i + tagTime1, fieldMtx), out normalList[i]);
                    if (i != 0)
                    {
                        groundPathLength += Vector3.Distance(pList[i], pList[i - 1]);
                        lengthList[i] = groundPathLength;
                    }
                }
            }

            // Arc length the tank should have covered: the elapsed fraction of the gap times the
            // total length, which keeps ground speed constant however the interpolation spaced the
            // samples. With a 3-frame gap, lengths {0, 2, 5, 9} and 2 frames elapsed, this gives 9
            // * 2 / 3 = 6.
            float length = lengthList[tagTime2] * (localTime - tagTime1) / tagTime2;

            // Finds the segment that holds length: the first index whose cumulative length exceeds
            // it, minus one, or the last segment if none does. For 6 and {0, 2, 5, 9} the loop
            // ends at index 2, the segment from 5 to 9.
            int index = 0;
            for (; index < tagTime2 - 1; index++)
            {
                if (length < lengthList[index])
                {
                    index--;
                    break;
                }
            }

            float t = 0.0f;
            // A zero-length segment keeps t at 0; otherwise t is the fraction within the segment,
            // (6 - 5) / (9 - 5) = 0.25 in the example.
            if (lengthList[index + 1] != lengthList[index])
            {
                t = (length - lengthList[index]) / (lengthList[index + 1] - lengthList[index]);
            }
            // Up is blended between the segment's two normals by the same fraction as the
            // position.
            up = Vector3.Lerp(normalList[index], normalList[index + 1], t).normalized;
            if (points[index2].Position != points[index1].Position)
            {
                rotation = Quaternion.LookRotation(points[index2].Position - points[index1].Position, up);
            }
            else
            {
                rotation = Quaternion.Euler(points[index2].Rotation);
            }
            return Vector3.Lerp(pList[index], pList[index + 1], t);
        }

        /// <summary>
        /// 平面の力を重力方向に力に変換
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="normal"></param>
        /// <returns></returns>
        private Vector3 GetPositionOnGround(Vector3 position, Vector3 rotation, out Vector3 normal)
        {
            // The interpolated Euler rotation defines gravity as its local down, so the ground is
            // searched along the path's own down axis.
            Quaternion rot = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
            Vector3 vGravity = rot * Vector3.down;

            RaycastHit hit;
            // Casts up to 10000 units against stage layers; on a hit the result sits GroundLevel
            // above the hit point along its normal, and on a miss the input position comes back
            // with world up as the normal.
            if (Physics.Raycast(position, vGravity, out hit, 10000, CollisionUtil.StageMask))
            {
                normal = hit.normal;
                return hit.point + hit.normal * GroundLevel;
            }

            normal = Vector3.up;

            return position;
        }

        private bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            bool flag1 = Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);

            return flag1;
        }
        public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
        {
            var tlo = tloBase as TimeLineObject;
            if (tlo == null)
            {
                return;
            }

            Vector3 p;
            Quaternion r;
            GetPositionAndRotation(tlo, time, fieldMtx, out p, out r);
            // A NaN or zero position leaves the transform untouched, because zero is the samplers'
            // result when there is no path.
            if (!float.IsNaN(p.x) && p != Vector3.zero)
            {
                transform.position = p;
                transform.rotation = r;
            }
        }

        public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
        {
            var tlo = tloBase as TimeLineObject;
            int nextTime = toTime;

            if (tlo == null)
                return nextTime;

            // A dead tank emits nothing more.
            if (isDead)
                return nextTime;

            // Repeat中のRepeat処理
            foreach (var item in tlo.Points)
            {
                if (item is RepeatObject)
                {
                    var repeat = (RepeatObject)item;
                    int lFromTime   = fromTime - tlo.StartTime;
                    int lToTime     = toTime - tlo.StartTime;
                    // If either end of the window, in local time, lies inside a repeat, the whole
                    // window is shifted by the repeat's time offset and emitted from there, and
                    // shot and explosion points are not checked. With StartTime 1000 and a repeat
                    // that maps local 250 to 150, the window 1250–1260 is emitted as 1150–1160.
                    if (lFromTime >= repeat.StartTime && lFromTime <= repeat.EndTime || lToTime >= repeat.StartTime && lToTime <= repeat.EndTime)
                    {
                        int dt = repeat.GetRepeadtLocalTime(lFromTime) - lFromTime;
                        int lFromTime2 = fromTime + dt;
                        int lToTime2   = toTime + dt;
                        base.EmitObjects(tlo, lFromTime2, lToTime2);
                        return nextTime;
                    }
                }
            }

            foreach (var item in tlo.Points)
            {
                // 射撃モーション
                if (item is TankShotPointObject)
                {
                    // Point start times are local, so they are converted to absolute time for the
                    // inclusive window check.
                    int tagLocalTime = tlo.StartTime + item.StartTime;

                    if (tagLocalTime >= fromTime && tagLocalTime <= toTime)
                    {
                        // isShot reaches the animator on the next update and is cleared there.
                        isShot = true;
                        StartCoroutine(this.GetComponent<TankShot>().Shot());
                    }
                }

                // 爆発モーション
                if (item is TankExplosionPoint)
                {
                    int tagLocalTime = tlo.StartTime + item.StartTime;

                    if (tagLocalTime >= fromTime && tagLocalTime <= toTime)
                    {
                        Explosion(((TankExplosionPoint)item).DestroyFlag);
                    }
                }
            }

            return base.EmitObjects(tlo, fromTime, toTime);
        }

        void OnEnable()
        {
            // A zero previous position makes the next animator update report no speed.
            prevPosition = Vector3.zero;

            particle.Stop();

            InitAnimator();
        }

        private void InitAnimator()
        {
            // Runs once: the animator and all parameter hashes are set together while animator is
            // still null.
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>();
                prevPosition = Vector3.zero;
                animatorIdDir = Animator.StringToHash("Dir");
                animatorIdIsShot = Animator.StringToHash("IsShot");
                animatorIdIsLeft_90 = Animator.StringToHash("IsLeft_90");
                animatorIdIsLeft_45 = Animator.StringToHash("IsLeft_45");
                animatorIdIsRight_90 = Animator.StringToHash("IsRight_90");
                animatorIdIsRight_45 = Animator.StringToHash("IsRight_45");
                animatorIdHorizontalDir = Animator.StringToHash("HorizontalDir");
            }
        }

        /// <summary>
        /// Animatorを更新
        /// </summary>
        /// <param name="localTime"></param>
        /// <param name="position"></param>
        private void UpdateAnimator(TimeLineObject tlo, int localTime, Vector3 position, Quaternion rotation)
        {
            // Inactive or dead tanks leave the animator as it is.
            if (!IsActive || isDead || !gameObject.activeSelf)
                return;

            gameObject.SetActive(true);

            InitAnimator();

            if (shotManager == null)
            {
                shotManager = GetComponentInParent<EnemyShotManager>();
            }

            var pto = tlo.GetPointAtTime(localTime);
            if (pto is RepeatObject)
            {
                var repeat = (RepeatObject)pto;
                localTime = repeat.GetRepeadtLocalTime(localTime);
                pto = tlo.GetPointAtTime(localTime);
            }

            // The turn flags start false on every call, so each stays set only while a matching
            // turn point is current.
            bool isLeft90 = false;
            bool isleft45 = false;
            bool isright90 = false;
            bool isright45 = false;

            TankTimeLineObject ttlo = null;
            if (pto != null)
            {
                if (pto is TankTimeLineObject)
                {
                    // AnimetionOn
                    ttlo = (TankTimeLineObject)pto;
                    switch (ttlo.RotationAnimType)
                    {
                        case TankTimeLineObject.RotationAnimTypes.Left_90: isLeft90 = true; break;
                        case TankTimeLineObject.RotationAnimTypes.Left_45: isleft45 = true; break;
                        case TankTimeLineObject.RotationAnimTypes.Right_90: isright90 = true; break;
                        case TankTimeLineObject.RotationAnimTypes.Right_45: isright45 = true; break;
                    }
                }

                if (pto is TankTurnObject)
                {
                    var ptt = (TankTurnObject)pto;
                    switch (ptt.RotationAnimType)
                    {
                        case TankTurnObject.RotationAnimTypes.Left_90: isLeft90 = true; break;
                        case TankTurnObject.RotationAnimTypes.Left_45: isleft45 = true; break;
                        case TankTurnObject.RotationAnimTypes.Right_90: isright90 = true; break;
                        case TankTurnObject.RotationAnimTypes.Right_45: isright45 = true; break;
                    }
                }

                if (pto is TankCannonDirObject)
                {
                    var tdpto = (TankCannonDirObject)pto;
                    // Cannon direction is interpolated linearly over the point's span; with
                    // StartDir 0, EndDir 90, StartTime 100, TimeLength 30 and localTime 110 it is
                    // 30.
                    float horizontalDir = tdpto.StartDir + (tdpto.EndDir - tdpto.StartDir) * (localTime - tdpto.StartTime) / tdpto.TimeLength;
                    animator.SetFloat(animatorIdHorizontalDir, horizontalDir);
                }
            }

            // 戦車の速度
            float speed = 0.0f;

            // Speed in units per second since the previous update; a zero position on either side
            // counts as no sample, and an infinite value from a zero deltaTime is treated as 0.
            if(prevPosition != Vector3.zero && position != Vector3.zero) {
              speed = Vector3.Distance(prevPosition, position) / Time.deltaTime;

              if (float.IsInfinity(speed)) speed = 0.0f;
            }

            // 現在のステート情報を取得
            AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);

            float playSpeed = 1.0f;

            // Only the Walk state is rescaled to ground speed; any other state, or a nearly
            // stationary tank, plays at rate 1.
            if (currentState.IsName("Walk") && speed > 0.01f) {
              playSpeed = speed / WalkAnimationSpeed;
            }

            animator.speed = playSpeed;

            // 本体に対しての相対方向
            Vector3 mdir = transform.worldToLocalMatrix.MultiplyVector(prevRotation * Vector3.forward);
            float dir = MathUtil.Get2DAngle(mdir.x, mdir.z) + 180f;
            dir = MathUtil.Clamp(dir, -1f, 1f);
            animator.SetFloat(animatorIdDir, dir);
            animator.SetBool(animatorIdIsShot, isShot);
            animator.SetBool(animatorIdIsLeft_90, isLeft90);
            animator.SetBool(animatorIdIsLeft_45, isleft45);
            animator.SetBool(animatorIdIsRight_90, isright90);
            animator.SetBool(animatorIdIsRight_45, isright45);

            // Stores the transform's pose as it stands during this call; the next call measures
            // speed and turning against it.
            prevPosition = transform.position;
            prevRotation = transform.rotation;
            isShot  = false;
        }

        void OnCollisionEnter(Collision coll)
        {
            // Touching an object on the Enemy layer destroys the tank, and its debris is set to
            // disappear.
            if (coll.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                Explosion(true);
            }
        }

        void Explosion(bool destroyFlag) {
            // Setting isDead first stops further emission and animator updates.
            isDead = true;
            particle.Play();
            GetComponent<BoxCollider>().enabled = false;
            tankPart.SetActive(false);

            if (partsManager != null)
            {
                // Random launch force, sideways between -10 and 10 and upward between 10 and 20;
                // the debris takes the body's material.
                Vector3 force = new Vector3(
                    UnityEngine.Random.Range(-10f, 10f),
                    UnityEngine.Random.Range(10f, 20f),
                    UnityEngine.Random.Range(-10f, 10f)
                    );
                partsManager.CreateParts(transform.position, transform.rotation, force, tankPart.GetComponent<Renderer>().material, destroyFlag);
            }
        }
    }
}
