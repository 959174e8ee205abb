/*
 * Holds a serialized shot point transform that other code reads or replaces through ShotPoint.
 */
using UnityEngine;

public class WeaponData : MonoBehaviour
{
    public Transform ShotPoint
    {
        get
        {
            return shotPoint;
        }
        set
        {
            shotPoint = value;
        }
    }

    [SerializeField]
    private Transform shotPoint;
}
