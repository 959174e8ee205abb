/*
 * Moves a citizen along its timeline and keeps it on the stage ground by raycasting down from
 * interpolated waypoints. It also drives the citizen's Animator from the start animation type,
 * turnover points and measured speed. GetPositionAndRotation picks how the pose is found. In play
 * mode, an interpolation point steers the transform toward the pose that follows it. Otherwise the
 * timeline's cached poses are used, or the ground positions sampled before and after the time are
 * averaged. Each segment between waypoints is resampled once per frame and indexed by distance
 * walked. UpdateAnimator also runs quest contact checks that can mark the citizen as hit.
 */
using UnityEngine;

namespace ShootingEngine {
    /// <summary>
    /// CitizenTimeLineObject のビヘイビアです。
    /// </summary>
    [DisallowMultipleComponent]
    public class CitizenObject : MoveObject {

        public enum SexTypes {
            None,
            Man,
            Wonam
        }

        [SerializeField]
        private SexTypes sexType;

        public SexTypes SexType {
            get {
                return this.sexType;
            }
            set {
                this.sexType = value;
            }
        }

        private const float moveSpeed = 5.0f;

        private const int nextPositionFrames = 10;

        private Animator animator;
        private EnemyShotManager shotManager;

        /// <summary>
        /// Speed at which the move animations play at normal rate; UpdateAnimator divides the
        /// measured speed by it, so 1.5 units/s plays at 0.5.
        /// </summary>
        protected virtual int WalkAnimationSpeed {
            get {
                return 3;
            }
        }

        /// <summary>
        /// Height added along the hit normal above the ground point.
        /// </summary>
        protected virtual float GroundLevel {
            get {
                return 0f;
            }
        }

        /// <summary>
        /// Last position and facing given to the animator, used for the speed and the Dir
        /// parameter; a zero prevPosition means there is no earlier sample.
        /// </summary>
        private Vector3 prevPosition;
        private Quaternion prevRotation;

        private int animatorIdDir;
        private int animatorIdMoveSpeed;
        private int animatorIdIsRun;
        private int animatorIdIsFrighten;
        private int animatorIdIsTurnoverBegin;
        private int animatorIdIsTurnoverEnd;
        private int animatorIdIsEndFronBegin;
        private int animatorIdIsSurroundings;
        private int animatorIdIsRescue;
        /// <summary>
        /// tloHash and modifiedNo record which timeline the ground cache was built from; in the
        /// editor, a change to either one clears the cache.
        /// </summary>
        private int tloHash;
        private int modifiedNo;
        /// <summary>
        /// Total ground distance of the cached segment; a negative value means no cache exists.
        /// </summary>
        private float groundPathLength = -1f;
        private int cachedWayPointEndTime;
        /// <summary>
        /// pList, normalList and lengthList hold one ground point, normal and cumulative distance
        /// per frame of the cached segment, with index 0 at the begin waypoint's end time.
        /// </summary>
        private Vector3[] pList;
        private Vector3[] normalList;
        private float[] lengthList;

        [SerializeField]
        private GameObject helpImage;

        private bool isHit;

        /// <summary>
        /// Hit flags and directions for the four horizontal probes in Ray; they are refilled on
        /// each call.
        /// </summary>
        private bool[] isHitTable = new bool[4];

        private Vector3[] vecTable = new Vector3[4];

        /// <summary>
        /// A citizen reached by the player stops being active, so UpdateObject and UpdateAnimator
        /// skip it until OnEnable clears the flag.
        /// </summary>
        public override bool IsActive => !Hitted;

        private bool Hitted;

        /// <summary>
        /// True while GetPositionAndRotation calls itself for a look-ahead pose, so that inner call
        /// does not touch the animator.
        /// </summary>
        private bool skipAnimator;

        public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation) {
            var localTime = time - tlo.StartTime;

            if (Application.isPlaying) {
                var point = tlo.GetPointAtTime(localTime);
                // In play mode, an interpolation point steers the citizen. The pose one frame
                // after the point ends is computed, and the transform moves that fraction of the
                // remaining distance; with 4 frames left it moves a quarter of the way, so it
                // arrives on the last frame.
                if (point is InterpObject) {
                    var io = (InterpObject)point;
                    var nextPosition = Vector3.zero;
                    var nextRotation = Quaternion.identity;
                    // The caller's skipAnimator value is saved and restored, so nested calls do
                    // not clear it.
                    bool outerSkipAnimator = skipAnimator;
                    skipAnimator = true;
                    GetPositionAndRotation(tlo, tlo.StartTime + io.EndTime + 1, fieldMtx, out nextPosition, out nextRotation);
                    skipAnimator = outerSkipAnimator;

                    if (localTime == io.EndTime) {
                        position = nextPosition;
                    } else {
                        position = Vector3.Lerp(transform.position, nextPosition, 1.0f / (io.EndTime - localTime));
                    }

                    var lookVec = position - transform.position;
                    // Faces the direction of travel, using the upcoming pose's up vector; if the
                    // citizen has not moved, the current facing is kept.
                    rotation = lookVec != Vector3.zero ? Quaternion.LookRotation(lookVec, nextRotation * Vector3.up) : transform.rotation;
                    UpdateAnimator(tlo, localTime, position, rotation);
                    return;
                } 
            }

            // Poses that the timeline has already computed take precedence over sampling the
            // ground.
            if (tlo.GetCachedPositionAndRotation(localTime, out position, out rotation)) {
                if (Application.isPlaying) { 
                    UpdateAnimator(tlo, localTime, position, rotation);
                }
                return;
            }

            var point2 = tlo.GetPointAtTime(localTime);
            // A repeat point maps the time back into its repeated range before sampling.
            if (point2 is RepeatObject) {
                RepeatObject repeat = (RepeatObject)point2;
                localTime = repeat.GetRepeadtLocalTime(localTime);
            }

            if (Application.isPlaying == false) {
                // Timelines can be edited in the editor, so the ground cache is dropped when its
                // revision number or identity changes.
                if (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash) {
                    pList = null;
                    normalList = null;
                    lengthList = null;
                    groundPathLength = -1f;
                    tloHash = 0;
                }
            }

            // Only the first stay point that covers the time is used.
            StayPointObject stayPoint = null;
            foreach (var i in tlo.Points) {
                if (stayPoint == null && (i is StayPointObject) && (localTime >= i.StartTime) && (localTime <= i.EndTime)) {
                    stayPoint = (StayPointObject)i;
                }
            }

            if (stayPoint != null) {
                // The samples one frame before and one frame after the stay are the same for its
                // whole duration, so the citizen holds still.
                GetPositionAtTime(tlo, stayPoint.StartTime - 1, stayPoint.EndTime + 1, fieldMtx, out position, out rotation);
            } else {
                // Otherwise it samples 5 frames on each side, which smooths the midpoint and the
                // facing along the path.
                GetPositionAtTime(tlo, localTime - 5, localTime + 5, fieldMtx, out position, out rotation);
            }

            if (Application.isPlaying) {
                UpdateAnimator(tlo, localTime, position, rotation);
            }
        }

        private void GetPositionAtTime(TimeLineObject tlo, int localTime, int localTime2, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation) {

            // Averages the ground positions at two times and faces from the first toward the
            // second.
            var position1 = GetPositionAtTime(tlo, localTime, fieldMtx, out var normal1, out rotation);
            position = position1;
            // A zero first position means no position and is returned unchanged; UpdateObject then
            // leaves the transform where it is.
            if (position1 == Vector3.zero) {
                return;
            }

            var position2 = GetPositionAtTime(tlo, localTime2, fieldMtx, out var normal2, out rotation);
            if (position2 != position1) {
                // The up vector starts as the mean of the two ground normals. If a 2-unit ray
                // crossing the first point along that axis hits something, the hit's surface
                // normal replaces it; the first ray is limited to stage layers and the second is
                // not.
                var normal = Vector3.Lerp(normal1, normal2, 0.5f);
                rotation = Quaternion.LookRotation(position2 - position1, normal);

                // Ray is normal
                var right = rotation * Vector3.up;
                if (Physics.Raycast(position1 + right, right * -1f, out var hit, 2f, CollisionUtil.StageMask)) {
                    rotation = Quaternion.LookRotation(position2 - position1, hit.normal);
                } else if (Physics.Raycast(position1 - right, right, out hit, 2f)) {
                    rotation = Quaternion.LookRotation(position2 - position1, hit.normal);
                }

                position = Vector3.Lerp(position1, position2, 0.5f);
            } else {
                // With no movement, a single rotation-enabled point supplies the facing; otherwise
                // the current transform rotation is kept.
                var pos = tlo.GetTimeObjects<PointObject>(i => i.RotationEnabled);
                if (pos.Length == 1) {
                    rotation = Quaternion.Euler(pos[0].Rotation);
                } else {
                    rotation = transform.rotation;
                }
            }
        }

        /// <summary>
        /// Returns the ground position for one time along the waypoint path and returns its ground
        /// normal through up.
        /// </summary>
        private Vector3 GetPositionAtTime(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx, out Vector3 up, out Quaternion rotation) {
            var points = tlo.GetPositionObjects();
            // With no waypoints it returns zero, which callers treat as no position.
            if (points.Length == 0) {
                up = Vector3.up;
                rotation = Quaternion.identity;
                return Vector3.zero;
            }

            tlo.GetNearstPoints(points, localTime, out var beginIndex, out var endIndex, false);
            // Outside the waypoint range, the interpolated position is dropped straight onto the
            // ground.
            if (beginIndex == -1 || endIndex == -1) {
                rotation = Quaternion.identity;
                return GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
            }

            var wayPointEndTime = points[beginIndex].EndTime;
            // While the time is inside the begin waypoint's span, the position comes from
            // interpolation and the facing points from the begin waypoint toward the end waypoint.
            if (localTime <= wayPointEndTime) {
                var position = GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
                if (points[endIndex].Position != points[beginIndex].Position) {
                    rotation = Quaternion.LookRotation(points[endIndex].Position - points[beginIndex].Position, up);
                } else {
                    rotation = Quaternion.Euler(points[beginIndex].Rotation);
                }
                return position;
            }

            // The segment runs from the begin waypoint's end time to the end waypoint's start
            // time; 30 to 40 gives 10 frames and 11 samples.
            int localTime2 = points[endIndex].StartTime;
            int pointTimeLength = localTime2 - wayPointEndTime;

            // Rebuilds the per-frame ground samples and cumulative distances for the segment
            // between two waypoints when the timeline, segment start or segment length changes; pList is null
            // only when groundPathLength is negative, which the earlier test catches.
            if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0f || pList.Length != (pointTimeLength + 1) || cachedWayPointEndTime != wayPointEndTime) {
                tloHash = tlo.GetHashCode();
                cachedWayPointEndTime = wayPointEndTime;

                modifiedNo = tlo.ModifiedNo;
                pList = new Vector3[pointTimeLength + 1];
                normalList = new Vector3[pointTimeLength + 1];
                lengthList = new float[pointTimeLength + 1];

                groundPathLength = 0f;
                for (int i = 0; i <= pointTimeLength; ++i) {
                    pList[i] = GetPositionOnGround(tlo.InterpPosition(i + wayPointEndTime, fieldMtx), tlo.InterpRotation(i + wayPointEndTime, fieldMtx), out normalList[i]);

                    // lengthList[0] stays 0, so each entry is the distance walked from the segment
                    // start.
                    if (i != 0) {
                        groundPathLength += Vector3.Distance(pList[i], pList[i - 1]);
                        lengthList[i] = groundPathLength;
                    }
                }
            }

            // Maps elapsed frames to distance along the ground so speed stays even over bumps;
            // e.g. total 20 over 10 frames, at frame 5 pathPos is 10.
            var pathPos = lengthList[pointTimeLength] * (localTime - wayPointEndTime) / pointTimeLength;

            // Finds the sample pair around pathPos, or uses the last pair if none is found. With
            // lengths 0, 3, 7, 10, 12 and pathPos 5, the first length above 5 is at index 2, so
            // index becomes 1 and k is (5 - 3) / (7 - 3) = 0.5.
            int index = 0;
            for (; index < pointTimeLength - 1; ++index) {
                if (pathPos < lengthList[index]) {
                    index--;
                    break;
                }
            }

            float k = 0;
            // Equal neighbouring lengths, where the ground point did not move, leave k at 0
            // instead of dividing by zero.
            if (lengthList[index + 1] != lengthList[index]) {
                k = (pathPos - lengthList[index]) / (lengthList[index + 1] - lengthList[index]);
            }

            up = Vector3.Lerp(normalList[index], normalList[index + 1], k).normalized;

            if (points[endIndex].Position != points[beginIndex].Position) {
                rotation = Quaternion.LookRotation(points[endIndex].Position - points[beginIndex].Position, up);
            } else {
                rotation = Quaternion.Euler(points[endIndex].Rotation);
            }
            return Vector3.Lerp(pList[index], pList[index + 1], k);
        }

        /// <summary>
        /// Casts a ray along the waypoint's rotated down axis, up to 10000 units, against stage
        /// layers. On a hit it returns the point raised by GroundLevel along the normal; otherwise
        /// it returns the input position with an upward normal.
        /// </summary>
        private Vector3 GetPositionOnGround(Vector3 position, Vector3 rotation, out Vector3 normal) {
            var rot = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
            var direction = rot * Vector3.down;

            if (Physics.Raycast(position, direction, out var hit, 10000f, CollisionUtil.StageMask)) {
                normal = hit.normal;
                return hit.point + hit.normal * GroundLevel;
            }

            normal = Vector3.up;
            return position;
        }

        private bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {


            return Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx) {
            var tlo = tloBase as TimeLineObject;
            if (tlo == null || IsActive == false) {
                return;
            }

            GetPositionAndRotation(tlo, time, fieldMtx, out var position, out var rotation);

            //Update Position and Rotation.
            if (!float.IsNaN(position.x) && position != Vector3.zero) {
                transform.position = position;
                transform.rotation = rotation;
            }

            // In quest 1000, a help image follows the citizen on screen, 2.5 units above it, until
            // the citizen is hit or deactivated.
            if (QuestSelectMenuViewModel.questFlag) {
                if (QuestSelectMenuViewModel.questData.Id == 1000) {

                    if (!Hitted && gameObject.activeSelf) {
                        helpImage.SetActive(true);

                        if (!helpImage.GetComponent<Animation>().IsPlaying("HelpImageAnimation")) {
                            helpImage.GetComponent<Animation>().Play("HelpImageAnimation");
                        }

                        RectTransform helpScreenPosition = helpImage.GetComponent<RectTransform>();
                        Camera camera = UiUtil.FindComponent<Camera>("MissionCommon:Camera");
                        helpScreenPosition.position = RectTransformUtility.WorldToScreenPoint(camera, transform.position + Vector3.up * 2.5f);
                    } else {
                        helpImage.SetActive(false);
                    }
                }
            }
        }

        public override void Awake() {
            Hitted = false;
            // helpImage must be assigned, because this line and UpdateObject use it directly.
            helpImage.SetActive(false);
        }

        /// <summary>
        /// Re-enabling clears the hit state and reactivates every child that Ray hid on a hit.
        /// </summary>
        private void OnEnable() {
            InitAnimator();
            Hitted = false;

            for (int i = 0; i < transform.childCount; ++i) {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The parameter name hashes are computed only when the animator is first fetched, so this
        /// runs once per instance.
        /// </summary>
        private void InitAnimator() {
            if (animator == null) {
                animator = GetComponent<Animator>();
                prevPosition = Vector3.zero;

                animatorIdDir = Animator.StringToHash("Dir");
                animatorIdMoveSpeed = Animator.StringToHash("MoveSpeed");
                animatorIdIsRun = Animator.StringToHash("IsRun");
                animatorIdIsFrighten = Animator.StringToHash("IsFrighten");
                animatorIdIsTurnoverBegin = Animator.StringToHash("IsTurnoverBegin");
                animatorIdIsTurnoverEnd = Animator.StringToHash("IsTurnoverEnd");
                animatorIdIsEndFronBegin = Animator.StringToHash("IsEndFromBegin");
                animatorIdIsSurroundings = Animator.StringToHash("IsSurroundings");
                animatorIdIsRescue = Animator.StringToHash("IsRescue");
            }
        }

        /// <summary>
        /// Plays each voice point whose absolute start time falls in fromTime..toTime, both ends
        /// included. It uses the single ID when that parses and otherwise a random pick from the
        /// list. Both return paths report toTime.
        /// </summary>
        public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime) {
            var tlo = tloBase as TimeLineObject;
            if (tlo == null) {
                return toTime;
            }

            foreach (var i in tlo.Points) {
                if (i is OtherVoiceObject) {
                    OtherVoiceObject ev = i as OtherVoiceObject;
                    int localStartTime = tlo.StartTime + i.StartTime;
                    if (localStartTime >= fromTime && localStartTime <= toTime) {
                        if (ev.SoundId != 0) {
                            SingletonMonoBehaviour<SoundManager>.Instance.Play(ev.SoundId);
                        } else {
                            SingletonMonoBehaviour<SoundManager>.Instance.Play(ev.SoundIds);
                        }
                    }
                }
            }

            return toTime;
        }

        private void UpdateAnimator(TimeLineObject tlo, int localTime, Vector3 position, Quaternion rotation) {
            if (IsActive == false || skipAnimator) {
                return;
            }

            // The quest contact checks run before the timeline type test, so they apply to any
            // timeline while the citizen is active.
            Ray();

            var tlo2 = tlo as CitizenTimeLineObject;
            if (tlo2 == null) {
                return;
            }

            gameObject.SetActive(true);

            var point = tlo.GetPointAtTime(localTime);
            // The point is read again after the repeat mapping, so turnover flags come from the
            // repeated point.
            if (point is RepeatObject) {
                RepeatObject repeat = (RepeatObject)point;
                localTime = repeat.GetRepeadtLocalTime(localTime);
                point = tlo.GetPointAtTime(localTime);
            }

            bool isRun = false;
            bool isFrighten = false;
            bool isTurnoverBegin = false;
            bool isTurnoverEnd = false;
            bool isEndFromBegin = false;
            bool isSurroundings = false;
            bool isRescue = false;

            // StartAnimType sets at most one start flag. A turnover point can add its own flag, so
            // its Frighten case can be true together with Run.
            if (tlo2.StartAnimType == CitizenTimeLineObject.StartAnimTypes.Run) {
                isRun = true;
            } else if (tlo2.StartAnimType == CitizenTimeLineObject.StartAnimTypes.Frighten) {
                isFrighten = true;
            } else if (tlo2.StartAnimType == CitizenTimeLineObject.StartAnimTypes.Surroundings) {
                isSurroundings = true;
            } else if (tlo2.StartAnimType == CitizenTimeLineObject.StartAnimTypes.Rescue) {
                isRescue = true;
            }

            if (point != null && (point is TurnoverObject)) {
                TurnoverObject to = (TurnoverObject)point;
                switch (to.AnimType) {
                    case ShootingEngine.AnimTypes.TurnoverBegin:
                        isTurnoverBegin = true;
                        break;
                    case ShootingEngine.AnimTypes.TurnoverEnd:
                        isTurnoverEnd = true;
                        break;
                    case ShootingEngine.AnimTypes.EndFromBegin:
                        isEndFromBegin = true;
                        break;
                    case ShootingEngine.AnimTypes.Frighten:
                        isFrighten = true;
                        break;
                }
            }

            //Update Animator Properties.
            float moveSpeed = 0f;
            // Speed is the distance since the last call divided by the frame time. It stays 0 on
            // the first sample, and an infinite result from a zero deltaTime becomes 0.
            if (prevPosition != Vector3.zero && position != Vector3.zero) {
                moveSpeed = Vector3.Distance(prevPosition, position) / Time.deltaTime;
                if (float.IsInfinity(moveSpeed)) {
                    moveSpeed = 0f;
                }
            }

            var current = animator.GetCurrentAnimatorStateInfo(0);
            float animationSpeed = 1f;
            // The move states play at measured speed divided by WalkAnimationSpeed, clamped to
            // 0..1; 6 units/s at 3 plays at full rate. Surroundings counts only above 0.01, and
            // other states play at 1.
            if ((current.IsName("Run") || current.IsName("Frighten") || (current.IsName("Surroundings") && moveSpeed > 0.01f))) {
                animationSpeed = (moveSpeed / WalkAnimationSpeed);
            }
            animationSpeed = Mathf.Clamp01(animationSpeed);
            animator.speed = animationSpeed;

            // Dir takes last frame's facing, expressed in the current local space, and clamps
            // MathUtil.Get2DAngle of it plus 180 to -1..1.
            var dirVec = transform.worldToLocalMatrix.MultiplyVector(prevRotation * Vector3.forward);
            var dir = MathUtil.Clamp(MathUtil.Get2DAngle(dirVec.x, dirVec.z)+180, -1f, 1f);

            animator.SetFloat(animatorIdDir, dir);
            animator.SetFloat(animatorIdMoveSpeed, moveSpeed);
            animator.SetBool(animatorIdIsRun, isRun);
            animator.SetBool(animatorIdIsFrighten, isFrighten);
            animator.SetBool(animatorIdIsTurnoverBegin, isTurnoverBegin);
            animator.SetBool(animatorIdIsTurnoverEnd, isTurnoverEnd);
            animator.SetBool(animatorIdIsEndFronBegin, isEndFromBegin);
            animator.SetBool(animatorIdIsSurroundings, isSurroundings);
            animator.SetBool(animatorIdIsRescue, isRescue);

            // The new position is stored for the next speed; the rotation is stored from the
            // transform, so it holds last frame's facing when the next call compares it.
            prevPosition = position;
            prevRotation = transform.rotation;
        }

        private void Ray() {
            //クエストなら
            if (QuestSelectMenuViewModel.questFlag) {
                if (QuestSelectMenuViewModel.questData.MainType == QuestStates.RescueQuest) {

                    // In rescue quests, a sphere the size of the citizen's x scale is cast from 1
                    // unit above it toward the main camera, with no distance limit. The first hit
                    // on an object tagged Player counts once: it hides the help image and
                    // children, plays a sound and adds to the quest count.
                    Camera camera = Camera.main;
                    float sr = transform.lossyScale.x * 1f;
                    Vector3 dir = camera.transform.position - transform.position;
                    float disToTarget = dir.magnitude;
                    Vector3 v = dir / disToTarget;

                    QuestGameStatus gameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
                    RaycastHit hitSphereRay;
                    bool isHitSphere = Physics.SphereCast(transform.position + Vector3.up , sr, v * disToTarget, out hitSphereRay);
                    if (isHitSphere && hitSphereRay.transform.tag == "Player" && !Hitted) {

                        Hitted = true;
                        helpImage.SetActive(false);

                        for (int i = 0; i < transform.childCount; ++i) {
                            transform.GetChild(i).gameObject.SetActive(false);
                        }
                        {
                            SingletonMonoBehaviour<SoundManager>.Instance.Play(2000413, null);
                        }
                        gameStatus.SendGameStateTaskMessage(CountQuestTaskMessages.AddCount, name, transform.position);
                    }
                }

                // In defense quest 1048, four 0.5-unit rays go from 2 units up along forward,
                // back, right and left. On each call, every ray that hits the Enemy layer plays a
                // sound and removes one from the count.
                if (QuestSelectMenuViewModel.questData.MainType == QuestStates.DefenseQuest && QuestSelectMenuViewModel.questData.Id == 1048) {
                    isHitTable[0] = isHitTable[1] = isHitTable[2] = isHitTable[3] = false;
                    vecTable[0] = transform.forward;
                    vecTable[1] = -transform.forward;
                    vecTable[2] = transform.right;
                    vecTable[3] = -transform.right;

                    for (int i = 0; i < isHitTable.Length; i++) {
                        isHitTable[i] = Physics.Raycast(transform.position + Vector3.up * 2f, vecTable[i], out var hit, 0.5f);
                        if (isHitTable[i] && hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
                            var gameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
                            SingletonMonoBehaviour<SoundManager>.Instance.Play(2000411, null);
                            gameStatus.SendGameStateTaskMessage(DefenseQuestTaskMessages.RemoveCount, 0);
                        }
                    }
                }
            }
        }
    }
}
