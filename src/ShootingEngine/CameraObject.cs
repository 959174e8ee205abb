/*
 * Drives a camera from a timeline by working out its position, aim, roll and field of view at a
 * given time. GetPositionAndRotation aims either at one or two active LookAt points, found by name
 * in the scene, or at the interpolated target of the camera points, or it falls back to the
 * interpolated rotation. UpdateObject letterboxes three scene cameras to 16:9 and runs the base
 * update. It then copies the resulting pose to an optional target with shake added, and sets both
 * cameras' field of view. GetLookAtWeight refills the lookAtObject and weight arrays that both of
 * those methods read afterwards, so it must run before they use them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ShootingEngine
{
    [DisallowMultipleComponent]
    public class CameraObject : MoveObject
    {
        /// <summary>
        /// Receives this object's pose plus shake on each update; a Camera on it gets the same
        /// field of view and culling mask.
        /// </summary>
        [SerializeField]
        Transform target;

        /// <summary>
        /// Holds at most two LookAt points active at the current time, refilled by each
        /// GetLookAtWeight call.
        /// </summary>
        LookAtObject[] lookAtObject = new LookAtObject[2];
        /// <summary>
        /// World positions resolved for each entry of lookAtObject, indexed the same way.
        /// </summary>
        Vector3[] lookAtPositon = new Vector3[2];
        /// <summary>
        /// Blend weights paired by index with lookAtObject.
        /// </summary>
        float[] weight = new float[2];

        Camera thisCamera;
        Camera targetCamera;

        public const float defaultFov = 40f;
        const float targetRaycastLength = 100f;
        const float targetDefaultDistance = 50f;

        /// <summary>
        /// Timer state for a shake started by ShakeCamera; Shake advances it by frame time and ends
        /// it when it runs out.
        /// </summary>
        float shakeTime = 0;
        float shakeTimeLength = 0;
        Vector3 shakeSize;

        /// <summary>
        /// When the game reports itself as controllable, shake amplitude is cut to a quarter.
        /// </summary>
        GameStatus status;

        void Start()
        {
            if (status == null)
            {
                // Looked up by scene path only when it was not assigned beforehand.
                status = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
            }

            if (target != null)
            {
                targetCamera = target.GetComponent<Camera>();
            }
            thisCamera = GetComponent<Camera>();
        }

        public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
        {
            // Callers pass absolute time, while points inside the timeline object are timed
            // relative to its start.
            int localTime = time - tlo.StartTime;

            // A cached pose returns before GetLookAtWeight runs, so the look-at arrays are not
            // refreshed on this path.
            if (tlo.GetCachedPositionAndRotation(localTime, out position, out rotation))
            {
                return;
            }
            float zRot = tlo.InterpRotationZ(localTime);

            IFieldMatrix mtx = fieldMtx;
            // The first sibling works without a field matrix, so its interpolation ignores the
            // field and its look-at fallback position is the origin.
            if (transform.GetSiblingIndex() == 0)
            {
                mtx = null;
            }

            position = tlo.InterpPosition(localTime, mtx);
            Vector3 upVec = Vector3.up;

            // Must come before the lookAtObject check, because this call is what refills that
            // array.
            float t = GetLookAtWeight(tlo, time);

            if (lookAtObject[0] != null)
            {

                for (int i = 0; i < lookAtObject.Length; i++)
                {
                    if (lookAtObject[i] != null)
                    {
                        // Starts at the field matrix origin, or at zero without a matrix, and is
                        // kept only if no transform with the target name is found.
                        lookAtPositon[i] = (mtx == null) ? Vector3.zero : MathUtil.GetPosition(mtx.GetFieldMatrix(time));
                        // Searches the sibling path Camera/Field first, then falls back to a
                        // global lookup by name.
                        var parent = transform.parent.Find("Camera/Field/" + lookAtObject[i].TargetName);
                        if (parent == null)
                        {
                            parent = UiUtil.FindTransform(lookAtObject[i].TargetName);
                        }
                        if (parent != null)
                        {
                            lookAtPositon[i] = parent.position;
                        }
                    }
                }

                // With one look-at, the aim point blends from the camera-point target toward the
                // look-at position by t.
                if (lookAtObject[1] == null)
                {
                    var targetPosition = GetTargetPosition(tlo, localTime, mtx);
                    // A zero vector is taken to mean that no camera-point target exists. The
                    // interpolated rotation is then blended toward the look-at instead.
                    if (targetPosition != Vector3.zero)
                    {
                        var tgPos = Vector3.Lerp(targetPosition, lookAtPositon[0], t);
                        rotation = Quaternion.LookRotation(tgPos - position);
                        // Rolls the up vector by zRot in the camera's own frame: zRot 90 gives
                        // local (1,0,0), so the camera's right becomes up. The second LookRotation
                        // applies that roll.
                        upVec = rotation * new Vector3(Mathf.Sin(zRot * Mathf.Deg2Rad), Mathf.Cos(zRot * Mathf.Deg2Rad), 0);
                        rotation = Quaternion.LookRotation(tgPos - position, upVec);
                    }
                    else
                    {
                        rotation = Quaternion.Euler(tlo.InterpRotation(localTime, mtx));
                        rotation = Quaternion.Lerp(rotation, Quaternion.LookRotation(lookAtPositon[0] - position), t);
                    }
                }
                else
                {
                    // With two look-ats, the aim moves from the first to the second as t goes from
                    // 0 to 1, and roll turns world up about the view direction.
                    Vector3 tgPos = Vector3.Lerp(lookAtPositon[0], lookAtPositon[1], t);
                    upVec = Quaternion.AngleAxis(zRot, tgPos - position) * Vector3.up;
                    rotation = Quaternion.LookRotation(tgPos - position, upVec);
                }
            }
            else
            {
                var targetPosition = GetTargetPosition(tlo, localTime, mtx);

                if (targetPosition != Vector3.zero)
                {
                    rotation = Quaternion.LookRotation(targetPosition - position);
                    upVec = rotation * new Vector3(Mathf.Sin(zRot * Mathf.Deg2Rad), Mathf.Cos(zRot * Mathf.Deg2Rad), 0);
                    rotation = Quaternion.LookRotation(targetPosition - position, upVec);
                }
                else
                {
                    rotation = Quaternion.Euler(tlo.InterpRotation(localTime, mtx));
                }
            }

        }

        /// <summary>
        /// Interpolates the TargetPosition of the CameraPointObject points at local time. Callers
        /// treat Vector3.zero as having no target.
        /// </summary>
        public Vector3 GetTargetPosition(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx)
        {

            var aryTgPt = tlo.GetTimeObjects<CameraPointObject>();
            var tgPos = tlo.InterpPosition(aryTgPt, localTime, fieldMtx, (pt) => pt.TargetPosition);

            return tgPos;
        }

        /// <summary>
        /// Collects the first two LookAtObjects whose start-to-end interval, ends included, holds
        /// the local time. With one, its weight goes through Bezier3D. With two, the second's share
        /// does: weights 1 and 3 give 0.75. With none, the result is 0.
        /// </summary>
        float GetLookAtWeight(TimeLineObject tlo, int time)
        {
            int localTime = time - tlo.StartTime;

            lookAtObject[0] = null;
            lookAtObject[1] = null;

            int cntLookAt = 0;
            foreach (TimeObject obj in tlo.Points)
            {
                if (obj as LookAtObject != null && localTime >= obj.StartTime && localTime <= obj.EndTime)
                {
                    weight[cntLookAt] = (obj as LookAtObject).GetWeight(localTime);
                    lookAtObject[cntLookAt] = (obj as LookAtObject);

                    cntLookAt++;

                    // Any further matching LookAt points are ignored once both slots are full.
                    if (cntLookAt == weight.Length)
                    {
                        break;
                    }
                }
            }

            if (cntLookAt != 0)
            {
                if (cntLookAt == 1)
                {
                    return MathUtil.Bezier3D(0, 0, 1, 1, weight[0]);
                }
                else
                {
                    return MathUtil.Bezier3D(0, 0, 1, 1, weight[1] / (weight[0] + weight[1]));
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Interpolates the field of view between the camera points nearest to localTime. A stored
        /// value of 0 stands for defaultFov.
        /// </summary>
        float GetFieldOfView(TimeLineObject tlo, int localTime)
        {
            List<TimeObject> points = tlo.GetTimeObjectsFast<CameraPointObject>();

            if (points.Count == 0)
            {
                return defaultFov;
            }

            int n0, n1;
            tlo.GetNearstPoints(points, localTime, out n0, out n1);

            // When only one neighbour exists, its field of view is used as it is, and a value of 0
            // falls back to the default.
            if (n0 == -1 || n1 == -1)
            {
                var ret = (n1 == -1) ? (points[n0] as CameraPointObject).FieldOfView : defaultFov;

                ret = (n0 == -1) ? (points[n1] as CameraPointObject).FieldOfView : ret;
                if (ret != 0)
                {
                    return ret;
                }
                return defaultFov;
            }

            // Points at 100 and 200 with localTime 150 give t = 0.5.
            int len = (points[n1].StartTime - points[n0].StartTime);
            float t = (float)(localTime - points[n0].StartTime) / (float)len;

            var fov1 = (points[n0] as CameraPointObject).FieldOfView;
            fov1 = (fov1 == 0) ? defaultFov : fov1;

            var fov2 = (points[n1] as CameraPointObject).FieldOfView;
            fov2 = (fov2 == 0) ? defaultFov : fov2;

            // Each endpoint is passed twice, as both end and control value.
            return MathUtil.Bezier3D(fov1, fov1, fov2, fov2, t);
        }

        public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
        {
            // Every update sets these three cameras to a centred 16:9 viewport. On 1920x1200 the
            // height is 1080/1200 = 0.9 and y is 0.05.
            var mainCam = UiUtil.FindComponent<Camera>("MissionCommon:Camera");
            var men1Cam = UiUtil.FindComponent<Camera>("MissionCommon:EnemyTimeManager/Camera");
            var men2Cam = UiUtil.FindComponent<Camera>("MissionCommon:EnemyTimeManager/Camera2");

            var cams = new Camera[] { mainCam, men1Cam, men2Cam };
            foreach (var cam in cams)
            {
                var rect = cam.rect;
                rect.height = (Screen.width * 9f / 16f) / Screen.height;
                rect.y = (1f - rect.height) / 2f;
                cam.rect = rect;
            }

            // The letterboxing above runs even when the object is not a TimeLineObject.
            var tlo = tloBase as TimeLineObject;
            if (tlo == null)
            {
                return;
            }

            // Start may not have run yet, so the camera references are looked up again here if
            // they are still missing.
            if (thisCamera == null)
            {
                thisCamera = GetComponent<Camera>();
            }

            if (target != null && targetCamera == null)
            {
                targetCamera = target.GetComponent<Camera>();
            }

            base.UpdateObject(tlo, time, fieldMtx);

            if (target != null)
            {
                // Copies the pose left by the base update. Only the target gets shake; this
                // transform's rotation stays unshaken.
                target.position = transform.position;
                target.rotation = Shake(tlo, time - tlo.StartTime, transform.rotation);
            }

            // Recomputed here because GetPositionAndRotation may have returned a cached pose
            // without refreshing the look-at arrays.
            float t = GetLookAtWeight(tlo, time);
            float fov = GetFieldOfView(tlo, time - tlo.StartTime);
            if (t != 0)
            {
                if (lookAtObject[1] != null)
                {
                    // Each look-at's field of view comes from LookAtObject.GetFieldOfView. It is
                    // given the camera-point field of view at that look-at's own start time, then
                    // blended by t.
                    fov = Mathf.Lerp(lookAtObject[0].GetFieldOfView(GetFieldOfView(tlo, lookAtObject[0].StartTime)), lookAtObject[1].GetFieldOfView(GetFieldOfView(tlo, lookAtObject[1].StartTime)), t);

                }
                else
                {
                    fov = Mathf.Lerp(fov, lookAtObject[0].GetFieldOfView(GetFieldOfView(tlo, lookAtObject[0].StartTime)), t);
                }
            }

            if (target != null && targetCamera != null)
            {
                targetCamera.fieldOfView = fov;
            }
            if (thisCamera != null)
            {
                thisCamera.fieldOfView = fov;
            }

            if (targetCamera != null && thisCamera != null)
            {
                // The target camera renders the same layers as this camera.
                targetCamera.cullingMask = thisCamera.cullingMask;
            }
        }

        /// <summary>
        /// Builds a per-axis shake amplitude and takes the larger of two sources on each axis. A
        /// timeline ShakeCameraObject ramps up over InTime, holds at 1 and fades over the final
        /// OutTime. A ShakeCamera request decays linearly. When the amplitude is non-zero, the
        /// result is built from transform.rotation rather than from the rotation argument.
        /// </summary>
        Quaternion Shake(TimeLineObject tlo, int localTime, Quaternion rotation)
        {
            var shakePoint = tlo.GetPointAtTime(localTime) as ShakeCameraObject;

            Vector3 shakeRot = Vector3.zero;
            if (shakePoint != null)
            {
                // Converts to time within the shake point, so InTime 10 and 5 ticks in give a
                // ratio of 0.5.
                localTime -= shakePoint.StartTime;

                float ratio = 0;
                if (localTime < shakePoint.InTime)
                {
                    ratio = (float)localTime / shakePoint.InTime;
                }
                else if (localTime >= shakePoint.TimeLength - shakePoint.OutTime && shakePoint.OutTime != 0)
                {
                    // OutTime is a float, so the division is done in float and ratio fades
                    // smoothly.
                    ratio = 1.0f - (localTime - (shakePoint.TimeLength - shakePoint.OutTime)) / (shakePoint.OutTime);
                }
                else
                {
                    ratio = 1;
                }

                shakeRot = shakePoint.ShakeAngles * ratio;
            }

            if (shakeTimeLength > 0)
            {
                shakeTime += Time.deltaTime;
                // Once the elapsed time passes the length, the length is zeroed, which stops this
                // source until ShakeCamera is called again.
                if (shakeTime > shakeTimeLength)
                {
                    shakeTimeLength = 0;
                }
                else
                {
                    // For a 1 second shake, 0.25 seconds in gives param 0.75 of shakeSize.
                    float param = 1.0f - shakeTime / shakeTimeLength;

                    shakeRot.x = Mathf.Max(shakeRot.x, param * shakeSize.x);
                    shakeRot.y = Mathf.Max(shakeRot.y, param * shakeSize.y);
                    shakeRot.z = Mathf.Max(shakeRot.z, param * shakeSize.z);
                }
            }

            if (shakeRot != Vector3.zero)
            {
                // Each call picks a fresh random angle within plus or minus the amplitude, so the
                // shake jitters from frame to frame.
                shakeRot.x = Random.Range(-shakeRot.x, shakeRot.x);
                shakeRot.y = Random.Range(-shakeRot.y, shakeRot.y);
                shakeRot.z = Random.Range(-shakeRot.z, shakeRot.z);

                if (status != null && status.IsControllable)
                {
                    shakeRot *= 0.25f;
                }

                rotation = transform.rotation * Quaternion.Euler(shakeRot);
            }

            return rotation;
        }

        /// <summary>
        /// Starts or restarts a shake that decays over time seconds with per-axis amplitude size in
        /// degrees. A new call replaces any shake still running.
        /// </summary>
        public void ShakeCamera(float time, Vector3 size)
        {
            shakeTime = 0;
            shakeTimeLength = time;
            shakeSize = size;
        }
    }
}
