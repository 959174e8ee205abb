/*
 * Drone variant of GiantWaspObject that adds no members of its own.
 */
using UnityEngine;
using ShootingEngine;

public class DroneObject : GiantWaspObject
{
}
