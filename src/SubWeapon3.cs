/*
 * A wavy beam. WeaponInfo randomises the wave frequency, wave size and deflection strength, and
 * resets the LineRenderer. Each Update then advances the head in four sub-steps: it adds a sine
 * offset, moves through Move and appends the new head to the line. Move sweeps camera-projected
 * rays through a slab for shields, enemies, parts and walls. Hit damages each EnemyObject once per
 * beam and always calls Refrect, which bends MoveDir along the normal so the beam carries on.
 * After LifeTime, or on Disappear, the line fades over 0.25 s and DestroyBullet returns it to
 * SubWeapon3Manager.
 */
using UnityEngine;
using System.Collections.Generic;

// 究極光波
public class SubWeapon3 : ShotBase
{
	private const float fadeoutTime = 0.25f;

	//レーザー時間
	private float time;

	private float destroyTime;
	private float totalDestoryTime;

	/// <summary>
	/// These are set per shot from Tracking, Range and TrackingStart, each multiplied by a random
	/// factor between 0.5 and 1.5.
	/// </summary>
	private float waveFrequency;
	private float waveSize;
	private float refrection;

	/// <summary>
	/// Enemies already damaged by this beam; part hits are not recorded here.
	/// </summary>
	private Dictionary<EnemyObject, bool> hitObjects;

	LineRenderer lineRenderer;

	WeaponMasterRecord weapon;

	[SerializeField]
	ParticleSystem ps;

	/// <summary>
	/// Set by the first shield hit so that only one shield reacts per beam; later shield hits still
	/// deflect the beam.
	/// </summary>
	private bool isHit;

	public WeaponMasterRecord WeaponInfo
	{
		set
		{
			transform.localScale = Vector3.one * value.Scale;
			weapon = value;
			Velocity = value.Speed;
			Damage = value.AP;
			time = 0;
			destroyTime = 0;

			waveFrequency = value.Tracking * Random.Range(0.5f, 1.5f);
			waveSize = value.Range * Random.Range(0.5f, 1.5f);
			refrection = weapon.TrackingStart * Random.Range(0.5f, 1.5f);

			lineRenderer = GetComponent<LineRenderer>();
			lineRenderer.material.color = Color.white;
			// The line starts as one point at the muzzle, and Update adds one point per sub-step.
			lineRenderer.positionCount = 1;
			lineRenderer.SetPosition(0, transform.position);
			lineRenderer.material.mainTextureOffset = new Vector2(Random.Range(0.0f, 1.0f), 1.0f);

			hitObjects = new Dictionary<EnemyObject, bool>();
			isHit = false;
			// Move compares against shotPos to tell whether the beam started inside a shield.
			shotPos = transform.position;
		}
	}

	protected override string TargetLayerName
	{
		get
		{
			return "Enemy";
		}
	}

	protected override void DestroyBullet()
	{
		GetComponentInParent<SubWeapon3Manager>().DestroyBullet(this);
		// WeaponInfo allocates a new dictionary for the next shot.
		hitObjects = null;
		UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus").SendGameStateTaskMessage(new object[]{ CountQuestTaskMessages.OneShotCount, 0 });
	}

	protected override void Hit(Transform target, Vector3 position, Vector3 normal)
	{
		if (target.gameObject.layer == EnemyLayer)
		{
			var m = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
			if (m != null && !hitObjects.ContainsKey(m))
			{
				hitObjects[m] = true;
				m.Damage(weapon, position, normal, 2.5f);
			}
		}
		else if (target.gameObject.layer == partLayer)
		{
			var m = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
			var arm = target.GetComponentInParent<HectorArmManager>() ?? target.GetComponent<HectorArmManager>();
			if (arm != null)
			{
				arm.Damage(m, weapon, position, normal, 2.5f);
			}
		}
		else if (target.gameObject.layer == shieldLayer && ! isHit)
		{

			isHit = true;
			var s = target.GetComponentInParent<ShieldPlane>() ?? target.GetComponent<ShieldPlane>();
			if (s != null)
			{
				s.Hit(position, normal);
			}
		}

		// 貫通する
		Refrect(target, position, normal);

		ps.transform.position = position;
		ps.transform.rotation = Quaternion.LookRotation(normal);
		ps.Emit(5);
	}

	protected override void HitPart(Transform target, Vector3 position, Vector3 normal)
	{
		base.HitPart(target, position, normal);
		Refrect(target, position, normal);
	}

	private void Refrect(Transform target, Vector3 position, Vector3 normal)
	{
		// レーザーシールドと干渉しないようにする
		transform.position = position + normal * 0.5f;

		// 矢印の位置を自機矩形に補正
		Vector3 origin = Camera.main.transform.position;
		// The camera ray through the nudged point is intersected with the plane of the grandparent
		// transform, and the head moves there only if the cast succeeds.
		Transform player = transform.parent.parent;

		Plane plane = new Plane(player.up, player.position);

		Ray ray = new Ray();
		ray.origin = origin;
		ray.direction = (transform.position - origin).normalized;

		float distance;
		if (plane.Raycast(ray, out distance))
		{
			transform.position = ray.GetPoint(distance);
		}

		// The normal is moved into the parent's space, where MoveDir lives. For example, with
		// heading (0,0,1), normal (1,0,0) and refrection 0.5, a non-shield hit gives (0.71,0,0.71)
		// after renormalising; a shield hit adds the unit vectors, giving (1,0,1).
		Vector3 n = transform.parent.worldToLocalMatrix.MultiplyVector(normal);
		if (target.gameObject.layer != shieldLayer)
		{
			MoveDir = (MoveDir + n * (0.5f + refrection)).normalized;
		}
		else
		{
			MoveDir = MoveDir.normalized + (n * (0.5f + refrection)).normalized;
		}
	}

	// Update is called once per frame
	protected override void Update ()
	{
		if (weapon == null)
		{
			return;
		}

		// A nonzero destroyTime means the beam is fading, and its alpha falls from 1 to 0 as
		// destroyTime runs down from totalDestoryTime.
		if (destroyTime != 0)
		{
			destroyTime -= Time.deltaTime;
			if (destroyTime < 0)
			{
				DestroyBullet();
			}
			else
			{
				lineRenderer.material.color = new Color(1, 1, 1, destroyTime / totalDestoryTime);
			}
			return;
		}

		// レーザーの描画
		const int resolution = 4;
		// Each sub-step uses its own time within the frame. The x offset has a period of 2 times
		// waveFrequency and the y offset 3 times waveFrequency, so waveFrequency 1 gives 2 s and 3
		// s.
		for(var i = 0; i < resolution; i++)
		{
			float __time = time + Time.deltaTime * i / resolution;

			var addpos = new Vector3(
				Mathf.Sin(Mathf.PI / waveFrequency * __time) * waveSize,
				Mathf.Sin(Mathf.PI / (waveFrequency * 1.5f) * __time) * waveSize,
				0);
			transform.localPosition += addpos;
			Move(Time.deltaTime / resolution);

			// The line grows by one point per sub-step, and the total length sets the texture
			// scale so the texture keeps the same density along the beam.
			lineRenderer.positionCount++;
			Vector3[] p = new Vector3[lineRenderer.positionCount];
			lineRenderer.GetPositions(p);
			p[p.Length - 1] = transform.position;

			float length = 0.0f;
			for(int j = 0; j < p.Length - 1; j++)
			{
				length += Vector3.Distance(p[j], p[j + 1]);
			}

			lineRenderer.SetPositions(p);
			lineRenderer.material.mainTextureScale = new Vector2(-0.1f * length, 1.0f);
		}

		time += Time.deltaTime;
		if (time > weapon.LifeTime)
		{
			// Past LifeTime, the beam switches to the 0.25 s fade.
			destroyTime = totalDestoryTime = fadeoutTime;
			return;
		}
	}

	public override void Move(float deltaTime, float maxVelocity = 0.0f)
	{
		float ftop = Bound.localScale.y * 0.5f + Bound.localPosition.y;
		float fbottom = Bound.localScale.y * -0.5f + Bound.localPosition.y;
		float fheight = ftop - fbottom;

		float distance = 0;
		// Velocity gains Acceleration each call and is capped only when maxVelocity is nonzero.
		Velocity += Acceleration * deltaTime;
		if (maxVelocity != 0.0f)
		{
			Velocity = Mathf.Min(Velocity, maxVelocity);
		}

		Vector3 dir = transform.parent.localToWorldMatrix.MultiplyVector(moveDir);
		RaycastHit raycasthit;
		bool enemypartHit = false;

		// distance is still 0, so _curPos is the last line point; its camera ray tells whether the
		// head is already inside a shield.
		Vector3 _curPos = lineRenderer.GetPosition(lineRenderer.positionCount - 1) + dir * distance;      // 現在地点をrayの出発点に
		Vector3 _dirNow = (_curPos - Camera.main.transform.position).normalized;     // 視点から現在地点へ
		Vector3 _rayPosNow = _curPos + (ftop - transform.localPosition.y) * _dirNow / _dirNow.y;
		Debug.DrawLine(_rayPosNow, _rayPosNow + _dirNow * Mathf.Abs(fheight / _dirNow.y), Color.gray);

		// The limit is the step plus 1, so a step of 1.5 samples distances 0, 1 and 1.5.
		for(float i = 0.0f; i < Velocity * deltaTime + 1; i++)
		{
			distance = Mathf.Min(Velocity * deltaTime, i);
			Vector3 _movePos = transform.position + dir * distance;
			Vector3 _dir = (_movePos - Camera.main.transform.position).normalized;     // 視点から移動先地点へ向かうベクトル
			Vector3 _rayPos = _movePos + (ftop - transform.localPosition.y) * _dir / _dir.y;
			Debug.DrawLine(_rayPos, _rayPos + _dir * Mathf.Abs(fheight / _dir.y), Color.white);

			// 障害物に当たっていたら
			if(Physics.Raycast(_rayPos, _dir, out raycasthit, Mathf.Abs(fheight / _dir.y), shieldLayerMask))
			{
				if(raycasthit.transform.gameObject.layer == shieldLayer)
				{
					var plane = raycasthit.transform.GetComponentInParent<ShieldPlane>();
					float pRadius = plane.radius;
					Ray[] rays = {
						new Ray(shotPos, (shotPos - Camera.main.transform.position).normalized),
						new Ray(_curPos, _dirNow)
					};
					bool isShieldHit_pos = plane.IsInsideCircle(rays[0], pRadius);
					bool isShieldHit_rayPos = plane.IsInsideCircle(rays[1], pRadius);

					// 入った(反射 & curposがlineRendererの最後の座標になっている)
					if(!isShieldHit_pos && isShieldHit_rayPos)
					{
						// The normal points from the shield centre to the contact point.
						Hit(raycasthit.transform, raycasthit.point, (raycasthit.point - plane.transform.position).normalized);
						Debug.DrawRay(plane.GetPoint(new Ray(_rayPos, _dir)), (raycasthit.point - plane.transform.position).normalized, Color.green);
						break;
					}
					// 出た
					else if(isShieldHit_pos && !isShieldHit_rayPos)
					{
						// opt の法線反発
						Vector3 n = _dir + 2 * Vector3.Dot(-_dir, (plane.transform.position - plane.GetPoint(new Ray(_rayPos, _dir))).normalized) *
									(plane.transform.position - plane.GetPoint(new Ray(_rayPos, _dir))).normalized;
						// The reflected direction is flattened to y = 0 before it is used as the
						// normal.
						Hit(raycasthit.transform, plane.GetPoint(rays[1]), new Vector3(n.x, 0, n.z));
						break;
					}
					else if(isShieldHit_pos && isShieldHit_rayPos)
					{
						if(Physics.Raycast(_rayPos, _dir, out raycasthit, Mathf.Abs(fheight / _dir.y),
													LayerMask.GetMask(TargetLayerName, "Stage", TargetLayerName + "Part", "Part"))) // あたり判定があったら
						{
							if(raycasthit.transform.gameObject.layer == enemyLayer || raycasthit.transform.gameObject.layer == partLayer)    // あれば
							{
								Hit(raycasthit.transform, raycasthit.point, raycasthit.normal);
								break;
							}
							else if(!enemypartHit && raycasthit.transform.gameObject.layer == enemyPartLayer)
							{
								HitPart(raycasthit.transform, raycasthit.point, dir);
								enemypartHit = true;
								break;
							}
						}
					}
				}
			}
			// Enemy or part layers end the sweep after Hit; an enemyPart hit is handled at most
			// once per Move, and the sweep continues past it.
			if(Physics.Raycast(_rayPos, _dir, out raycasthit, Mathf.Abs(fheight / _dir.y), hitLayerMask))	// 障害物にあたったとき
			{
				Debug.DrawLine(_rayPos, raycasthit.point,
								raycasthit.transform.gameObject.layer == LayerMask.GetMask("Enemy", "Stage", "EnemyPart", "Part") ?
								Color.red : Color.gray);

				if(raycasthit.transform.gameObject.layer == enemyLayer || raycasthit.transform.gameObject.layer == partLayer)    // あれば
				{
					Hit(raycasthit.transform, raycasthit.point, raycasthit.normal);
					break;
				}
				else if(!enemypartHit && raycasthit.transform.gameObject.layer == enemyPartLayer)
				{
					HitPart(raycasthit.transform, raycasthit.point, dir);
					enemypartHit = true;
				}
			}
			else
			{
				Debug.DrawLine(_rayPos, _rayPos + _dir * Mathf.Abs(fheight / _dir.y), Color.white);
			}
		}
		// The head advances only to the last sampled distance; if a stage wall lies on that
		// segment, Hit repositions and deflects the head and the position update below is skipped.
		Vector3 localpos = transform.localPosition + moveDir * distance;
		Vector3 globalpos = transform.parent.localToWorldMatrix.MultiplyPoint(localpos);
		Vector3 delta = globalpos - transform.position;
		float magnitude = delta.magnitude;

		// 壁に当たっていたら
		if(Physics.Raycast(transform.position, delta.normalized, out raycasthit, magnitude, stageLayerMask))
		{
			Hit(raycasthit.transform, raycasthit.point, raycasthit.normal);
			return;
		}

		transform.localPosition = localpos;
		// The beam is tilted a fixed 50 degrees about x, with a yaw of Angle times 1.25.
		transform.localRotation = Quaternion.Euler(50.0f, Angle * 1.25f, 0);
	}

	public override void Disappear()
	{
		destroyTime = totalDestoryTime = fadeoutTime;
	}
}
