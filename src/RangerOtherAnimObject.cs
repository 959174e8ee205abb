/*
 * Timeline point that records which auxiliary ranger animation to play, with a default length of
 * 60 frames; it stores the choice and plays nothing itself.
 */
using UnityEngine;

public class RangerOtherAnimObject : ShootingEngine.PointObject
{
    [SerializeField]
    private AnimTypes animType ;
    
    public enum AnimTypes
    {
        None,
        GoGo,
        Reload,
    }

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

    public RangerOtherAnimObject()
    {
        TimeLength = 60;
    }

    public AnimTypes AnimType
    {
        get
        {
            return animType;
        }

        set
        {
            animType = value;
        }
    }
}
