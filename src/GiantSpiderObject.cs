/*
 * Reuses the giant ant behaviour but reports a ground level of 0.5.
 */
using UnityEngine;
using ShootingEngine;

[DisallowMultipleComponent]
public class GiantSpiderObject : GiantAntObject
{
	const float moveSpeed = 5f;

	protected override float GroundLevel
	{
		get
		{
			return 0.5f;
		}
	}
}
