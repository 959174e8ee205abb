/*
 * Main WD unit driven by a timeline. GetPositionAndRotation picks a pose: interpolation points
 * steer the live transform in play mode, otherwise the timeline's cached pose is used, and
 * otherwise the inherited ground and flying sampling. In play mode each pose goes to
 * UpdateAnimator, which recolours materials when UserData changes, fires weapons from WDShotObject
 * points, moves the transform and feeds lean values to the animator. EmitObjects plays voice
 * points that fall inside the emitted time range, then defers to the base.
 */
using ShootingEngine;
using UnityEngine;
using WeaponStatus = ShootingEngine.WDShotObject.WeaPonTypes;

public class WDObject : FlyingWDObject
{
    [SerializeField]
    private WDShot wdShot;
    [SerializeField]
    private WDIrradiationLazerShot wis;
    //何フレーム先の位置を取得するか
    private const int nextPositionFrames = 10;

    /// <summary>
    /// Looked up once in InitAnimator by a fixed child path under the model.
    /// </summary>
    private ParticleSystem overheatPs;

    private Animator animator;

    //前フレーム時の座標
    private Vector3 prevPosition;
    
    /// <summary>
    /// Animator parameter hashes, computed once in InitAnimator.
    /// </summary>
    private int                     animatorIDX;
    private int                     animatorIDY;
    private int                     animatorIDXYLength;
    [SerializeField]
    private SkinnedMeshRenderer     skinMesh;
    /// <summary>
    /// Copied from skinMesh.materials on the first animator update, then recoloured in place.
    /// </summary>
    private Material[]              materials;
    [SerializeField]
    private ColorPalette            colorPalette;
    private float angleX;
    private float angleY;
    //前のUserData
    private int beforeUserData = -1;

    public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
    {
        int localTime = time - tlo.StartTime;

        if (Application.isPlaying)
        {
            TimeObject to = tlo.GetPointAtTime(localTime);
            if (to is InterpObject)
            {
                //補間オブジェクトだったら補間オブジェクトの適した補間を行う
                InterpObject io = (InterpObject)to;
                int left = io.EndTime - localTime;

                Vector3 nextPos = Vector3.zero;
                Quaternion nextRot = Quaternion.identity;

                // Pose one frame after the interpolation point ends, computed recursively.
                this.GetPositionAndRotation(tlo, tlo.StartTime + io.EndTime + 1, fieldMtx, out nextPos, out nextRot);
                if (left == 0)
                    position = nextPos;
                else
                    position = Vector3.Lerp(this.transform.position, nextPos, 1f / left);
                rotation = position != this.transform.position ? Quaternion.LookRotation(position - this.transform.position, nextRot * Vector3.up) : nextRot;

                UpdateAnimator(tlo, localTime, position, rotation);

                return;
            }
        }

        // A pose cached by the timeline wins over the ground and flying sampling below.
        if (tlo.GetCachedPositionAndRotation(localTime, out position, out rotation))
        {
            if (Application.isPlaying)
            {
                UpdateAnimator(tlo, localTime, position, rotation);
            }

            return;
        }

        TimeObject to1 = tlo.GetPointAtTime(localTime);
        if (to1 is RepeatObject)
        {
            RepeatObject ro = (RepeatObject)to1;
            localTime = ro.GetRepeadtLocalTime(localTime);
        }

        // For edit view.
        if (!Application.isPlaying)
        {
            if (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash)
            {
                //データが変更されていたら、キャッシュデータを削除
                pList = null;
                normalList = null;
                lengthList = null;
                groundPathLength = -1;
                tloHash = 0;
            }
        }

	StayPointObject  sto = null;

	foreach (TimeObject to in tlo.Points)
	{
	    if (sto == null && to is StayPointObject && localTime >= to.StartTime && localTime <= to.EndTime)
		sto = (StayPointObject)to;
	}

	if (sto != null)
	{
	    // Covers the whole stay point, so the sampled midpoint stays fixed while staying.
	    GetPositionAtTime(tlo, sto.StartTime - 1, sto.EndTime + 1, fieldMtx, out position, out rotation);
	}
	else
	{
	    GetPositionAtTime(tlo, localTime - 5, localTime + 5, fieldMtx, out position, out rotation);
	}

        if (Application.isPlaying)
        {
            UpdateAnimator(tlo, localTime, position, rotation);
        }
    }

    /// <summary>
    /// Resetting prevPosition means the first lean after enabling is measured against the origin.
    /// </summary>
    private void OnEnable()
    {
        prevPosition = Vector3.zero;
        InitAnimator();
    }

    private void OnDisable()
    {
       // Stops the laser beam so it is not left drawn while the unit is disabled.
       wis.activeFlag = false; 
    }

    private void InitAnimator()
    {
        // Runs only while no Animator is cached, so the lookups and hashes are done once.
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();

            prevPosition = Vector3.zero;

            animatorIDX = Animator.StringToHash("X");
            animatorIDY = Animator.StringToHash("Y");
            animatorIDXYLength = Animator.StringToHash("XYLength");
        }
        if (overheatPs == null)
        {
            overheatPs = transform.Find("WDM002/Hip/Spine/Chest/FlightUnit/Overheat").GetComponent<ParticleSystem>();
        }
    }

    /// <summary>
    /// A base that is not a TimeLineObject returns toTime without playing anything or calling the
    /// base.
    /// </summary>
    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
    {
        TimeLineObject tlo = tloBase as TimeLineObject;
        if (tlo == null)
        {
            return toTime;
        }

        foreach (var point in tlo.Points)
        {
            if (point is OtherVoiceObject)
            {
                var ovo = point as OtherVoiceObject;

                // Point times are relative to the timeline, so the timeline start is added, and
                // the range check is inclusive at both ends.
                var time = tlo.StartTime + point.StartTime;
                if (time >= fromTime && time <= toTime)
                {
                    // A SoundId of 0 selects the SoundIds overload instead of a single sound.
                    if (ovo.SoundId != 0)
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(ovo.SoundId);
                    else
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(ovo.SoundIds);
                }
            }
        }

        return base.EmitObjects(tloBase, fromTime, toTime);
    }

    /// <summary>
    /// Applies per-frame side effects of a pose in play mode: colours, weapons, transform, lean
    /// parameters and overheat particles. It does nothing while the unit is inactive.
    /// </summary>
    private void UpdateAnimator(TimeLineObject tlo, int localTime, Vector3 position, Quaternion rotation)
    {
        if (!IsActive)
            return;
        if (materials == null)
        {
                materials = new Material[skinMesh.materials.Length];
            for (int i = 0; i < skinMesh.materials.Length; ++i)
            {
                materials[i] = skinMesh.materials[i];
            }
        }
        //bom対策で前のデータと違う場合、色を変更
        if (tlo.UserData != beforeUserData)
        {
            beforeUserData = tlo.UserData;
            // UserData 0 takes the shared colours from CommonData for material slots 1 and 2. A
            // higher value picks palette entry UserData - 1, so 3 uses color[2]. Negative values
            // change nothing.
            if (tlo.UserData == 0)
            {
                if (materials != null)
                {
                    materials[1].color = SingletonMonoBehaviour<CommonData>.Instance.Color2;
                    materials[2].color = SingletonMonoBehaviour<CommonData>.Instance.Color1;
                }
            }
            else if (tlo.UserData >= 1)
            {
                materials[1].color = colorPalette.color[tlo.UserData - 1];
            }
        }

        gameObject.SetActive(true);

        TimeObject to = tlo.GetPointAtTime(localTime);
        // A repeat point is unwound and the point is looked up again, so a WDShotObject inside the
        // repeated range is found.
        if (to is RepeatObject)
        {
            RepeatObject ro = (RepeatObject)to;
            localTime = ro.GetRepeadtLocalTime(localTime);
            to = tlo.GetPointAtTime(localTime);
        }
        if (to is WDShotObject)
        {
            WDShotObject sto = (WDShotObject)to;
            // A None weapon returns before the transform and animator are updated for this frame.
            if (sto.WeaponType == WeaponStatus.None)
            {
                return;
            }
            switch (sto.WeaponType)
            {
                case WeaponStatus.Laser:
                    wis.activeFlag = true;
                    // The time within the shot point is passed on; a start of 100 at local time
                    // 130 gives 30.
                    wdShot.ShotIrradiationLazer((int)sto.WeaponType, localTime - sto.StartTime, sto.TimeLength);
                    break;
                case WeaponStatus.Ixion:
                    wdShot.ShotIxion((int)sto.WeaponType, localTime - sto.StartTime, sto.TimeLength);
                    break;
                default:
                    break;
            }
        }
        // A NaN position leaves the transform where it was.
        if (!float.IsNaN(position.x))
        {
            transform.position = position;
            transform.rotation = rotation;
        }
        
        float x = 0;

        // Last frame's position expressed in the current local frame, so its x is the sideways
        // offset.
        Vector3 local = transform.worldToLocalMatrix.MultiplyPoint(prevPosition);

        local.x = Mathf.Clamp(local.x, -1f, 1f);
        // For example, a previous position 0.4 to the right gives a target of 2.
        x += local.x * 5;

        // Caps the per-frame change; at 60 fps, deltaTime 0.0167 allows about 0.0083.
        float maxSpeedX = 0.5f * Time.deltaTime;
        float y0 = animator.GetFloat(animatorIDX);
        // Moves 25% toward the target, then limits the step to the cap.
        x = Mathf.Lerp(y0, x, 0.25f);
        x = Mathf.Clamp(x, y0 - maxSpeedX, y0 + maxSpeedX);

        // The forward offset is negated, so a previous position behind the unit gives a positive
        // value.
        float y = 5f * -Mathf.Clamp(local.z, -1f, 1f);

        float maxSpeedY = 1f * Time.deltaTime;
        float x0 = animator.GetFloat(animatorIDY);
        y = Mathf.Lerp(x0, y, 0.25f);
        y = Mathf.Clamp(y, x0 - maxSpeedY, x0 + maxSpeedY);

        animator.SetFloat(animatorIDX, x);
        animator.SetFloat(animatorIDY, y);

        // The flying-segment distance from the base class, between 0 and 1.
        animator.SetFloat(animatorIDXYLength, length);

        // Stored so the next frame can measure movement against it.
        prevPosition = transform.position;

        // Overheat particles follow the animator's IsCharging bool and are started or stopped only
        // on a change.
        if (animator.GetBool("IsCharging"))
        {
            if (!overheatPs.isPlaying)
            {
                overheatPs.Play();
            }
        }
        else
        {
            if (overheatPs.isPlaying)
            {
                overheatPs.Stop();
            }
        }
    }
}
