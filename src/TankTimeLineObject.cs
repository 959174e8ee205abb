/*
 * Tank movement point with a local end-position offset and a linked end PointObject. Choosing a
 * rotation animation sets both TimeLength and EndPointTime. UpdateEndPoint then moves the linked
 * point and sets its start time.
 */
using UnityEngine;

public class TankTimeLineObject : ShootingEngine.PointObject
{
    [SerializeField]
    private Vector3 endPosition;

	[SerializeField]
	private ShootingEngine.PointObject endPointObject;

    [SerializeField]
    private RotationAnimTypes rotationAnimType;

	[SerializeField]
	private int endPointTime = 60;

	public TankTimeLineObject()
	{
		TimeLength = 60;
	}

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

	public Vector3 EndPosition {
		get { return endPosition; }
		set { endPosition = value; }
	}

	public ShootingEngine.PointObject EndPointObject {
		get { return endPointObject; }
		set { endPointObject = value; }
	}

	public int EndPointTime {
		get { return endPointTime; }
        set { endPointTime = value; }
	}

	public enum RotationAnimTypes
	{
		None,           //無し
		Left_90,        //左９０度
		Left_45,        //左４５度
		Right_90,       //右９０度
		Right_45,       //右４５度
	}

    public RotationAnimTypes RotationAnimType
    {
        get
        {
            return rotationAnimType;
        }

        set
        {
            rotationAnimType = value;

			switch(rotationAnimType)
            {
                case RotationAnimTypes.Left_90:
                case RotationAnimTypes.Right_90:
                    // 90-degree turns take 180 frames and 45-degree turns take 80. None keeps the
                    // current lengths, but the end point is still updated below.
                    EndPointTime = TimeLength = 180;
                    break;

                case RotationAnimTypes.Left_45:
                case RotationAnimTypes.Right_45:
                    EndPointTime = TimeLength = 80;
                    break;
             }

			UpdateEndPoint ();
        }
    }

	public void UpdateEndPoint() {
        // The end point starts 30 frames after EndPointTime, so a start of 100 with an
        // EndPointTime of 80 gives 210. endPointObject must be assigned before this runs.
        endPointObject.StartTime = StartTime + EndPointTime + 30;
		// EndPosition is a local offset rotated by this point's Euler rotation. For example, an
		// offset of (0, 0, 5) under rotation (0, 90, 0) lands at Position + (5, 0, 0).
		endPointObject.Position = Position + Quaternion.Euler (Rotation) * EndPosition;
		endPointObject.Rotation = Rotation;
	}
}
