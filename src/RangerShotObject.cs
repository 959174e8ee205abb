/*
 * Timeline point holding a ranger's shot pattern and a flag named Rotarion20, with a default
 * length of 60 frames. Both values are exposed through lower-case properties that read and write
 * the serialized fields directly.
 */
using System;
using UnityEngine;

public class RangerShotObject : ShootingEngine.PointObject
{
    [SerializeField]
    private ShotTypes shotTypes;
    [SerializeField]
    private Boolean Rotarion20;

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

    public RangerShotObject()
    {
        TimeLength = 60;
    }

    public enum ShotTypes
    {
        None,
        Shoot1,
        Shoot3,
        StopShoot1,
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
    public Boolean rotation20
    {
        get
        {
            return Rotarion20;
        }

        set
        {
            Rotarion20 = value;
        }
    }
}
