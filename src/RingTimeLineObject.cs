/*
 * Timeline entry type for rings, adding nothing to TimeLineObject.
 */
using ShootingEngine;
using UnityEngine;

public class RingTimeLineObject : TimeLineObject
{

}
