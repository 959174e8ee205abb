/*
 * Boss cannon body that follows its timeline, reads its health from shared status and runs a timed
 * death sequence. UpdateObject turns attacking off while an attack-control point covers the
 * current time, and applies the pose unless its x is NaN. Damage reports each hit's AP to status;
 * on death it kills the remaining parts and schedules three growing effects, otherwise it flashes
 * and plays a sound when health crosses a tenth.
 */
using DG.Tweening;
using ShootingEngine;
using UnityEngine;

/// <summary>
/// 虐殺砲(高天原)オブジェクト
/// </summary>
public class GenocideCannonObject : EnemyObject, IMotherShipPartBody
{
	//他はMotherShipPatrObjectを使用する
	[SerializeField]
	private DamageFlash damageFlash;

	[SerializeField]
	private ParticleSystem damageEffectFast;

	[SerializeField]
	private ParticleSystem[] damageEffects;

	[SerializeField]
	private MotherShipPatrObject[] parts;

	[SerializeField]
	private Light[] lights;

	[SerializeField]
	private GameObject deadEffect;

	private float emissionMultiplier;

	/// <summary>
	/// Starts true; UpdateObject overwrites it every update from the timeline.
	/// </summary>
	private bool isAttack = true;

	/// <summary>
	/// Comes from the Mission1Boss game-state task value held by status, not from a field on this
	/// object.
	/// </summary>
	public override float Armor
	{
		get
		{
			//てきとー
			return (float)status.GetGameStateTaskValue(GameStates.Mission1Boss, 0);
		}
	}

	/// <summary>
	/// 放射光の強さ
	/// </summary>
	public float EmissionMultiplier
	{
		get
		{
			return emissionMultiplier;
		}
		// Sets every part's second material to a grey emission of that value and the lights to (m
		// − 5) × 8 / 50, so 5 gives 0 and 55 gives 8.
		set
		{
			emissionMultiplier = value;
			foreach (MotherShipPatrObject part in parts)
			{
				//0 is Black, 1 is GlowRing
				Material material = part.GetComponentInChildren<Renderer>().materials[1];
				// The emission keyword must be on for the emission colour to show.
				material.EnableKeyword("_EMISSION");
				material.SetColor("_EmissionColor", new Color(emissionMultiplier, emissionMultiplier, emissionMultiplier, 1f));
			}
			foreach (Light light in lights)
			{
				light.intensity = (emissionMultiplier - 5f) * 8f / 50f;
			}
		}
	}

	public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
	{
		TimeLineObject tlo = tloBase as TimeLineObject;
		if (tlo == null)
		{
			return;
		}
		// Attack is allowed only while no attack-control point is found at the local time.
		SetAttack(tloBase.GetPointAtTimeTypeOf<MotherShipPartAttackControll>(time - tloBase.StartTime) == null);
		if (Application.isPlaying)
		{
			SetEnemyID(tlo);
		}
		GetPositionAndRotation(tlo, time, fieldMtx, out var position, out var rotation);
		// A NaN position leaves the transform where it was.
		if (!float.IsNaN(position.x))
		{
			base.transform.rotation = rotation;
			base.transform.localPosition = position;
		}
	}

	public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
	{
		// Read before the base damage so the tenth-boundary check below can compare before and
		// after.
		float previousArmor = Armor;
		base.Damage(weapon, position, normal, forceMultiplier);
		status.SendGameStateTaskMessage(BossGameStateTaskMessages.BossLifeChanged, weapon.AP, 0);
		if (base.IsDead)
		{
			foreach (MotherShipPatrObject part in parts)
			{
				if (!part.IsDead)
				{
					part.Die(Vector3.up);
				}
			}
			deadEffect.SetActive(value: true);
			// Effects play 6, 7.5 and 10 seconds later at the body's position, scaled 4, 6 and 12,
			// the last raised 30 units.
			DOVirtual.DelayedCall(6f, delegate
			{
				damageEffects[0].transform.position = base.transform.position;
				damageEffects[0].transform.localScale = Vector3.one * 4f;
				damageEffects[0].Play();
			});
			DOVirtual.DelayedCall(7.5f, delegate
			{
				damageEffects[1].transform.position = base.transform.position;
				damageEffects[1].transform.localScale = Vector3.one * 6f;
				damageEffects[1].Play();
			});
			DOVirtual.DelayedCall(10f, delegate
			{
				damageEffects[2].transform.position = base.transform.position + Vector3.up * 30f;
				damageEffects[2].transform.localScale = Vector3.one * 12f;
				damageEffects[2].Play();
			});
		}
		else
		{
			damageEffectFast.transform.position = position;
			damageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
			damageEffectFast.Play();
			damageFlash.Flash(0f, 0);
			// Health is bucketed in tenths of HP; e.g. HP 1000 dropping from 905 to 895 moves
			// bucket 9 to 8 and plays the damage sound once.
			int previousTenth = (int)(previousArmor / enemyInfo.HP * 10f);
			int currentTenth = (int)(Armor / enemyInfo.HP * 10f);
			if (previousTenth != currentTenth)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Damage);
			}
		}
	}

	/// <summary>
	/// Reports the attack flag through an out parameter.
	/// </summary>
	public void IsAttack(out bool attack)
	{
		attack = isAttack;
	}

	public void SetAttack(bool attack)
	{
		isAttack = attack;
	}
}
