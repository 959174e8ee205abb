/*
 * Timeline point that makes a tank explode at its start time; DestroyFlag decides whether the
 * debris later disappears.
 */
using UnityEngine;
using ShootingEngine;

public class TankExplosionPoint : PointObject
{
    [SerializeField]
    private bool destoryFlag = true;

    public bool DestroyFlag
    {
        get { return destoryFlag; }
        set { destoryFlag = value; }
    }

}
