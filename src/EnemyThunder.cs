/*
 * Enemy lightning bolt that flies along MoveDir with a wobble and draws its whole path as a
 * growing line. Each Update appends a vertex and checks the path against the player, by projecting
 * it from the camera onto the player's plane. It also checks for stage geometry from tail to head.
 * After LifeLength or a stage hit, the bolt switches to a 0.25 s fade before returning to the
 * pool. Setting ShotInfo resets the bolt for reuse and must come after placement, because it
 * records the start position.
 */
using ShootingEngine;
using System;
using UnityEngine;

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
			// Wave frequency and size each get a random 0.5–1.5 factor, so no two bolts wobble
			// alike.
			this.waveFrequency = value.WaveFrequency * UnityEngine.Random.Range(0.5f, 1.5f);
			this.waveSize = value.WaveAmplitude * UnityEngine.Random.Range(0.5f, 1.5f);
			this.refrection = 0f * UnityEngine.Random.Range(0.5f, 1.5f);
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
			this.gameStatus.Damage(this.shot.Damage);
		}
		// A player hit puts the effect at the contact point. Otherwise, if the player lies between
		// the camera and the bolt, the effect goes on the player and the bolt is removed, with no
		// damage from this call.
		ParticleSystem hitEffect = GameObject.Find("EnemyNormalShotEffect").GetComponent<ParticleSystem>();
		if (target.gameObject.layer == CollisionUtil.PlayerLayer)
		{
			hitEffect.transform.position = position;
			hitEffect.transform.rotation = Quaternion.LookRotation(normal);
		}
		else
		{
			RaycastHit raycastHit;
			Vector3 cameraPosition = Camera.main.transform.position;
			Vector3 viewDir = (base.transform.position - cameraPosition).normalized;
			if (Physics.Raycast(cameraPosition, viewDir, out raycastHit, 1000f, CollisionUtil.PlayerMask))
			{
				hitEffect.transform.position = raycastHit.point;
				hitEffect.transform.rotation = Quaternion.LookRotation(raycastHit.normal);
			}
			else
			{
				// A stage hit with the player not in line emits one spark, only once, and starts
				// the fade; other targets are ignored.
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
		hitEffect.Emit(20);
		this.DestroyBullet();
	}

	protected override void Update()
	{
		if (this.shot == null)
		{
			return;
		}
		if (this.destroyTime != 0f)
		{
			// During the fade, alpha is the remaining share of the fade time; 0.1 s left out of
			// 0.25 s gives 0.4.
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
		Quaternion pathRotation = Quaternion.LookRotation(this.moveDir);
		// substeps is 1, so the loop runs once per frame at the bolt's current time.
		int substeps = 1;
		for (int i = 0; i < substeps; i++)
		{
			float time = this.time + Time.deltaTime * i / substeps;
			// Wobble is applied in the bolt's own frame: x completes a cycle every 2·waveFrequency
			// seconds, and y every 3·waveFrequency seconds.
			Vector3 wobble = new Vector3(Mathf.Sin(Mathf.PI / this.waveFrequency * time) * this.waveSize / substeps, Mathf.Sin(Mathf.PI / (this.waveFrequency * 1.5f) * time) * this.waveSize / substeps, 0f);
			this.Move(Time.deltaTime / substeps, 0f);
			// One vertex is added each frame and none are removed, so the line keeps the bolt's
			// full path.
			this.lineRenderer.positionCount++;
			Vector3[] positions = new Vector3[this.lineRenderer.positionCount];
			this.lineRenderer.GetPositions(positions);
			positions[positions.Length - 1] = base.transform.position + pathRotation * wobble;
			float pathLength = 0f;
			float distance;
			ray.direction = (positions[0] - ray.origin).normalized;
			plane.Raycast(ray, out distance);
			Vector3 prevProjected = ray.GetPoint(distance);
			for (int k = 0; k < positions.Length - 1; k++)
			{
				pathLength += Vector3.Distance(positions[k], positions[k + 1]);
				ray.direction = (positions[k + 1] - ray.origin).normalized;
				plane.Raycast(ray, out distance);
				Vector3 projected = ray.GetPoint(distance);
				// Only segments whose two ends both lie on the non-normal side of the player plane
				// are tested, by raycasting between their camera projections against the player
				// mask.
				if (!plane.GetSide(positions[k]) && !plane.GetSide(positions[k + 1]))
				{
					Vector3 segment = projected - prevProjected;
					RaycastHit raycastHit;
					if (Physics.Raycast(prevProjected, segment.normalized, out raycastHit, segment.magnitude, CollisionUtil.PlayerMask))
					{
						this.Hit(raycastHit.collider.transform, raycastHit.point, raycastHit.normal);
					}
				}
				prevProjected = projected;
			}
			this.lineRenderer.SetPositions(positions);
			// The texture repeats once per 10 units of path at Scale 1, with a negative sign so it
			// runs backward; a path of 20 with Scale 2 gives −1.
			this.lineRenderer.material.mainTextureScale = new Vector2(-0.1f * pathLength / this.shot.Scale, 1f);
			Vector3 tailToHead = positions[positions.Length - 1] - positions[0];
			RaycastHit raycastHit2;
			// The stage test is a straight ray from tail to head, not along the curve.
			if (Physics.Raycast(positions[0], tailToHead.normalized, out raycastHit2, tailToHead.magnitude, CollisionUtil.StageMask))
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
		// elapsed is the stored time plus deltaTime. The managers pre-advance by one frame plus
		// flyingTime, so the bolt starts that far along its path.
		float elapsed = this.time + deltaTime;
		// Position is computed from the record, not Velocity: travel = v·t + a·t²; v 10, a 2 at t 0.5
		// gives 5.5.
		float travel = this.shot.Velocity * elapsed + this.shot.Acceleration * elapsed * elapsed;
		Vector3 nextPosition = this.startPos + this.moveDir * travel;
		Vector3 step = nextPosition - base.transform.position;
		float maxDistance = step.magnitude;
		// A stage hit calls Hit and returns before the transform is moved.
		if (Physics.Raycast(base.transform.position, step.normalized, out raycastHit, maxDistance, this.stageLayerMask))
		{
			this.Hit(raycastHit.transform, raycastHit.point, raycastHit.normal);
			return;
		}
		Debug.DrawLine(base.transform.position, nextPosition);
		base.transform.position = nextPosition;
	}

	public override void Disappear()
	{
		this.destroyTime = (this.totalDestoryTime = 0.25f);
	}
}
