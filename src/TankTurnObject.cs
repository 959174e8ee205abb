/*
 * Tank turn point storing a rotation animation, with a default length of 60 frames. Setting
 * RotationAnimType sets TimeLength to 180 frames for 90-degree turns and 80 for 45-degree turns.
 * None leaves the length as it was. Unlike the tank timeline entry, it has no end point to move.
 */
using UnityEngine;

public class TankTurnObject : ShootingEngine.PointObject
{
    [SerializeField]
    private RotationAnimTypes rotationAnimType;

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

    public enum RotationAnimTypes
    {
        None,
        Left_90,        //左９０度
        Left_45,        //左４５度
        Right_90,       //右９０度
        Right_45,       //右４５度
    }
    public TankTurnObject()
    {
        TimeLength = 60;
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

            switch (rotationAnimType)
            {
                case RotationAnimTypes.Left_90:
                case RotationAnimTypes.Right_90:
                    TimeLength = 180;
                    break;

                case RotationAnimTypes.Left_45:
                case RotationAnimTypes.Right_45:
                    TimeLength = 80;
                    break;
            }
        }
    }
}
