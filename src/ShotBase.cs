/*
 * Base class for bullets that move on the field plane but collide as seen from the main camera.
 * Angle sets a local XZ direction. Each Move steps along that direction one unit at a time and
 * casts rays along the camera's line of sight through the bound's depth. A hit on the target or
 * Part layer calls Hit; a hit on target parts calls HitPart at most once per move; shields use a
 * circle test. A final stage raycast along the actual move can stop the bullet. Subclasses supply
 * TargetLayerName, Hit and DestroyBullet.
 */
using UnityEngine;

/// <summary>
/// プレイヤーと敵の弾のベースクラス
/// </summary>
public abstract class ShotBase : IDisappearableShot
{
	[SerializeField]
	Transform bound;		// バウンド

	float angle;			// 真下を０度として＋時計回りで回転角を表す

	protected Vector3 moveDir;	// 移動方向

	protected int enemyLayer;		// 敵のレイヤー

	protected int enemyPartLayer;	// 敵のパーツのレイヤー

	protected int hitLayerMask;		// 当たる対象のレイヤーのマスク

	protected int stageLayerMask;		// ステージのレイヤーのマスク

	protected int partLayer;

	protected int shieldLayer;
	protected int shieldLayerMask;

	public Vector3 shotPos;

	#region プロパティ

	/// <summary>
	/// ダメージ
	/// </summary>
	/// <value>The damage.</value>
	public float Damage { get; set; }
	/// <summary>
	/// バウンド
	/// </summary>
	/// <value>The bound.</value>
	public Transform Bound { get { return bound; } }

	/// <summary>
	/// 移動する角度　フィールド座標系（Y軸回り）
	/// </summary>
	/// <value>The angle.</value>
	public virtual float Angle
	{
		get
		{
			return angle;
		}
		set
		{
			// An angle of 0 gives (0,0,1) and 90 gives (1,0,0); the vector is in parent space, and
			// Move converts it to world space.
			this.moveDir = new Vector3(Mathf.Sin(Mathf.Deg2Rad * value), 0.0f, Mathf.Cos(Mathf.Deg2Rad * value));
			angle = value;
		}
	}

	public float Velocity { get; set; }

	public float Acceleration { get; set; }

	/// <summary>
	/// 移動方向
	/// </summary>
	/// <value>The move dir.</value>
	public Vector3 MoveDir
	{
		get { return moveDir; }
		set { moveDir = value; }
	}

	/// <summary>
	/// あたる相手の弾マスク
	/// </summary>
	/// <value>The target shot layer.</value>
	protected abstract string TargetLayerName { get; }

	protected abstract void DestroyBullet();

	protected int EnemyLayer { get { return this.enemyLayer; } }
	#endregion

	#region UnityオブジェクトのStart
	protected virtual void Start()
	{
		// Layers and masks are resolved once from the subclass's layer name; for example, "Enemy"
		// also brings in "EnemyPart".
		this.enemyLayer = LayerMask.NameToLayer(TargetLayerName);
		this.enemyPartLayer = LayerMask.NameToLayer(this.TargetLayerName + "Part");
		this.hitLayerMask = LayerMask.GetMask(TargetLayerName, "Stage", TargetLayerName + "Part", "Part", "Shield");
		this.stageLayerMask = LayerMask.GetMask("Stage");
		this.partLayer = LayerMask.NameToLayer("Part");
		this.shieldLayer = LayerMask.NameToLayer("Shield");
		this.shieldLayerMask = LayerMask.GetMask("Shield");
	}
	#endregion

	#region UnityオブジェクトのUpdate

	protected virtual void Update()
	{
		this.Move(Time.deltaTime);
		this.DestoryIfInvisible();
	}
	#endregion

	public virtual void Move(float deltaTime, float maxVelocity = 0f)
	{
		// These are the top and bottom of the bound along local y, so offsetY is the bound's full
		// thickness.
		var halfDepth = bound.localScale.y * 0.5f + bound.localPosition.y;
		var halfHeight = bound.localScale.y * -0.5f + bound.localPosition.y;
		var offsetY = halfDepth - halfHeight;

		var dist = 0f;

		this.Velocity += Acceleration * deltaTime;

		if(maxVelocity != 0f)
		{
			// A non-zero maxVelocity caps speed after acceleration is applied; 0 means no cap.
			this.Velocity = Mathf.Min(this.Velocity, maxVelocity);
		}

		var moveDir = this.transform.parent.localToWorldMatrix.MultiplyVector(this.moveDir);

		RaycastHit hitInfo;

		var moved = false;

		// Checks every unit of this frame's travel. For example, velocity 30 with deltaTime 0.1
		// gives 3 units, so i runs 0 to 3 and dist ends at 3; with 2.5 units, dist ends at 2.5. A
		// break keeps the dist of that step.
		for (var i = 0.0f; i < Velocity * deltaTime + 1.0f; i++)
		{
			dist = Mathf.Min(this.Velocity * deltaTime, i);
			var checkPos = this.transform.position + moveDir * dist;

			var ray = checkPos - Camera.main.transform.position;
			ray.Normalize();
			// Slides the check point along the camera ray up to the top of the bound; dividing by
			// ray.y turns a height difference into a distance along the ray.
			var rayOrigin = checkPos + (halfDepth - transform.localPosition.y) * ray / ray.y;

Debug.DrawLine(rayOrigin, rayOrigin + ray * Mathf.Abs(offsetY / ray.y), Color.white);

			// The ray length spans the bound's full thickness along the line of sight.
			if (Physics.Raycast(rayOrigin, ray, out hitInfo, Mathf.Abs(offsetY / ray.y), this.hitLayerMask))
			{
				if (hitInfo.transform.gameObject.layer == this.shieldLayer)
				{
					var plane = hitInfo.transform.GetComponentInParent<ShieldPlane>();
					var radius = plane.radius;
					var rays = new Ray[]
					{
						new Ray(this.shotPos, (shotPos - Camera.main.transform.position).normalized), 
						new Ray(rayOrigin, ray)
					};

					// A shield counts only when exactly one of the firing-point ray and the
					// current ray falls inside its circle. The hit is then placed where the
					// current ray meets the shield plane.
					var hit1 = plane.IsInsideCircle(rays[0], radius);
					var hit2 = plane.IsInsideCircle(rays[1], radius);

					if ((!hit1 && hit2 )||(hit1 && !hit2))
					{
						this.Hit(hitInfo.transform, plane.GetPoint(rays[1]), hitInfo.normal);
						break;
					}
					else if (hit1 && hit2)
					{
						// When both rays are inside the circle, the shield is ignored and the cast
						// is repeated without the Shield layer.
						if(Physics.Raycast(rayOrigin, ray, out hitInfo, Mathf.Abs(offsetY / ray.y), 
						                   LayerMask.GetMask(this.TargetLayerName, "Stage", this.TargetLayerName + "Part", "Part")))
						{
							if(hitInfo.transform.gameObject.layer == this.enemyLayer || hitInfo.transform.gameObject.layer == this.partLayer)
							{
								this.Hit(hitInfo.transform, hitInfo.point, hitInfo.normal);
								break;
							}
							else if(!moved && hitInfo.transform.gameObject.layer == this.enemyPartLayer)
							{
								// Passes the move direction as the normal; the bullet keeps
								// flying, and moved blocks a second push in the same Move.
								this.HitPart(hitInfo.transform, hitInfo.point, moveDir);
								moved = true;
							}
						}
					}
				}
				else
				{

					if (hitInfo.transform.gameObject.layer == this.enemyLayer || hitInfo.transform.gameObject.layer == this.partLayer)
					{
						this.Hit(hitInfo.transform, hitInfo.point, hitInfo.normal);
						break;
					}
					else if(!moved && hitInfo.transform.gameObject.layer == this.enemyPartLayer)
					{
						// Same single push per Move as in the shield branch.
						this.HitPart(hitInfo.transform, hitInfo.point, moveDir);
						moved = true;
					}

				}
			}
			else
			{
				Debug.DrawLine(rayOrigin, rayOrigin + ray * Mathf.Abs(offsetY / ray.y), Color.white);
			}
		}

		// The local end point uses the distance of the last step checked, so a hit that broke the
		// loop leaves the bullet at that step.
		var next = this.transform.localPosition + this.moveDir * dist;
		var move = this.transform.parent.localToWorldMatrix.MultiplyPoint(next);
		var moveTo = move - this.transform.position;
		var moveDist = moveTo.magnitude;

		// Stage geometry on the straight path from the current position stops the bullet before it
		// is placed.
		if (Physics.Raycast(this.transform.position, moveTo.normalized, out hitInfo, moveDist, this.stageLayerMask))
		{
			this.Hit(hitInfo.transform, hitInfo.point, hitInfo.normal);
			return;
		}

		this.transform.localPosition = next;
		// Tilt is fixed at 50 degrees on X; yaw is 1.25 times the angle.
		this.transform.localRotation = Quaternion.Euler(50, angle * 1.25f, 0.0f);
	}

	/// <summary>
	/// バウンドの外にある場合は、消す処理を行う
	/// </summary>
	protected void DestoryIfInvisible()
	{
		// Out of view with a 0.01 margin, or more than 25 units from the parent origin.
		if (MiscUtil.IsOutOfView(this.transform.position, 0.01f) || this.transform.localPosition.magnitude > 25.0f)
		{
			if (!QuestSelectMenuViewModel.questFlag)
			{
				this.DestroyBullet();
			}else{
				// Quest Id 1052 removes no bullets here. Only bullets whose parent name lacks
				// "Enemy" may send End, and only when the sub or third quest type is Hit.
				if(QuestSelectMenuViewModel.questData.Id == 1052)
				{
					if(!this.transform.parent.name.Contains("Enemy"))
					{
						if(QuestSelectMenuViewModel.questData.SubType == QuestType.Hit 
						   || QuestSelectMenuViewModel.questData.ThirdType == QuestType.Hit)
						{
							var quest = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
							quest.SendGameStateTaskMessage(CountQuestTaskMessages.End, 0);
						}
					}
				}
				else
				{
					this.DestroyBullet();
				}
			}
		}
	}

	protected abstract void Hit(Transform target, Vector3 position, Vector3 normal);

	protected virtual void HitPart(Transform target, Vector3 position, Vector3 normal){
		var rb = target.GetComponent<Rigidbody>();
		// The push scales with Damage; for example, Damage 5 applies a force of 50 along the given
		// vector at the contact. The target must have a Rigidbody.
		rb.AddForceAtPosition(normal * Damage * 10f, position);
	}
}
