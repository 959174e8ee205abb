/*
 * Computes a position and rotation for a timeline-driven unit that either flies between points or
 * follows the ground. The virtual GetPositionAtTime samples the middle of a time window and finds
 * the neighbouring points. If neither neighbour is a FlyingPointObject, it hands off to the ground
 * overload; otherwise it uses the timeline's own interpolation and records length and dir for
 * subclasses. The ground overload projects the timeline path onto the stage with downward raycasts
 * and caches the points, normals and cumulative lengths in the protected fields. It then walks
 * that cache at constant speed along arc length. Subclasses drop the cache by setting
 * groundPathLength below zero.
 */
using ShootingEngine;
using UnityEngine;

//飛行WDクラス
public class FlyingWDObject : MoveObject
{
    /// <summary>
    /// Hash of the timeline the cache was last built from; subclasses compare it to detect a
    /// different timeline.
    /// </summary>
    protected int                       tloHash;
    /// <summary>
    /// ModifiedNo of the timeline when the cache was built; any mismatch forces a rebuild.
    /// </summary>
    protected int                       modifiedNo;
    /// <summary>
    /// Ground-projected position for each frame of the cached segment; it holds segment length + 1
    /// entries.
    /// </summary>
    protected Vector3[]                 pList;
    /// <summary>
    /// Surface normal for each entry of pList, or world up where the ray missed.
    /// </summary>
    protected Vector3[]                 normalList;
    /// <summary>
    /// Cumulative arc length up to each entry of pList; index 0 stays 0.
    /// </summary>
    protected float[]                   lengthList;
    /// <summary>
    /// Total arc length of the cached path; -1 means nothing is cached.
    /// </summary>
    protected float                     groundPathLength  = -1f;
    /// <summary>
    /// Segment start time (the previous point's EndTime) that the cache was built for.
    /// </summary>
    protected int                       groundPathPrevTime;

    /// <summary>
    /// Distance between the two flying neighbours, clamped to 0..1; only a flying segment sets it.
    /// WDObject passes it to the animator.
    /// </summary>
    protected float                     length;
    /// <summary>
    /// Unnormalized vector from the previous flying point to the next one.
    /// </summary>
    protected Vector3                   dir;

    /// <summary>
    /// Offset along the hit normal at which a unit rests; 0 puts it directly on the surface.
    /// </summary>
    protected virtual float             GroundLevel
    {
        get
        {
            return 0;
        }
    }

    protected virtual void GetPositionAtTime(TimeLineObject tlo, int prevLocalTime, int nextLocalTime, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation, bool checkTwice = true)
    {
        // Integer midpoint of the window; for example, 95 and 105 give 100.
        int                 localTime = (prevLocalTime + nextLocalTime) / 2;

	PointObject[]	pots = tlo.GetPositionObjects();

	// A timeline with no position points yields the origin with no rotation.
	if (pots.Length == 0)
	{
	    rotation = Quaternion.identity;
	    position = Vector3.zero;
	    return;
	}

        int             prevIdx;
        int             nextIdx;
        FlyingPointObject fot0 = null;
        FlyingPointObject fot1 = null;

        // Neighbour indices come back as -1 when no point lies on that side.
        tlo.GetNearstPoints(pots, localTime, out prevIdx, out nextIdx, true);

	if (prevIdx > -1)
	    fot0 = pots[prevIdx] as FlyingPointObject;

	if (nextIdx > -1)
	    fot1 = pots[nextIdx] as FlyingPointObject;

	if (prevIdx == -1 || nextIdx == -1)
	{
	    // At an end of the timeline, a flying neighbour means the timeline's own interpolation is
	    // used directly.
	    if (fot1 != null || fot0 != null)
	    {
		rotation = Quaternion.Euler(tlo.InterpRotation(localTime, fieldMtx));
		position = tlo.InterpPosition(localTime, fieldMtx);
		return;
	    }

	    // Otherwise it retries with a one-frame window whose midpoint is the neighbour's start. A
	    // start of 40 gives window 40..41 and midpoint 40; the previous-side call gives 39..40,
	    // whose midpoint is 39.
	    if (nextIdx != -1)
		GetPositionAtTime(tlo, pots[nextIdx].StartTime, pots[nextIdx].StartTime + 1, fieldMtx, out position, out rotation, checkTwice);
	    else
		GetPositionAtTime(tlo, pots[prevIdx].StartTime - 1, pots[prevIdx].StartTime, fieldMtx, out position, out rotation, checkTwice);
	    return;
        }

	// Both neighbours exist but neither is a flying point, so the unit walks the ground path.
	if (fot0 == null && fot1 == null)
	{
	    Vector3 up;
	    // The up vector from the ground overload is discarded here.
	    position = GetPositionAtTime(tlo, localTime, fieldMtx, out up, out rotation);
            return;
	}
        
	// At least one neighbour is flying, so the timeline interpolation gives the pose.
	rotation = Quaternion.Euler(tlo.InterpRotation(localTime, fieldMtx));
        position = tlo.InterpPosition(localTime, fieldMtx);
        // For example, neighbours 3 units apart give 1, and neighbours 0.4 apart give 0.4.
        length = Mathf.Clamp01(Vector3.Distance(fot1.Position,fot0.Position));//離れすぎ☆（＾～＾）ダメ～☆（＾～＾）
        dir = fot1.Position - fot0.Position;
    }

    /// <summary>
    /// Ground-following pose at a single frame, built from the per-frame cache. Before the previous
    /// point ends, it projects the timeline position directly. Between points, it moves at constant
    /// arc-length speed over the projected path.
    /// </summary>
    protected Vector3 GetPositionAtTime(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx, out Vector3 up, out Quaternion rotation)
    {
	PointObject[]	pots = tlo.GetPositionObjects();

	if (pots.Length == 0)
	{
	    up = Vector3.up;
	    rotation = Quaternion.identity;
	    return Vector3.zero;
	}

        int     prevIdx;
        int     nextIdx;

        tlo.GetNearstPoints(pots, localTime, out prevIdx, out nextIdx, true);

	// With a missing neighbour, it projects the interpolated position onto the ground and applies
	// no rotation.
	if (prevIdx == -1 || nextIdx == -1)
	{
	    rotation = Quaternion.identity;
	    return GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
	}

	// Up to the previous point's end, the unit is still on that point rather than travelling the
	// gap.
	int		prevTime = pots[prevIdx].EndTime;

	if (localTime <= prevTime)
	{
	    Vector3	pos = GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);

	    // Equal positions would give LookRotation a zero vector, so the stored rotation is used
	    // instead.
	    if (pots[nextIdx].Position != pots[prevIdx].Position)
	    {
              rotation = Quaternion.LookRotation(pots[nextIdx].Position - pots[prevIdx].Position, up);
	    }
	    else
	    {
		rotation = Quaternion.Euler(pots[prevIdx].Rotation);
	    }

	    return pos;
	}

        // Number of frames in the gap between the previous point's end and the next point's start.
        int     length = pots[nextIdx].StartTime - prevTime;

        // Rebuilds the cache when the timeline changed, nothing is cached yet, or the segment
        // start or frame count differs. pList must be non-null when groundPathLength is 0 or more,
        // or Length throws.
        if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0 || pList.Length != length + 1 || groundPathPrevTime != prevTime)
        {
            // Records which timeline, revision and segment start the rebuilt cache belongs to.
            tloHash = tlo.GetHashCode();
            modifiedNo = tlo.ModifiedNo;
            groundPathPrevTime = prevTime;
	    // Arrays are sized length + 1 so that both ends are sampled; length 10 covers frames
	    // prevTime through prevTime + 10.
	    pList = new Vector3[length + 1];
	    normalList = new Vector3[length + 1];
	    lengthList = new float[length + 1];
            groundPathLength = 0;

	    for (int i = 0 ; i <= length ; ++i)
	    {
		// Each frame's interpolated position is dropped onto the stage, and its normal is stored
		// alongside.
		pList[i] = GetPositionOnGround(tlo.InterpPosition(i + prevTime, fieldMtx), tlo.InterpRotation(i + prevTime, fieldMtx), out normalList[i]);
		if (i != 0)
		{
		    groundPathLength += Vector3.Distance(pList[i], pList[i - 1]);
		    lengthList[i] = groundPathLength;
		}
            }
        }

	// Maps elapsed time onto arc length, e.g. length 10, 3 frames in, total 20 gives distance 6.
	float	distance = lengthList[length] * (localTime - prevTime) / length;
	// After the search, k indexes the start of the path step that contains distance.
	int	k = 0;

	// It finds the first cumulative length above distance and steps back one. With lengthList 0,
	// 2, 4, 6, 8, length 4 and distance 3, the search stops at k 2, which becomes k 1.
	for ( ; k < length - 1 ; ++k)
	{
	    if (distance < lengthList[k])
	    {
		--k;
		break;
	    }
	}

        float           param = 0f;

	// When two samples coincide, param stays 0 to avoid dividing by zero.
	if (lengthList[k + 1] != lengthList[k])
	    param = (distance - lengthList[k]) / (lengthList[k + 1] - lengthList[k]);

	// A distance past the total length snaps to the end of the last step.
	if (distance > lengthList[lengthList.Length - 1])
	{
	    k = lengthList.Length - 2;
	    param = 1;
	}

	// Up blends the two sample normals with the same fraction as the position.
	up = Vector3.Lerp(normalList[k], normalList[k + 1], param).normalized;

	if (pots[nextIdx].Position != pots[prevIdx].Position)
	{
	   // The unit faces from the previous point toward the next one, using the ground normal as
	   // up.
	   rotation = Quaternion.LookRotation(pots[nextIdx].Position - pots[prevIdx].Position, up);
	}
	else
	{
	    // Unlike the branch above, this fallback takes the next point's rotation.
	    rotation = Quaternion.Euler(pots[nextIdx].Rotation);
	}
        

        // Blends between the two cached samples around distance.
        return Vector3.Lerp(pList[k], pList[k + 1], param);
    }

    /// <summary>
    /// Casts up to 10000 units along the rotation's local down against the stage mask. A hit
    /// returns the point lifted by GroundLevel along the normal. A miss returns the input position
    /// and world up.
    /// </summary>
    protected Vector3 GetPositionOnGround(Vector3 position, Vector3 rotation, out Vector3 normal)
    {
        Quaternion  rot = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        Vector3     dir = rot * Vector3.down;
        RaycastHit  hitInfo;

        if (Physics.Raycast(position, dir, out hitInfo, 10000, CollisionUtil.StageMask))
        {
            normal = hitInfo.normal;
            
            return hitInfo.point + hitInfo.normal * GroundLevel;
        }
        normal = Vector3.up;
        return position;
    }
}
