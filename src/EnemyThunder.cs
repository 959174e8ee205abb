using ShootingEngine;
using System;
using UnityEngine;

/// <summary>
/// Lightning bolt: the renderer gains one point per frame along a wobbling path, hurts the player
/// where its screen projection crosses them, and fades over 0.25 s when it ends or hits stage.
/// </summary>
public class EnemyThunder : ShotBase
{
	protected const float fadeoutTime = 0.25f;

	[SerializeField]
	protected ParticleSystem ps;

	protected float time;

	protected float destroyTime;

	protected float totalDestoryTime;

	protected bool emitParticle;

	protected float waveFrequency;

	protected float waveSize;

	protected float refrection;

	protected Player player;

	protected GameStatus gameStatus;

	protected Vector3 startPos;

	protected LineRenderer lineRenderer;

	protected EnemyShotMasterRecord shot;

	/// <summary>
	/// Setting this resets all per-shot state, so it must be assigned after position and MoveDir.
	/// </summary>
	public EnemyShotMasterRecord ShotInfo
	{
		set
		{
			base.transform.localScale = Vector3.one * value.Scale;
			this.shot = value;
			this.Velocity = value.Velocity;
			this.Acceleration = value.Acceleration;
			this.Damage = value.Damage;
			this.time = 0f;
			this.destroyTime = 0f;
			this.emitParticle = false;
			// Wobble frequency and size vary per bolt between 0.5x and 1.5x of the record.
			this.waveFrequency = value.WaveFrequency * UnityEngine.Random.Range(0.5f, 1.5f);
			this.waveSize = value.WaveAmplitude * UnityEngine.Random.Range(0.5f, 1.5f);
			this.refrection = 0f * UnityEngine.Random.Range(0.5f, 1.5f);
			// Move measures travel from here, so position must be set before this assignment.
			this.startPos = base.transform.position;
			this.lineRenderer = base.GetComponent<LineRenderer>();
			this.lineRenderer.material.color = Color.white;
			this.lineRenderer.widthMultiplier = value.Scale;
			this.lineRenderer.positionCount = 1;
			this.lineRenderer.SetPosition(0, base.transform.position);
			this.lineRenderer.material.mainTextureOffset = new Vector2(UnityEngine.Random.Range(0f, 1f), 1f);
		}
	}

	protected override string TargetLayerName
	{
		get
		{
			return "Player";
		}
	}

	protected override void DestroyBullet()
	{
		base.GetComponentInParent<EnemyThunderManager>().DestroyBullet(this);
	}

	protected override void Hit(Transform target, Vector3 position, Vector3 normal)
	{
		if (target.gameObject.layer == CollisionUtil.PlayerLayer)
		{
			if (this.gameStatus == null)
			{
				this.gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
			}
			this.gameStatus.Damage((float)this.shot.Damage);
		}
		ParticleSystem component = GameObject.Find("EnemyNormalShotEffect").GetComponent<ParticleSystem>();
		if (target.gameObject.layer == CollisionUtil.PlayerLayer)
		{
			component.transform.position = position;
			component.transform.rotation = Quaternion.LookRotation(normal);
		}
		else
		{
			RaycastHit raycastHit;
			Vector3 position2 = Camera.main.transform.position;
			Vector3 a = (base.transform.position - position2).normalized;
			if (Physics.Raycast(position2, a, out raycastHit, 1000f, CollisionUtil.PlayerMask))
			{
				component.transform.position = raycastHit.point;
				component.transform.rotation = Quaternion.LookRotation(raycastHit.normal);
			}
			else
			{
				// A stage hit with nothing on the player's line of sight only fades the bolt;
				// emitParticle stops repeated sparks.
				if (target.gameObject.layer == CollisionUtil.StageLayer && !this.emitParticle)
				{
					this.emitParticle = true;
					this.ps.transform.position = position;
					this.ps.transform.rotation = Quaternion.LookRotation(normal);
					this.ps.Emit(1);
					this.destroyTime = (this.totalDestoryTime = 0.25f);
					return;
				}
				return;
			}
		}
		component.Emit(20);
		this.DestroyBullet();
	}

	protected override void Update()
	{
		if (this.shot == null)
		{
			return;
		}
		// Non-zero destroyTime means the fade is running; movement and hit tests stop.
		if (this.destroyTime != 0f)
		{
			this.destroyTime -= Time.deltaTime;
			if (this.destroyTime < 0f)
			{
				this.DestroyBullet();
			}
			else
			{
				this.lineRenderer.material.color = new Color(1f, 1f, 1f, this.destroyTime / this.totalDestoryTime);
			}
			return;
		}
		if (this.player == null)
		{
			this.player = base.transform.parent.parent.Find("Player").GetComponent<Player>();
		}
		Plane plane = new Plane(this.player.transform.parent.up, this.player.transform.position);
		Ray ray = new Ray();
		ray.origin = Camera.main.transform.position;
		Quaternion lhs = Quaternion.LookRotation(this.moveDir);
		int num = 1;
		for (int i = 0; i < num; i++)
		{
			float time = this.time + Time.deltaTime * (float)i / (float)num;
			// Sideways and vertical offsets use different periods (waveFrequency and 1.5x it) so
			// the bolt zigzags instead of tracing a line.
			Vector3 b = new Vector3(Mathf.Sin(3.14159274f / this.waveFrequency * time) * this.waveSize / (float)num, Mathf.Sin(3.14159274f / (this.waveFrequency * 1.5f) * time) * this.waveSize / (float)num, 0f);
			this.Move(Time.deltaTime / (float)num, 0f);
			this.lineRenderer.positionCount++;
			// Copy all points each frame to append the new one, so cost grows with the bolt's age.
			Vector3[] array = new Vector3[this.lineRenderer.positionCount];
			this.lineRenderer.GetPositions(array);
			array[array.Length - 1] = base.transform.position + lhs * b;
			float num2 = 0f;
			float distance;
			ray.direction = (array[0] - ray.origin).normalized;
			plane.Raycast(ray, out distance);
			Vector3 point = ray.GetPoint(distance);
			for (int k = 0; k < array.Length - 1; k++)
			{
				num2 += Vector3.Distance(array[k], array[k + 1]);
				ray.direction = (array[k + 1] - ray.origin).normalized;
				plane.Raycast(ray, out distance);
				Vector3 point2 = ray.GetPoint(distance);
				// Only segments behind the player plane as seen from the camera are tested, along
				// their projections on that plane.
				if (!plane.GetSide(array[k]) && !plane.GetSide(array[k + 1]))
				{
					Vector3 a = point2 - point;
					RaycastHit raycastHit;
					if (Physics.Raycast(point, a.normalized, out raycastHit, a.magnitude, CollisionUtil.PlayerMask))
					{
						this.Hit(raycastHit.collider.transform, raycastHit.point, raycastHit.normal);
					}
				}
				point = point2;
			}
			this.lineRenderer.SetPositions(array);
			// Texture is stretched to the path length so its pattern does not smear as the bolt
			// grows.
			this.lineRenderer.material.mainTextureScale = new Vector2(-0.1f * num2 / this.shot.Scale, 1f);
			Vector3 a2 = array[array.Length - 1] - array[0];
			RaycastHit raycastHit2;
			if (Physics.Raycast(array[0], a2.normalized, out raycastHit2, a2.magnitude, CollisionUtil.StageMask))
			{
				this.Hit(raycastHit2.collider.transform, raycastHit2.point, raycastHit2.normal);
			}
		}
		this.time += Time.deltaTime;
		if (this.time > this.shot.LifeLength)
		{
			this.destroyTime = (this.totalDestoryTime = 0.25f);
		}
	}

	public override void Move(float deltaTime, float maxVelocity = 0f)
	{
		this.Velocity += this.Acceleration * deltaTime;
		if (maxVelocity != 0f)
		{
			this.Velocity = Mathf.Min(this.Velocity, maxVelocity);
		}
		RaycastHit raycastHit;
		float num = this.time + deltaTime;
		// Position is computed from the record, not Velocity: d = v·t + a·t²; v 10, a 2 at t 0.5
		// gives 5.5.
		float d = this.shot.Velocity * num + this.shot.Acceleration * num * num;
		Vector3 vector = this.startPos + this.moveDir * d;
		Vector3 vector2 = vector - base.transform.position;
		float maxDistance = vector2.magnitude;
		if (Physics.Raycast(base.transform.position, vector2.normalized, out raycastHit, maxDistance, this.stageLayerMask))
		{
			this.Hit(raycastHit.transform, raycastHit.point, raycastHit.normal);
			return;
		}
		Debug.DrawLine(base.transform.position, vector);
		base.transform.position = vector;
	}

	public override void Disappear()
	{
		this.destroyTime = (this.totalDestoryTime = 0.25f);
	}
}
