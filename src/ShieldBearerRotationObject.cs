/*
 * Shot point that also carries the name of a rotation animation, kept as a plain serialized
 * string.
 */
using UnityEngine;

public class ShieldBearerRotationObject:ShootingEngine.ShotPointObject
{
    [SerializeField]
    private string rotationAnimName;

    public string RotationAnimName
    {
        get
        {
            return rotationAnimName;
        }

        set
        {
            rotationAnimName = value;
        }
    }
}
