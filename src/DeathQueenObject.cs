/*
 * Extends the giant wasp object with the settings the queen's cannons read: per-side shot ids,
 * fire intervals in seconds and the emission curve. It also holds the AbdomenAttack and BackAttack
 * flags, which are set from outside to start or stop each side's cannons.
 */
using UnityEngine;

public class DeathQueenObject : GiantWaspObject
{
	[SerializeField] int abdomenAttackShotId;
	[SerializeField] int backAttackShotId;
	[SerializeField] float abdomenAttackInterval = 2f;
	[SerializeField] float backAttackInterval = 2f;
	/// <summary>
	/// Sampled over 0 to 1 by the cannons: 0 at rest, rising through the flash, and 1 at and after
	/// the shot.
	/// </summary>
	[SerializeField] AnimationCurve emissionCurve;

	public bool AbdomenAttack { get; set; }
	public bool BackAttack { get; set; }
	public float AbdomenAttackInterval { get { return abdomenAttackInterval; } }
	public float BackAttackInterval { get { return backAttackInterval; } }
	public int AbdomenAttackShotId { get { return abdomenAttackShotId; } }
	public int BackAttackShotId { get { return backAttackShotId; } }
	public AnimationCurve EmissionCurve { get { return emissionCurve; } }
}
