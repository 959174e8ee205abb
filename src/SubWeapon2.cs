/*
 * A homing projectile. The manager gives it a weapon record through WeaponInfo and a Target, and
 * Update then moves it each frame through GetTargetPosition, TrackTarget and Move until its
 * lifetime ends or it hits something. Hits go through Hit or HitShield, which hide the renderer,
 * thin the trail and start a 0.5 s destoryTime countdown. While that countdown runs, Update only
 * shortens the trail and, if a Target is held, moves the bullet against the manager's per-frame
 * MoveSpeed. Target points are projected from the camera onto the parent's plane, so tracking and
 * collision happen in that plane.
 */
using UnityEngine;

// 精霊ガン
public class SubWeapon2 : ExplosionWeapon
{
	/// <summary>
	/// どの敵に向かっているか
	/// </summary>
	public Transform Target { get; set; }

	/// <summary>
	/// Seconds since WeaponInfo was set; Update compares it with weapon.LifeTime and
	/// weapon.TrackingStart.
	/// </summary>
	private float time;

	[SerializeField]
	private ParticleSystem hitParticle;

	protected override string TargetLayerName
	{
		get
		{
			return "Enemy";
		}
	}

	protected override float EffectSize
	{
		get
		{
			return 0.5f;
		}
	}

	protected override float DestroyDelay
	{
		get
		{
			return 0.25f;
		}
	}

	/// <summary>
	/// Update calls this when destoryTime drops below zero or the lifetime runs out; the bullet
	/// goes back to the SubWeapon2Manager above it and a OneShotCount task message is sent.
	/// </summary>
	protected override void DestroyBullet()
	{
		GetComponentInParent<SubWeapon2Manager>().DestroyBullet(this);
		UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus").SendGameStateTaskMessage(new object[]{ CountQuestTaskMessages.OneShotCount, 0 });
	}

	/// <summary>
	/// 敵や部位にヒットした
	/// </summary>
	/// <param name="target">当たったもの</param>
	/// <param name="position">当たった場所</param>
	/// <param name="normal">法線</param>
	protected override void Hit(Transform target, Vector3 position, Vector3 normal)
	{
		// With a nonzero ExplosionRange the base class handles the whole hit, and the layer
		// handling, trail change and particle below are skipped.
		if (weapon.ExplosionRange != 0)
		{
			base.Hit(target, position, normal);
			return;
		}

		if (target.gameObject.layer == EnemyLayer)
		{
			Debug.LogWarning(1);
			var m = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
			if (m != null)
			{
				m.Damage(weapon, position, normal, 2.5f);
				// Keeping the hit transform as Target makes the fade-out branch of Update keep
				// shifting the bullet by MoveSpeed; the final else clears Target so the bullet
				// stays where it is.
				Target = target;
			}
		}
		else if (target.gameObject.layer == partLayer)
		{
			Debug.LogWarning(2);
			var m = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
			// Part hits deal damage through the HectorArmManager and pass along the owning
			// EnemyObject, which can be null if none is found.
			var arm = target.GetComponentInParent<HectorArmManager>() ?? target.GetComponent<HectorArmManager>();
			if (arm != null)
			{
				arm.Damage(m, weapon, position, normal, 2.5f);
			}
		}
		else if (target.gameObject.layer == shieldLayer)
		{
			Debug.LogWarning(3);
			var s = target.GetComponentInParent<ShieldPlane>() ?? target.GetComponent<ShieldPlane>();
			if (s != null)
			{
				s.Hit(position, normal);
			}
		}
		else
		{
			Debug.LogWarning(4);
			Target = null;
		}

		// Hiding the renderer and setting destoryTime to 0.5 switches Update into its fade-out
		// branch, which runs until DestroyBullet.
		var r = GetComponent<Renderer>();
		r.enabled = false;
		destoryTime = 0.5f;
		GetComponent<TrailRenderer>().widthMultiplier = 0.05f;

		hitParticle.transform.position = position;
		// The single hit particle is placed at the contact point and faces along the surface
		// normal.
		hitParticle.transform.rotation = Quaternion.LookRotation(normal);
		hitParticle.Emit(1);

		SoundManager.Instance.Play(weapon.SoundGroup, SoundVerbs.Landing);
	}

	public WeaponMasterRecord WeaponInfo
	{
		set
		{
			// Resets a pooled bullet for a new shot: scale, speed and damage come from the record,
			// both timers are zeroed so Update starts in flight mode, and the trail is cleared so
			// it does not streak from the bullet's previous position.
			transform.localScale = Vector3.one * value.Scale;
			weapon = value;
			Velocity = value.Speed;
			Damage = value.AP;
			time = 0;
			destoryTime = 0;
			GetComponent<Renderer>().enabled = true;
			GetComponent<TrailRenderer>().time = 0.5f;
			GetComponent<TrailRenderer>().Clear();
			GetComponent<TrailRenderer>().widthMultiplier = 0.2f;

		}
	}

	// Update is called once per frame
	protected override void Update ()
	{
		// A bullet that has not received WeaponInfo does nothing.
		if (weapon == null)
		{
			return;
		}

		// A nonzero destoryTime means a hit or Disappear has already happened, so the bullet only
		// fades; starting from 0.5 at 60 fps it takes roughly 30 frames to go negative.
		if (destoryTime != 0)
		{
			destoryTime -= Time.deltaTime;
			if (destoryTime < 0)
			{
				DestroyBullet();
			}
			else
			{
				// The trail time follows the remaining countdown, so the trail shrinks to nothing.
				GetComponent<TrailRenderer>().time = destoryTime;
				if (Target != null)
				{
					// 適当に上手いこと移動する
					transform.position -= GetComponentInParent<SubWeapon2Manager>().MoveSpeed;
				}
			}
			return;
		}

		time += Time.deltaTime;
		// When the lifetime expires, the bullet ends without any hit effect.
		if (time > weapon.LifeTime)
		{
			DestroyBullet();
			return;
		}

		var targetPositionOnField = GetTargetPosition();
		// Tracking starts only after weapon.TrackingStart seconds, but Move always gets the
		// projected point so that it can test the proximity hit.
		if (time > weapon.TrackingStart && Target.gameObject.activeSelf)
		{
			TrackTarget(targetPositionOnField);
		}
		Move(targetPositionOnField);
	}

	// ターゲットがロック時と移動しているときにずれを起こすのを修正
	private Vector3 GetTargetPosition()
	{
		// Vector3.zero marks "no target" (none, or switched off once dead); Move checks for it
		// before testing the proximity hit.
		if (Target == null || !Target.gameObject.activeInHierarchy)
		{
			return Vector3.zero;
		}

		// Aims at the centre of the first child collider's bounds, then casts a ray from the main
		// camera through that point onto the plane through the parent with the parent's up as its
		// normal, giving the point where the target appears to lie on the bullet's plane.
		Bounds bounds = Target.GetComponentInChildren<Collider>().bounds;
		var targetPosition = bounds.center;

		//自機ではyはゼロ
		Plane plane = new Plane(transform.parent.up, transform.parent.position);

		Ray ray = new Ray();
		ray.origin = Camera.main.transform.position;
		ray.direction = (targetPosition - ray.origin).normalized;

		float distance;
		plane.Raycast(ray, out distance);

		return ray.GetPoint(distance);
	}

	private void TrackTarget(Vector3 targetPositionOnField)
	{
		if (Target == null)
		{
			return;
		}

		// Works in the parent's local space, where MoveDir lives. The angle between the heading
		// and the target direction is clamped to weapon.Tracking per second times the frame time
		// and then used as a slerp fraction. For example, an angle of 30, Tracking 90 and
		// deltaTime 0.02 clamp to 1.8, a fraction of 0.06, so the heading turns 1.8 degrees.
		var targetLocal = transform.parent.worldToLocalMatrix.MultiplyPoint(targetPositionOnField);
		var targetDir = (targetLocal - transform.localPosition);
		var moveRot = Quaternion.LookRotation(MoveDir);
		var targetTot = Quaternion.LookRotation(targetDir);
		var angle = Quaternion.Angle(moveRot, targetTot);
		if (angle != 0)
		{
			var slerpAngle = Mathf.Clamp(angle, -weapon.Tracking * Time.deltaTime, weapon.Tracking * Time.deltaTime);
			var tracked = Quaternion.Slerp(moveRot, targetTot, slerpAngle / angle);

			MoveDir = tracked * Vector3.forward;
		}
	}

	/// <summary>
	/// 弾を移動させる
	/// </summary>
	// 弾の大きさが無視できないので光線とは別で当たり判定を作るように修正
	private void Move(Vector3 targetPosition)
	{
		// The new local position is computed first and applied after the collision sweep, whatever
		// the sweep finds.
		Vector3 localpos = transform.localPosition + moveDir * Velocity * Time.deltaTime;

		// The top and bottom of the Bound object's local vertical extent define the slab in which
		// collisions are tested.
		float ftop = Bound.localScale.y * 0.5f + Bound.localPosition.y;
		float fbottom = Bound.localScale.y * -0.5f + Bound.localPosition.y;
		float fheight = ftop - fbottom;

		float distance = 0;

		Vector3 dir = transform.parent.localToWorldMatrix.MultiplyVector(moveDir);
		// Samples the path once per unit plus the end point. For example, a step of 1.8 gives a
		// limit of 2.3, so i takes 0, 1 and 2 and the distances are 0, 1 and 1.8.
		for(float i = 0.0f; i < Velocity * Time.deltaTime + 0.5f; i++)
		{
			distance = Mathf.Min(Velocity * Time.deltaTime, i);
			Vector3 _movePos = transform.position + dir * distance;
			Vector3 _dir = (_movePos - Camera.main.transform.position).normalized;     // 視点から移動先地点へ向かうベクトル
			// Dividing by _dir.y moves back along the camera ray to the slab top, and the cast
			// then spans the slab height, so anything seen under the bullet is caught.
			Vector3 _rayPos = _movePos + (ftop - transform.localPosition.y) * _dir / _dir.y;
			RaycastHit raycasthit;
			if(Physics.Raycast(_rayPos, _dir, out raycasthit, Mathf.Abs(fheight / _dir.y), hitLayerMask))
			{
				// A shield counts as crossed only when exactly one of two rays falls inside its
				// circle: the camera ray through the shot origin, and the ray from this sample.
				// HitShield is then called at the midpoint between the bullet and the
				// plane-projected crossing point.
				if(raycasthit.transform.gameObject.layer == shieldLayer)
				{
					var plane = raycasthit.transform.GetComponentInParent<ShieldPlane>();
					float pRadius = plane.radius;
					Ray[] rays = {
						new Ray(transform.position, (shotPos - Camera.main.transform.position).normalized),
						new Ray(_rayPos, _dir)
					};
					bool isShieldHit_pos = plane.IsInsideCircle(rays[0], pRadius);
					bool isShieldHit_rayPos = plane.IsInsideCircle(rays[1], pRadius);
					if(isShieldHit_pos && !isShieldHit_rayPos || !isShieldHit_pos && isShieldHit_rayPos)
					{
						Debug.DrawLine(_rayPos, plane.GetPoint(rays[1]), Color.red);

						Vector3 n = -transform.localToWorldMatrix.MultiplyVector(moveDir);

						HitShield(raycasthit.transform, (transform.position + HitShield(plane.GetPoint(rays[1]))) * 0.5f,
												 plane.GetPoint(rays[1]), n);
						break;
					}
					else if(isShieldHit_pos && isShieldHit_rayPos)
					{
						if(Physics.Raycast(_rayPos, _dir, out raycasthit, Mathf.Abs(fheight / _dir.y),
													LayerMask.GetMask(TargetLayerName, TargetLayerName + "Part", "Part")))
						{
							Vector3 n = -transform.localToWorldMatrix.MultiplyVector(moveDir);

							Hit(raycasthit.transform, (transform.position + targetPosition) * 0.5f, n);
							break;
						}
					}
				}
			}
		}
		transform.localPosition = localpos;

		// Proximity hit: within 0.5 units of the projected target point, Hit fires on Target
		// without needing a raycast contact.
		if(targetPosition != Vector3.zero && Vector3.Distance(transform.position, targetPosition) < 0.5f)
		{
			Vector3 n = -transform.localToWorldMatrix.MultiplyVector(moveDir);
			Hit(Target, (transform.position + targetPosition) * 0.5f, n);
		}
	}

	// シールドによって壊れた(Laser.csから)
	private void HitShield(Transform target, Vector3 position, Vector3 effectPosition, Vector3 normal)
	{
		// Explosive records go to HitExplosionShield; otherwise the shield reacts at
		// effectPosition, the particle plays at position, and the bullet enters the same 0.5 s
		// fade as Hit.
		if(weapon.ExplosionRange != 0)
		{
			HitExplosionShield(target, position, effectPosition, normal);
			return;
		}

		if(target.gameObject.layer == shieldLayer)
		{
			var s = target.GetComponentInParent<ShieldPlane>() ?? target.GetComponent<ShieldPlane>();
			if(s != null)
			{
				s.Hit(effectPosition, normal);
			}
		}

		var r = GetComponent<Renderer>();
		r.enabled = false;
		destoryTime = 0.5f;
		GetComponent<TrailRenderer>().widthMultiplier = 0.05f;

		hitParticle.transform.position = position;
		hitParticle.transform.rotation = Quaternion.LookRotation(normal);
		hitParticle.Emit(1);

		SoundManager.Instance.Play(weapon.SoundGroup, SoundVerbs.Landing);
	}

	private void HitExplosionShield(Transform target, Vector3 position, Vector3 effectPosition, Vector3 normal)
	{
		EmitParticles(transform.position, normal);     // Laser.csから

		Vector3 origin = Camera.main.transform.position;
		// Probes rings of radius ExplosionRange, then ExplosionRange minus 1, and so on while the
		// radius is above zero, with 8 points per unit of radius around the bullet in the parent's
		// plane. For example, ExplosionRange 2 tests 16 points at radius 2 and 8 points at radius
		// 1.
		for(float explosionRange = weapon.ExplosionRange; explosionRange > 0; explosionRange--){
			for(float i = 0.0f; i < explosionRange * 8.0f; i++){
				float angle = i * 360 / (explosionRange * 8.0f) * Mathf.PI / 180.0f;
				Vector3 pos = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * explosionRange;

				Vector3 explosionPos = transform.parent.localToWorldMatrix.MultiplyPoint(pos + transform.localPosition);

				Vector3 dir = explosionPos - origin;
				Debug.DrawLine(origin, origin + dir.normalized * 200, Color.cyan, 1.0f);

				RaycastHit shieldHit;
				if(Physics.Raycast(origin, dir.normalized, out shieldHit, 200f, shieldLayerMask)){
					Debug.DrawLine(origin, shieldHit.point, (shieldHit.collider.gameObject.layer == shieldLayer) ? Color.red : Color.white, 1.0f);
					if(shieldHit.collider.gameObject.activeSelf && shieldHit.collider.gameObject.layer == shieldLayer){
						// The shield that reacts is found from the target argument, not from
						// shieldHit; its normal points from the shield towards the bullet, with y
						// set to -0.5 before normalising.
						var s = target.GetComponentInParent<ShieldPlane>() ?? target.GetComponent<ShieldPlane>();
						if(s != null){
							Vector3 n = (transform.position - s.transform.position).normalized;
							n.y = -0.5f;
							s.Hit(effectPosition, n.normalized);
							// The break leaves only the loop over points, so each ring can trigger
							// the shield once.
							break;
						}
					}
				}
			}
		}

		// Ends through SetDestroy with DestroyDelay rather than through the destoryTime fade.
		SetDestroy(DestroyDelay);

		SoundManager.Instance.Play(weapon.SoundGroup, SoundVerbs.Landing);
	}

	/// <summary>
	/// Projects a world point onto the parent's plane along the ray from the main camera, the same
	/// projection GetTargetPosition uses; Move uses it to find the point where the bullet crosses
	/// the shield.
	/// </summary>
	public Vector3 HitShield(Vector3 pos)
	{
		//自機ではyはゼロ
		Plane plane = new Plane(transform.parent.up, transform.parent.position);

		Ray ray = new Ray();
		ray.origin = Camera.main.transform.position;
		ray.direction = (pos - ray.origin).normalized;

		float distance;
		plane.Raycast(ray, out distance);

		return ray.GetPoint(distance);
	}

	public override void Disappear()
	{
		// Starts the 0.5 s fade without a hit effect; the renderer stays visible.
		destoryTime = 0.5f;
	}
}
