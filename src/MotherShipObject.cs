/*
 * The boss body, whose armor is the boss life point held in GameStatus. The timeline positions it,
 * and its attack flag is cleared while a MotherShipPartAttackControll point is current. In play
 * mode it shows two explosion effects by thirds of the remaining life rate. Damage shakes the
 * camera and plays a sound when a hit drops the life into a lower third.
 */
using UnityEngine;
using ShootingEngine;
using UnityEngine.EventSystems;

public class MotherShipObject : EnemyObject, IMotherShipPartBody {

	[SerializeField]
	DamageFlash damageFlash;

	[SerializeField]
	GameObject[] explosionEffects;

	bool armAttack;
	public override float Armor
	{
		get
		{
			return (float)status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePoint);
		}
	}
	public bool PanelAttack
	{
		get
		{
			return panelAttack;
		}
		set
		{
			panelAttack = value;
		}
	}

	bool panelAttack;
	public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
	{
		TimeLineObject tlo = tloBase as TimeLineObject;

		if (tlo == null)
		{
			return;
		}

		// The body counts as attacking only when the timeline has no attack-control point at this
		// local time.
		SetAttack(tloBase.GetPointAtTimeTypeOf<MotherShipPartAttackControll>(time - tloBase.StartTime) == null);

		Vector3 pos;
		Quaternion rot;
		GetPositionAndRotation(tlo, time, fieldMtx, out pos, out rot);

		// NaN in x marks "no position", and the transform is then left where it is.
		if (!float.IsNaN(pos.x))
		{
			transform.localRotation = rot;
			transform.localPosition = transform.localRotation * pos;
		}

		if (UnityEngine.Application.isPlaying)
		{
			if (status == null)
			{
				status = UiUtil.Find("MissionCommon:GameStatus").GetComponent<GameStatus>();
			}

			int state = (int)status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.RenderingMode);
			if (status.State == GameStates.Mission1Boss && (state == (int)ModelRenderingMode.GrobalColorNoShadow || state == (int)ModelRenderingMode.PlaneColorNoShadow))
			{
				float bossHP = (float) status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePointRate);
				// The life rate is turned into a bucket from 0 to 3. Effect 0 shows below 2 (rate
				// under 2/3), and effect 1 shows below 1 (rate under 1/3).
				int intensity = (int)(bossHP * 3);

				explosionEffects[0].SetActive(intensity < 2);
				explosionEffects[1].SetActive(intensity < 1);
			}
			else
			{
				explosionEffects[0].SetActive(false);
				explosionEffects[1].SetActive(false);
			}
		}
	}

	public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
	{
		// Passed as the sound group for the boss's death and damage sounds.
		int bossLevel = 38000;

		float bossHP = (float) status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePointRate);
		// The third-bucket before the hit is kept so that it can be compared with the bucket after
		// it.
		int intensity = (int)(bossHP * 3);

		base.Damage( weapon, position, normal, forceMultiplier );

		if (IsDead)
		{
			UiUtil.FindComponent<CameraObject>("MissionCommon:EnemyTimeManager/Camera").ShakeCamera(4, Vector3.one * 6);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(bossLevel, SoundVerbs.Die);
		}
		else
		{
			damageFlash.Flash(0, 0); // !!!!!!! DIRTY HACK !!!!!
			status.SendGameStateTaskMessage(BossGameStateTaskMessages.BossLifeChanged, weapon.AP, 0);

			// ボス戦のときのみ、ダメージでの画面振動を入れてみた所要調整
			bossHP = (float) status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePointRate);
			int bossIntensity = (int)(bossHP * 3);
			// The shake happens only when the hit crosses a third boundary. For example, a rate
			// going from 0.70 to 0.65 moves the bucket from 2 to 1 and gives a shake of 0.75.
			if ( intensity != bossIntensity) {
				UiUtil.FindComponent<CameraObject>("MissionCommon:EnemyTimeManager/Camera").ShakeCamera(0.75f * bossIntensity, Vector3.one);
				SingletonMonoBehaviour<SoundManager>.Instance.Play(bossLevel, SoundVerbs.Damage);
			}
		}
	}

	public void IsAttack(out bool attack)
	{
		attack = armAttack;
	}

	public void SetAttack(bool attack)
	{
		armAttack = attack;
	}
}
