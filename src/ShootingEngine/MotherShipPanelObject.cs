/*
 * A ship panel part. The timeline moves it, and in two start-time windows it spins around Y
 * instead. A panel marked parent collects every sibling whose name begins with its own name,
 * itself included. From its shot points it makes all of them flash and then fire. When destroyed,
 * it spawns debris and may drop an item. Its attack flag can be forced off by a linked body panel.
 */
using UnityEngine;
using ShootingEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace ShootingEngine
{
	[DisallowMultipleComponent]
	public class MotherShipPanelObject : EnemyObject, IMotherShipPartBody {

		[SerializeField]
		DamageFlash damageFlash;

		[SerializeField]
		ParticleSystem damageEffectFast;

		[SerializeField]
		ParticleSystem damageEffect;

		[SerializeField]
		GameObject effect;

		[SerializeField]
		bool parent;

		EnemyPartsManager parts;

		[SerializeField]
		Quaternion initialRotation = Quaternion.identity;

		[SerializeField]
		GameObject bodyAttack;

		[SerializeField]
		int[] shotIds;

		[SerializeField]
		float[] intervals;

		float rotationSpeed;
		float rotationTime = 0f;

		bool isAttack = true;

		List<MotherShipPanelObject> children;

		public override void Awake()
		{
			base.Awake();

			parts = UnityEngine.GameObject.Find("PanelParts").GetComponent<EnemyPartsManager>();
			damageFlash = GetComponentInChildren<DamageFlash>();

			if (parent)
			{
				children = new List<MotherShipPanelObject>();
				for (int i = 0; i < transform.parent.childCount; ++i)
				{
					// Prefix matching also matches this panel itself, so a parent flashes and
					// fires along with its children.
					if (transform.parent.GetChild(i).name.StartsWith(transform.name))
					{
						children.Add(transform.parent.GetChild(i).GetComponent<MotherShipPanelObject>());
					}
				}
			}

			// Spin speed in degrees per second of rotationTime: panels named Panel3 turn the other
			// way.
			this.rotationSpeed = transform.name.StartsWith("Panel3") ? -3 : 3;
		}

		public override void SetEnemyID(TimeLineObject tlo)
		{
			// The spin clock restarts only when the panel is bound to a different timeline object.
			if (currentTimeLineObject == null || tlo != currentTimeLineObject)
			{
				rotationTime = 0;
			}

			base.SetEnemyID(tlo);
		}

		public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
		{
			// The clock advances before the null check, so it keeps running even on frames with no
			// timeline object.
			this.rotationTime += UnityEngine.Time.deltaTime;

			TimeLineObject tlo = tloBase as TimeLineObject;

			if (tlo == null)
			{
				return;
			}

			if (UnityEngine.Application.isPlaying)
			{
				SetEnemyID(tlo);

				SetAttack(tloBase.GetPointAtTimeTypeOf<MotherShipPartAttackControll>(time - tloBase.StartTime) == null);

				// The extra effect shows once armor falls below half of the enemy's HP.
				effect.SetActive(Armor < enemyInfo.HP / 2);
			}

			// The identity value is taken to mean "unset", so the first world rotation seen is
			// kept and used as the base for all later local rotations.
			if (initialRotation == Quaternion.identity)
			{
				initialRotation = transform.rotation;
			}

			Vector3 pos;
			Quaternion rot;
			GetPositionAndRotation(tlo, time, fieldMtx, out pos, out rot);

			if (!float.IsNaN(pos.x))
			{
				if (tlo.StartTime > 1270 && tlo.StartTime < 1330)
				{
					// In these two start-time windows, the timeline's rotation is replaced by a
					// steady spin. For example, 2 seconds at speed 3 gives 6 degrees, and the
					// second window always spins in the negative direction.
					rot = Quaternion.Euler(0, this.rotationTime * this.rotationSpeed, 0);
				}
				else if (tlo.StartTime > 17000 && tlo.StartTime < 17060)
				{
					rot = Quaternion.Euler(0, this.rotationTime * -Mathf.Abs(this.rotationSpeed), 0);
				}

				transform.localRotation = rot * initialRotation;
				transform.localPosition = transform.localRotation * pos;
			}
		}

		public override int EmitObjects(ShootingEngine.TimeLineBaseObject tloBase, int fromTime, int toTime)
		{
			// Only parent panels have a child list, so other panels emit nothing extra.
			if (children == null)
			{
				return toTime;
			}

			TimeLineObject tlo = tloBase as TimeLineObject;

			if (tlo == null)
			{
				return toTime;
			}

			toTime = base.EmitObjects(tloBase, fromTime, toTime);

			TimeObject point = null;
			
			for (int i = 0; i < tlo.Points.Count; ++i)
			{
				point = tlo.Points[i];
				
				if (point is MotherShipPartShot)
				{
					MotherShipPartShot smp = (MotherShipPartShot)point;
					
					int shotFlashTime = tlo.StartTime + smp.StartTime;
					
					// Both bounds are inclusive. The flash comes at the point's start, and the
					// shot comes EmitTime later, with a negative EmitTime treated as zero.
					if (shotFlashTime >= fromTime && shotFlashTime <= toTime)
					{
						for (int c = 0; c < children.Count; ++c)
						{
							children[c].FlashShot(0.25f, 0.5f, 1);
						}
					}
					
					int atime = tlo.StartTime + smp.StartTime + Mathf.Max(0, smp.EmitTime);
					
					if (atime >= fromTime && atime <= toTime)
					{
						for (int c = 0; c < children.Count; ++c)
						{
							// The local time passed on is measured from the end of this emit
							// window, not from the point's own time.
							children[c].Shot(smp.ShottId, toTime - tlo.StartTime, toTime);							
						}
					}
				}
			}
			
			return toTime;
		}

		void Shot(int shotId, int localTime, int time)
		{
			Vector3 camPos = Camera.main.transform.position;
			Vector3 shotPos = shotPoint.position;
			
			// The shot fires only when the camera is on the front side of the shot point's forward
			// plane and the shot point is on screen.
			if (new Plane(shotPoint.forward, shotPoint.position).GetSide(Camera.main.transform.position) && !MiscUtil.IsOutOfView(shotPos))
			{
				Shot(shotPoint, shotId, shotPoint.position, shotPoint.rotation, localTime, time);
			}
		}

		public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
		{
			// Dead panels ignore further hits, so death handling runs once.
			if (IsDead)
			{
				return;
			}

			float prevArmor = this.Armor;
			base.Damage( weapon, position, normal, forceMultiplier);

			if (IsDead)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Die);
				Transform panel = transform.GetChild(0);
				parts.CreateParts(panel.position, panel.rotation, panel.localScale, normal * 0.001f, null, 0.0f, 1.0f);

				// Only timeline user data from 1 to 4 maps to an item drop, placed at the first
				// renderer found below the panel.
				if (currentTimeLineObject != null && currentTimeLineObject.UserData >= 1 && currentTimeLineObject.UserData <= 4)
				{
					ItemManager itemMan = UiUtil.FindComponent<ItemManager>("MissionCommon:EnemyTimeManager/Camera/Field/ItemManager");
					Vector3 pos = GetComponentInChildren<Renderer>().transform.position;
					itemMan.CreateItem(ItemManager.UserDataToItemType(currentTimeLineObject.UserData), pos, GetHashCode());
				}
			}
			else
			{
				damageEffectFast.transform.position = position;
				damageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
				damageEffectFast.Play();
				damageFlash.Flash(0, 0); // !!!!!!! DIRTY HACK !!!!!

				if (damageEffect != null)
				{
					damageEffect.transform.position = transform.GetChild(0).position;
					damageEffect.Play();
				}

				// Armor is bucketed in tenths of HP. With HP 100, a drop from 35 to 28 moves the
				// bucket from 3 to 2 and plays the damage sound.
				int prevArmorInt = (int)(prevArmor / enemyInfo.HP * 10);
				int armorInt = (int)(this.Armor / enemyInfo.HP * 10);
				if (prevArmorInt != armorInt)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Damage);
				}
			}
		}

		public void IsAttack(out bool attack)
		{
			// A linked body panel that reports no attack overrides this panel's own flag. The link
			// must carry a MotherShipPanelObject, and the check follows a chain of links.
			if (bodyAttack != null)
			{
				bool attack2 = true;
				MotherShipPanelObject mspo = bodyAttack.GetComponent<MotherShipPanelObject>();
				mspo.IsAttack(out attack2);
				
				if (!attack2)
				{
					attack = false;
					return;
				}
			}
			
			attack = isAttack;
		}

		public void SetAttack(bool attack)
		{
			isAttack = attack;
		}
	}
}
