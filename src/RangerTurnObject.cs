/*
 * Timeline point storing a ranger turn and a shot pattern, with a default length of 60 frames.
 * Setting turnTypes also sets TimeLength to a fixed frame count for that turn.
 */
using UnityEngine;

public class RangerTurnObject : ShootingEngine.PointObject
{
    [SerializeField]
    private TurnTypes turnType;

    [SerializeField]
    private ShotTypes shotTypes;
    public enum TurnTypes
    {
        None = 0,
        TurnRight45 = 45,
        TurnRight90 = 90,
        Turn180 = 180,
        TurnLeft45 = 270,
        TurnLeft90 = 315,
    }

    public enum ShotTypes
    {
        None,
        Shoot1,
        Shoot2,
        Shoot3,
    }

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

    public RangerTurnObject()
    {
        TimeLength = 60;
    }

    public TurnTypes turnTypes
    {
        get
        {
            return turnType;
        }

        set
        {
            turnType = value;

            // 45-degree turns take 39 frames, 90-degree turns take 59 and Turn180 takes 88; None
            // leaves TimeLength unchanged. Writing the serialized field directly skips this step,
            // so the length is only updated through this property.
            switch(turnType)
            {
                case TurnTypes.TurnRight45:
                case TurnTypes.TurnLeft45:
                    TimeLength = 39;
                    break;

                case TurnTypes.TurnRight90:
                case TurnTypes.TurnLeft90:
                    TimeLength = 59;
                    break;

                case TurnTypes.Turn180:
                    TimeLength = 88;
                    break;
            }
        }
    }

    public ShotTypes shotType
    {
        get
        {
            return shotTypes;
        }

        set
        {
            shotTypes = value;
        }
    }
}
