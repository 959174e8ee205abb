/*
 * Timeline item holding camera shake settings: a fade-in time, a fade-out time and per-axis shake
 * angles, plus a frame length read and written on the base field. It stores values only.
 */
using UnityEngine;

public class ShakeCameraObject : ShootingEngine.TimeObject
{
    [SerializeField]
	private float inTime;

    [SerializeField]
	private float outTime;

    [SerializeField]
    private Vector3 shakeAngles;

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

	public float InTime {
		get { return inTime; }
		set { inTime = value; }
	}

	public float OutTime {
		get { return outTime; }
		set { outTime = value; }
	}

	public Vector3 ShakeAngles {
		get { return shakeAngles; }
		set { shakeAngles = value; }
	}
}
