/*
 * Declares a MoveObject subclass that adds no members of its own.
 */
using UnityEngine;

public class CameraTargetObject : ShootingEngine.MoveObject
{
}
