/*
 * Point type for tank shots that adds nothing to PointObject.
 */
using UnityEngine;

public class TankShotPointObject: ShootingEngine.PointObject
{
    
}
