/*
 * Changes the pose lookup for timelines that mix flying points with ordinary ones. When neither
 * neighbour is a flying point it defers to the base class, and next to a flying point it uses the
 * timeline's own interpolation. Across a change between the two kinds it blends that interpolation
 * with the base pose at the ordinary point, reshaped by MathUtil.Bezier3D.
 */
using ShootingEngine;
using UnityEngine;

public class FlyingObject : GiantAntObject
{
	protected override void GetPositionAtTime(TimeLineObject tlo, int prevLocalTime, int nextLocalTime, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation, bool checkTwice = true)
	{
		// Samples at the midpoint of the given window; e.g. 100 and 104 give 102.
		int localTime = (prevLocalTime + nextLocalTime) / 2;
		PointObject[] array = tlo.GetPositionObjects();
		if (array.Length == 0)
		{
			rotation = Quaternion.identity;
			position = Vector3.zero;
			return;
		}

		tlo.GetNearstPoints(array, localTime, out int prevIndex, out int nextIndex);
		FlyingPointObject flyingPointObject = null;
		FlyingPointObject flyingPointObject2 = null;
		if (prevIndex != -1)
		{
			flyingPointObject = (array[prevIndex] as FlyingPointObject);
		}
		if (nextIndex != -1)
		{
			flyingPointObject2 = (array[nextIndex] as FlyingPointObject);
		}
		// Past either end, a flying neighbour uses timeline interpolation; otherwise the base pose
		// is taken at the remaining neighbour's start.
		if (prevIndex == -1 || nextIndex == -1)
		{
			if (flyingPointObject2 != null || flyingPointObject != null)
			{
				rotation = Quaternion.Euler(tlo.InterpRotation(localTime, fieldMtx));
				position = tlo.InterpPosition(localTime, fieldMtx);
			}
			else if (nextIndex != -1)
			{
				base.GetPositionAtTime(tlo, array[nextIndex].StartTime, array[nextIndex].StartTime + 1, fieldMtx, out position, out rotation, checkTwice);
			}
			else
			{
				base.GetPositionAtTime(tlo, array[prevIndex].StartTime - 1, array[prevIndex].StartTime, fieldMtx, out position, out rotation, checkTwice);
			}
		}
		else if (flyingPointObject == null && flyingPointObject2 == null)
		{
			base.GetPositionAtTime(tlo, prevLocalTime, nextLocalTime, fieldMtx, out position, out rotation, checkTwice);
		}
		else
		{
			rotation = Quaternion.Euler(tlo.InterpRotation(localTime, fieldMtx));
			position = tlo.InterpPosition(localTime, fieldMtx);
			// Leaving flight, the weight runs from the flying pose toward the base pose at the
			// next point's start, e.g. prev start 0, next start 100, time 50 gives t = 0.5 before
			// Bezier3D with controls 0, 0.5, 0.75, 1.
			if (flyingPointObject != null && flyingPointObject2 == null)
			{
				base.GetPositionAtTime(tlo, array[nextIndex].StartTime, array[nextIndex].StartTime + 1, fieldMtx, out var position2, out var rotation2, checkTwice);
				float t = (float)(localTime - array[prevIndex].StartTime) / (float)(array[nextIndex].StartTime - array[prevIndex].StartTime);
				t = MathUtil.Bezier3D(0f, 0.5f, 0.75f, 1f, t);
				rotation = Quaternion.Lerp(rotation, rotation2, t);
				position = Vector3.Lerp(position, position2, t);
			}
			// Entering flight, the base pose at the previous point's start blends toward the
			// flying pose, with controls 0, 0.25, 0.5, 1.
			if (flyingPointObject == null && flyingPointObject2 != null)
			{
				base.GetPositionAtTime(tlo, array[prevIndex].StartTime - 1, array[prevIndex].StartTime, fieldMtx, out var position2, out var rotation2, checkTwice);

				float t = (float)(localTime - array[prevIndex].StartTime) / (float)(array[nextIndex].StartTime - array[prevIndex].StartTime);
				t = MathUtil.Bezier3D(0f, 0.25f, 0.5f, 1f, t);
				rotation = Quaternion.Lerp(rotation2, rotation, t);
				position = Vector3.Lerp(position2, position, t);
			}
		}
	}
}
