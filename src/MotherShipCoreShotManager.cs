/*
 * Pools the orbiting core bullets and places them in local coordinates. It runs a shared orbit
 * clock, CircleTime, that advances faster as boss life falls. On each local-coordinate shot it
 * takes a bullet from the pool, starts it at the last slot of an evenly divided circle, and gives
 * every active child a new evenly spaced target angle.
 */
using UnityEngine;
using ShootingEngine;

public class MotherShipCoreShotManager : EnemyShotManagerBase<MotherShipCoreShot> {

	protected override bool WorldCoordinate {
		get { return false; }
	}

	[SerializeField] float circleTime;
	public float CircleTime {
		get { return this.circleTime; }
		set { this.circleTime = value; }
	}

	[SerializeField]float circleAngle;

	public float BossHPRate
	{
		get
		{
			return (float)Status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePointRate);
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	void Update()
	{
		if(!QuestSelectMenuViewModel.questFlag){
			// The clock speed is 1 + 4 × (1 - life rate) times real time, so at a life rate of
			// 0.25 the bullets orbit 4 times as fast, and at 0 they orbit 5 times as fast.
			this.CircleTime += Time.deltaTime + Time.deltaTime * (1f - BossHPRate) * 4f;
		}else{
			if(QuestSelectMenuViewModel.questData.Id == 1058){
				// Quest 1058 fixes the speed near the maximum, at 1 + 0.99 × 4 = 4.96 times real
				// time.
				this.CircleTime += Time.deltaTime + Time.deltaTime * (0.99f) * 4f;
			}else{
				this.CircleTime += Time.deltaTime + Time.deltaTime * (1f - BossHPRate) * 4f;
			}
		}
	}

	protected override void ShotLocalCoordinate(Transform shotPoint, Vector3 localPostion, float localAngle, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
	{
		var bullet = FetchBullet();

		if (bullet == null)
		{
			return;
		}

		int childCountMask = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
			{
				++childCountMask;
			}
		}

		bullet.Angle = localAngle;
		// With n active children the new bullet starts and targets 360 × (n - 1) / n degrees, e.g.
		// 270 for four.
		bullet.CircleAngle = bullet.TargetCircleAngle = 360f * (childCountMask - 1) / childCountMask; // めにくい弾で回転弾ができる、という意味不明な途中のを実装でこうなっていた
		bullet.TargetDistance = 5f;

		bullet.transform.localPosition = localPostion; //発射位置
		// The scale grows with the camera's field of view relative to 40.
		bullet.transform.localScale = Vector3.one * shot.Scale * Camera.main.fieldOfView / 40; //40 is default camera fov.

		bullet.ShotInfo = shot;
		bullet.Init();

		// 残りの回転弾の角度設定
		for (int i = 0; i < transform.childCount; ++i)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
			{
				var b = transform.GetChild(i).GetComponent<MotherShipCoreShot>();
				// i is the child's index among all children, inactive ones included, so the
				// spacing is even only when the active children come first and in order.
				b.TargetCircleAngle = 360f * i / childCountMask + circleAngle;
			}
		}
	}

	protected override void ShotWorldCoordinate(Transform shotPoint, Vector3 postion, Quaternion rotation, float targetDistance, EnemyShotMasterRecord shot, float flyingTime)
	{

	}
}
