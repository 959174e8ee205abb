/*
 * Training variant of the flying WD that places the unit without WDObject's pose cache or
 * animator. In play mode, an interpolation point steers from the current transform toward the pose
 * just after the point ends. Otherwise it unwinds repeat points and, in edit mode, clears the
 * ground cache when the timeline changed. It then samples the inherited GetPositionAtTime over the
 * whole stay point or a window around the time.
 */
using ShootingEngine;
using UnityEngine;

//訓練用のWD
public class TrainingWDObject : FlyingWDObject
{
    //何フレーム先の位置を取得するか
    private const int nextPositionFrames = 10;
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
                // Frames remaining in the interpolation point; with EndTime 30 and local time 27,
                // it is 3.
                int left = io.EndTime - localTime;

                Vector3 nextPos = Vector3.zero;
                Quaternion nextRot = Quaternion.identity;

                // Recursively asks for the pose one frame after the interpolation point ends.
                this.GetPositionAndRotation(tlo, tlo.StartTime + io.EndTime + 1, fieldMtx, out nextPos, out nextRot);
                if (left == 0)
                    position = nextPos;
                else
                    position = Vector3.Lerp(this.transform.position, nextPos, 1f / left);
                // Faces the move direction; without movement it takes the target rotation.
                rotation = position != this.transform.position ? Quaternion.LookRotation(position - this.transform.position, nextRot * Vector3.up) : nextRot;

                return;
            }
        }

        TimeObject to1 = tlo.GetPointAtTime(localTime);
        if (to1 is RepeatObject)
        {
            RepeatObject ro = (RepeatObject)to1;
            // Maps a time inside a repeat point back into the range being repeated.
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
                // A groundPathLength of -1 alone makes the base rebuild; the hash reset makes the
                // next comparison differ too.
                tloHash = 0;
            }
        }

	StayPointObject  sto = null;

	foreach (TimeObject to in tlo.Points)
	{
	    // Takes the first stay point whose range contains the time.
	    if (sto == null && to is StayPointObject && localTime >= to.StartTime && localTime <= to.EndTime)
		sto = (StayPointObject)to;
	}

	if (sto != null)
	{
	    // The window spans the whole stay point, so the sampled midpoint is fixed; a stay of
	    // 100..120 gives window 99..121 and midpoint 110.
	    GetPositionAtTime(tlo, sto.StartTime - 1, sto.EndTime + 1, fieldMtx, out position, out rotation);
	}
	else
	{
	    // A ±5 window around the time, whose midpoint is the time itself.
	    GetPositionAtTime(tlo, localTime - 5, localTime + 5, fieldMtx, out position, out rotation);
	}
    }
}
