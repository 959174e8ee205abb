/*
 * One orbiting bullet of the core attack, pooled by MotherShipCoreShotManager, which sets its
 * target angle and distance before calling Init. Init fixes the orbit centre: a ray from the
 * camera through the core collider meets the parent's plane, and the hit is turned into
 * parent-local space and pushed 2 units forward. Each frame, Move eases the bullet outward and
 * around this centre. Then a secondary shot is emitted for every shot time the clock has passed,
 * and the manager's boss life rate sets the gap.
 */
using UnityEngine;
using ShootingEngine;

public class MotherShipCoreShot : ShotBase {

	public EnemyShotMasterRecord ShotInfo { get; set; }

	EnemyShotManager enemyShotManager;
	MotherShipCoreShotManager manager;

	protected override string TargetLayerName {
		get { return "Player"; }
	}

	public float CircleAngle { get; set; }

	public float TargetCircleAngle { get; set; }

	public float Distance { get; set; }

	public float TargetDistance { get; set; }

	public float ShotInterval {
		get {
			if(QuestSelectMenuViewModel.questFlag && QuestSelectMenuViewModel.questData.Id == 1058){
				// Quest 1058 replaces the life-rate multiplier with a fixed 0.01, which keeps the
				// gap near its lower bound.
				return Mathf.Max(ShotInfo.WaveAmplitude / ShootingEngine.TimeManager.Fps, ShotInfo.Interval / (float)ShootingEngine.TimeManager.Fps * 0.01f);
			}
			// The gap is scaled by the boss life rate but never goes below WaveAmplitude frames.
			// With Fps 60, Interval 120 and WaveAmplitude 6, a rate of 0.5 gives max(0.1, 1.0) = 1
			// second, and a rate of 0 gives the 0.1 second floor.
			return Mathf.Max(ShotInfo.WaveAmplitude / ShootingEngine.TimeManager.Fps, ShotInfo.Interval / (float) ShootingEngine.TimeManager.Fps * manager.BossHPRate);
		}
	}

	Transform centerObject;
	Vector3 centerPosition;

	public void Init()
	{
		Distance = 0f;

		Plane plane = new Plane(transform.parent.up, transform.parent.position);
		Ray ray = new Ray(Camera.main.transform.position, (centerObject.position - Camera.main.transform.position).normalized);
		float enter;
		plane.Raycast(ray, out enter);
		centerPosition = transform.parent.worldToLocalMatrix.MultiplyPoint(ray.GetPoint(enter)) + Vector3.forward * 2f;
		time = 0;
		shotTime = ShotInterval; // 最初の一個目も、振幅時間と波長時間をずらすというすごい感覚で射撃インターバルとなる
	}

	float time;
	float shotTime;

	public void Awake()
	{
		// The shot manager is expected exactly four parents up, so this bullet only works at that
		// depth in the hierarchy.
		enemyShotManager = transform.parent.parent.parent.parent.GetComponent<EnemyShotManager>();
		centerObject = UiUtil.FindTransform("Mission6:TimeManager/ENM011_001/CoreCollider");
		manager = GetComponentInParent<MotherShipCoreShotManager>();
	}

	protected override void DestroyBullet()
	{
		manager.DestroyBullet(this);
	}

	protected override void Hit(Transform target, Vector3 position, Vector3 normal)
	{

	}

	protected override void Update()
	{
		float prevCircleAngle = CircleAngle;
		// This holds the world position from before Move, and the emitted shot is interpolated
		// from it.
		Vector3 prevLocalPosition = transform.position;

		Move();


		float prevTime = time;
		time += Time.deltaTime;

		// A loop rather than an if, so a short interval or a long frame emits several shots in one
		// Update.
		while (time >= shotTime)
		{
			// This is the fraction of this frame's step at which the shot time falls. For example,
			// prevTime 0.9, time 1.1 and shotTime 1.0 give 0.5, so the shot starts halfway between
			// the two positions.
			float dt = (shotTime - prevTime) / (time - prevTime);

			Vector3 position = Vector3.Lerp(prevLocalPosition, transform.position, dt);
			enemyShotManager.Shot(transform, ShotInfo.EmitID, position, transform.rotation);
			if (enemyShotManager.FindShotInfo(ShotInfo.EmitID).ShotType == EnemyShotType.Thunder)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play(62105);
			}

			shotTime += ShotInterval;
		}
	}

	void Move()
	{
		if (Distance < TargetDistance)
		{
			// Distance grows at 10 units per second, and CircleAngle turns at 90 degrees per
			// second. Both are clamped so that neither passes its target.
			Distance += Time.deltaTime * 10f;
			Distance = Mathf.Min(Distance, TargetDistance);
		}

		if (CircleAngle != TargetCircleAngle)
		{
			if (CircleAngle < TargetCircleAngle)
			{
				CircleAngle += Time.deltaTime * 90f;
				CircleAngle = Mathf.Min(CircleAngle, TargetCircleAngle);
			}
			else
			{
				CircleAngle -= Time.deltaTime * 90f;
				CircleAngle = Mathf.Max(CircleAngle, TargetCircleAngle);
			}
		}

		// The shared manager clock drives every bullet's orbit together, while CircleAngle keeps
		// each bullet at its own spacing.
		float angle = manager.CircleTime * ShotInfo.Velocity + CircleAngle;

		// y方向も周期が違うサインカーブ混ぜようとしたが、なんか良い感じにならなかったのでやめた。キャラはx方向に平面移動してるみたい
		transform.localPosition = centerPosition + new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), 0f, Mathf.Sin(angle * Mathf.Deg2Rad) * 1.2f) * Distance;
		transform.localRotation = Quaternion.Euler(0, -angle, 0);

		Debug.DrawLine(transform.position, transform.position + transform.forward, Color.green);
	}

	//タイムアウトで消えるとき
	public override void Disappear()
	{
		DestroyBullet();
	}
}
