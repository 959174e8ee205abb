/*
 * Timeline item holding a tank cannon's start and end direction for its frame length; it stores
 * the values and does no interpolation itself.
 */
using UnityEngine;

public class TankCannonDirObject : ShootingEngine.TimeObject
{
    [SerializeField]
    private float startDir;

    [SerializeField]
    private float endDir;

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

    public float StartDir
    {
        get
        {
            return startDir;
        }

        set
        {
            startDir = value;
        }
    }

    public float EndDir
    {
        get
        {
            return endDir;
        }

        set
        {
            endDir = value;
        }
    }
}
