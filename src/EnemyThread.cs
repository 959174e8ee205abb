/*
 * Enemy shot drawn as a ten-link thread from its shooter to a moving head. When a segment crosses
 * the player on screen, the thread latches onto the hit object, deals damage each frame and can
 * drag that object toward the shooter. Update moves the head, runs UpdateThreadLine while a
 * shooter is set, and handles colour, fade and the return to the pool. Init reads ShotTransform,
 * MoveDir, Velocity and Acceleration, so all four must be set before it is called.
 */
using ShootingEngine;
using System;
using UnityEngine;

public class EnemyThread : ShotBase
{
	private struct ThreadPoint
	{
		private float t;

		public float Velocity
		{
			get;
			set;
		}

		public float Acceleration
		{
			get;
			set;
		}

		public Vector3 MoveDir
		{
			get;
			set;
		}

		public Vector3 Position
		{
			get;
			set;
		}

		public float MaxDistance
		{
			get;
			set;
		}

		public void Init(float maxDistance = 6.5f)
		{
			this.t = UnityEngine.Random.Range(-Mathf.PI, Mathf.PI);
		}

		public void Move(Vector3 prevPos, float deltaTime)
		{
			this.t += deltaTime;
			this.Velocity += this.Acceleration * deltaTime;
			this.Position += this.MoveDir * this.Velocity * deltaTime;
			float distanceToPrev = Vector3.Distance(prevPos, this.Position);
			// A link that ends up farther than MaxDistance from the previous link is pulled back
			// onto that radius along the same line. For example, with MaxDistance 4, the previous
			// link at the origin and this link at (6,0,0), the link ends at (4,0,0).
			if (distanceToPrev > this.MaxDistance)
			{
				this.Position = prevPos + (this.Position - prevPos).normalized * this.MaxDistance;
			}
		}
	}

	/// <summary>
	/// World-space points where each link appears on the field plane as seen from the camera. An
	/// entry stays zero until a projection succeeds, and the hit test skips zero entries.
	/// </summary>
	private Vector3[] fieldPositions = new Vector3[10];

	/// <summary>
	/// Index of the link pinned to hitObject, or -1 while the thread is not latched.
	/// </summary>
	private int hitPointIndex = -1;

	[SerializeField]
	private Gradient damageColor;

	[SerializeField]
	private Color color;

	private Transform hitObject;

	private GameStatus status;

	private const float fadeoutTime = 0.1f;

	private const int points = 10;

	/// <summary>
	/// Chain links in the parent's local space: index 0 is the shooter end and index 9 is the head.
	/// </summary>
	private EnemyThread.ThreadPoint[] tps;

	private float lifeTime;

	protected override string TargetLayerName
	{
		get
		{
			return "Player";
		}
	}

	public float LifeLength
	{
		get;
		set;
	}

	public float PullPower
	{
		get;
		set;
	}

	public Transform ShotTransform
	{
		get;
		set;
	}

	protected override void DestroyBullet()
	{
		this.hitPointIndex = -1;
		this.hitObject = null;
		base.GetComponentInParent<EnemyThreadManager>().DestroyBullet(this);
	}

	protected override void Hit(Transform target, Vector3 position, Vector3 normal)
	{
	}

	protected override void Start()
	{
		base.Start();
		this.status = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
	}

	protected override void Update()
	{
		LineRenderer lineRenderer = base.GetComponent<LineRenderer>();
		this.lifeTime += Time.deltaTime;
		this.Move(Time.deltaTime, 10f);
		Color color = this.color;
		if (this.ShotTransform != null)
		{
			this.UpdateThreadLine();
			if (this.hitPointIndex >= 0)
			{
				// While latched, the colour cycles through damageColor three times per second.
				// Damage is applied once per frame and is not scaled by frame time.
				color = this.damageColor.Evaluate(this.lifeTime * 3f % 1f);
				this.status.Damage(this.Damage);
			}
			// Losing the shooter moves lifeTime to the start of the 0.1 s fade and clears
			// ShotTransform, so the line stops updating and only fades.
			if (!this.ShotTransform.gameObject.activeInHierarchy)
			{
				this.lifeTime = this.LifeLength - 0.1f;
				this.ShotTransform = null;
			}
		}
		if (this.lifeTime > this.LifeLength - 0.1f)
		{
			// Alpha falls linearly over the last 0.1 s; with 0.05 s left, alpha is halved.
			float fadeAlpha = (this.LifeLength - this.lifeTime) / 0.1f;
			color.a *= fadeAlpha;
		}
		lineRenderer.startColor = color;
		lineRenderer.endColor = color;
		if (this.lifeTime > this.LifeLength)
		{
			this.DestroyBullet();
		}
	}

	public void UpdateThreadLine()
	{
		if (this.tps == null)
		{
			return;
		}
		LineRenderer lineRenderer = base.GetComponent<LineRenderer>();
		lineRenderer.positionCount = 10;
		int firstMovedIndex = 0;
		if (this.ShotTransform.gameObject.activeInHierarchy)
		{
			// Link 0 follows the shooter and is skipped by the Move loop below (firstMovedIndex = 1).
			this.tps[0].Position = base.transform.parent.worldToLocalMatrix.MultiplyPoint(this.ShotTransform.position);
			firstMovedIndex = 1;
		}
		Vector3 cameraPosition = Camera.main.transform.position;
		Transform parent = base.transform.parent.parent;
		Plane plane = new Plane(parent.up, parent.position);
		Ray ray = new Ray();
		if (this.hitPointIndex == -1 || !this.ShotTransform.gameObject.activeInHierarchy)
		{
			for (int i = 0; i < 9; i++)
			{
				// Links 0–8 are projected along their line to the camera onto the plane through
				// the grandparent, so hits are judged where the thread appears to lie on the
				// field.
				ray.origin = base.transform.parent.localToWorldMatrix.MultiplyPoint(this.tps[i].Position);
				ray.direction = (cameraPosition - ray.origin).normalized;
				float distance;
				if (plane.Raycast(ray, out distance))
				{
					this.fieldPositions[i] = ray.GetPoint(distance);
				}
			}
			this.fieldPositions[9] = base.transform.position;
			// Segments are tested from the head backward, from 9–8 down to 2–1, and the first
			// blocking segment wins. A hit counts only if it is on enemyLayer and status.IsMuteki
			// is false.
			for (int j = 9; j > 1; j--)
			{
				if (this.fieldPositions[j] != Vector3.zero && this.fieldPositions[j - 1] != Vector3.zero)
				{
					RaycastHit raycastHit;
					if (Physics.Linecast(this.fieldPositions[j], this.fieldPositions[j - 1], out raycastHit, this.hitLayerMask) && raycastHit.transform.gameObject.layer == this.enemyLayer && !this.status.IsMuteki)
					{
						// The latch goes to the nearer end of the segment. On a segment of length
						// 2, a hit 0.8 from point j latches j, and a hit 1.2 away latches j−1.
						if (raycastHit.distance < Vector3.Distance(this.fieldPositions[j], this.fieldPositions[j - 1]) / 2f)
						{
							this.hitPointIndex = j;
						}
						else
						{
							this.hitPointIndex = j - 1;
						}
						this.hitObject = raycastHit.transform;
						break;
					}
				}
			}
			this.tps[9].Position = base.transform.localPosition;
		}
		else
		{
			// Once latched, only links past the hit point move freely; links 1 to hit−1 are eased
			// by the loop below instead.
			firstMovedIndex = Math.Min(this.hitPointIndex + 1, 9);
			if (this.ShotTransform.gameObject.activeInHierarchy)
			{
				this.tps[0].Position = base.transform.parent.worldToLocalMatrix.MultiplyPoint(this.ShotTransform.position);
				this.tps[this.hitPointIndex].Position = base.transform.parent.worldToLocalMatrix.MultiplyPoint(this.hitObject.position);
				for (int k = Math.Min(9, this.hitPointIndex) - 1; k > 0; k--)
				{
					float distanceToShooter = Vector3.Distance(this.tps[0].Position, this.tps[k].Position);
					Vector3 easeTarget = this.tps[0].Position;
					// Each inner link eases halfway toward the shooter. If the link is more than 5
					// units from the shooter, it eases instead toward the point 5 units from its
					// outer neighbour in the shooter's direction.
					if (distanceToShooter > 5f)
					{
						easeTarget = this.tps[k + 1].Position + (this.tps[0].Position - this.tps[k + 1].Position).normalized * 5f;
					}
					this.tps[k].Position = Vector3.Lerp(this.tps[k].Position, easeTarget, 0.5f);
					// Adds a vertical bulge that peaks mid-chain and swings once per second. For
					// example, hitPointIndex 4 gives firstMovedIndex 5, so link 2 gets
					// sin(0.4π)≈0.95 of the swing.
					this.tps[k].Position += Mathf.Sin((float)k / firstMovedIndex * Mathf.PI) * Vector3.up * 1f * Mathf.Sin(this.lifeTime * Mathf.PI * 2f);
				}
				if (this.PullPower != 0f)
				{
					Vector3 shooterPosition = this.ShotTransform.position;
					ray.origin = shooterPosition;
					ray.direction = (cameraPosition - shooterPosition).normalized;
					float shooterDistance;
					if (plane.Raycast(ray, out shooterDistance))
					{
						Vector3 shooterFieldPosition = ray.GetPoint(shooterDistance);
						Vector3 toTarget = this.hitObject.position - shooterFieldPosition;
						// The shooter is projected onto the field the same way as the links. The
						// held object then moves toward that point at PullPower units per second,
						// clamped so it never passes it.
						float pullStep = Mathf.Min(this.PullPower * Time.deltaTime, toTarget.magnitude);
						this.hitObject.position -= toTarget.normalized * pullStep;
					}
				}
			}
			this.tps[this.hitPointIndex].Position = base.transform.parent.worldToLocalMatrix.MultiplyPoint(this.hitObject.position);
			// While latched, the head is held at its last link, which undoes this frame's Move.
			base.transform.localPosition = this.tps[9].Position;
		}
		// Free links follow their predecessor in index order, so each tether uses the position
		// already moved this frame; link 9 is never moved here.
		for (int l = firstMovedIndex; l < 9; l++)
		{
			this.tps[l].Move(this.tps[Math.Max(0, l - 1)].Position, Time.deltaTime);
		}
		for (int m = 0; m < 10; m++)
		{
			lineRenderer.SetPosition(m, base.transform.parent.localToWorldMatrix.MultiplyPoint(this.tps[m].Position));
		}
	}

	public override void Move(float deltaTime, float maxVelocity = 0f)
	{
		this.Velocity += this.Acceleration * deltaTime;
		Vector3 nextLocalPosition = base.transform.localPosition + this.moveDir * (this.Velocity * Time.deltaTime);
		Vector3 nextWorldPosition = base.transform.parent.localToWorldMatrix.MultiplyPoint(nextLocalPosition);
		Vector3 step = nextWorldPosition - base.transform.position;
		float maxDistance = step.magnitude;
		RaycastHit raycastHit;
		// The step is tested against stage geometry in world space; on a hit, the head keeps its
		// current position for this frame.
		if (Physics.Raycast(base.transform.position, step.normalized, out raycastHit, maxDistance, this.stageLayerMask))
		{
			this.Hit(raycastHit.transform, raycastHit.point, raycastHit.normal);
			return;
		}
		base.transform.localPosition = nextLocalPosition;
	}

	public void Init(float distance)
	{
		if (this.tps == null)
		{
			this.tps = new EnemyThread.ThreadPoint[10];
		}
		for (int i = 0; i < 9; i++)
		{
			// Links are spread from shooter to head at i/10, so link 8 sits 80% of the way along;
			// UpdateThreadLine sets link 9 to the head.
			float fraction = i / 10f;
			this.tps[i].Position = Vector3.Lerp(base.transform.parent.worldToLocalMatrix.MultiplyPoint(this.ShotTransform.position), base.transform.localPosition, fraction);
			// Upward tilt and acceleration are graded along the chain: link 0 gets +0.25 up and no
			// acceleration, while link 8 gets +0.05 up and 80% of the head's acceleration.
			this.tps[i].MoveDir = this.MoveDir + Vector3.up * (1f - fraction) * 0.25f;
			this.tps[i].Acceleration = this.Acceleration * fraction;
			this.tps[i].Velocity = this.Velocity;
			// Link length is the shooter distance divided by ten, capped at 6.5; a distance of 40
			// gives 4, and 80 gives 6.5.
			this.tps[i].MaxDistance = Mathf.Min(6.5f, distance / this.tps.Length);
			this.tps[i].Init(6.5f);
		}
		LineRenderer lineRenderer = base.GetComponent<LineRenderer>();
		lineRenderer.positionCount = 0;
		this.lifeTime = 0f;
		this.hitPointIndex = -1;
		this.hitObject = null;
	}

	public override void Disappear()
	{
		this.lifeTime = this.LifeLength - 0.1f;
	}
}
