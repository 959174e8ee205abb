/*
 * Stay point that returns a rotation for a local time by stepping through the rotations array
 * across TimeLength frames.
 */
using UnityEngine;

public class RotationObject : ShootingEngine.StayPointObject
{
    [SerializeField]
    public Vector3[] rotations;

    public Vector3 GetRotation (int localTime)
    {
		localTime -= StartTime;
		if (rotations == null || rotations.Length == 0 ) {
			return Vector3.zero;
		}

		// The length is split into Length + 1 slots, and slot k blends from entry k-1 to entry k,
		// with zero used for any neighbour outside the array. For example, with 2 rotations over
		// 90 frames, local time 45 gives t = 1.5: halfway from rotations[0] to rotations[1].
		float t = (localTime * (float)(rotations.Length + 1)) / (float)TimeLength;
        int find = (int)t - 1;
		t -= (int)t;

		Vector3 beforePos = Vector3.zero;
		Vector3 afterPos = Vector3.zero;
		if (find >= 0 && find < rotations.Length) {
			beforePos = rotations [find];
		}
		if (find + 1 >= 0 && find + 1 < rotations.Length) {
			afterPos = rotations [find + 1];
		}
		return ShootingEngine.MathUtil.Bezier3D (beforePos, beforePos, afterPos, afterPos, t);
    }
}
