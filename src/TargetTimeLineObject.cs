/*
 * Timeline point marking a target's closed span, with a destruction flag and a settable TimeLength
 * backed by timeLength.
 */
using UnityEngine;
using ShootingEngine;

public class TargetTimeLineObject : PointObject
{
    [SerializeField]
    bool destructionFlag = false;
    public bool DestructionFlag
    {
        get { return destructionFlag; }
        set { destructionFlag = value; }
    }
    public override int TimeLength
    {
        get { return timeLength; }
        set { timeLength = value; }
    }
}
