/*
 * Pool manager for thread shots. Shot starts a coroutine that fires a preset's volleys one
 * Interval apart. Each bullet is placed where the muzzle appears on the field plane from the
 * camera, then aimed, spread and configured before Init. Pauses hold every wait, and the run ends
 * when the preset is missing, the pool is empty or the shooter goes inactive.
 */
using ShootingEngine;
using System;
using System.Collections;
using UnityEngine;

public class EnemyThreadManager : BulleteManagerBase<EnemyThread>
{
	[SerializeField]
	private MasterData masterData;

	[SerializeField]
	private TimeManager tm;

	[SerializeField]
	private Player player;

	[SerializeField]
	private GameStatus status;

	private Xorshift random = new Xorshift();

	protected override void Awake()
	{
		base.Awake();
		// The seed is the seconds since startup truncated to a whole number; 3.7 becomes 3.
		this.random.SetSeed((ulong)Time.realtimeSinceStartup);
	}

	public override void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time)
	{
		// The muzzle is kept in the shooter's local space so that each volley follows the shooter
		// as it moves.
		Vector3 localPosition = transform.worldToLocalMatrix.MultiplyPoint(shotPosition);
		base.StartCoroutine(this._Shot(transform, presetId, localPosition, rotation, localTime, time));
	}

	private IEnumerator _Shot(Transform transform, int presetId, Vector3 localPosition, Quaternion rotation, int localTime, int time)
	{
		EnemyShotMasterRecord info;
		if (!this.masterData.EnemyShotMaster.TryGetValue(presetId, out info))
		{
			yield break;
		}
		int count = 0;
		while (count < info.Count)
		{
			while (Pauser.IsPausing)
			{
				yield return null;
			}
			Matrix4x4 fieldMatrix = base.transform.localToWorldMatrix;
			Vector3 cameraPos = Camera.main.transform.position;
			Vector3 up = fieldMatrix.MultiplyVector(Vector3.up);
			Plane plane = new Plane(up, MathUtil.GetPosition(fieldMatrix));
			Vector3 position = transform.localToWorldMatrix.MultiplyPoint(localPosition);
			Vector3 dir = (position - cameraPos).normalized;
			Ray ray = new Ray(cameraPos, dir);
			float enter;
			if (plane.Raycast(ray, out enter))
			{
				Vector3 point = cameraPos + dir * enter;
				for (int i = 0; i < info.CountAtOnce; i++)
				{
					EnemyThread bullet = this.FetchBullet();
					if (bullet == null)
					{
						yield break;
					}
					Vector3 fieldPos = fieldMatrix.inverse.MultiplyPoint(point);
					float aimAngle = 0f;
					if (info.Aim == EnemyShotAim.Player)
					{
						Vector3 playerToShot = (fieldPos - this.player.transform.localPosition).normalized;
						aimAngle = MathUtil.Get2DAngle(playerToShot.x, playerToShot.z);
					}
					else
					{
						aimAngle = (MathUtil.GetRotation(transform.worldToLocalMatrix) * rotation).eulerAngles.y;
					}
					// Random spread of about ±Fluctuations/2. For example, Fluctuations 10 draws
					// from −5000 to 5000 thousandths.
					float angleOffset = this.random.Range((int)(info.Fluctuations * -500f), (int)(info.Fluctuations * 500f)) / 1000f;
					if (info.WaveAmplitude != 0f && info.WaveFrequency != 0f)
					{
						float elapsedSeconds = (float)count * info.Interval / TimeManager.Fps;
						// Volley time in seconds drives a sine shifted by π/2, which is a cosine,
						// so the first volley gets the full WaveAmplitude.
						angleOffset += Mathf.Sin(elapsedSeconds * info.WaveFrequency * 6.28318548f + 1.57079637f) * info.WaveAmplitude;
					}
					if (info.CountAtOnce > 1)
					{
						// Bullets in one volley fan out evenly across Angle, centred on the aim;
						// Angle 30 with three bullets gives −15, 0 and 15.
						angleOffset += info.Angle * i / (info.CountAtOnce - 1) - info.Angle / 2f;
					}
					bullet.Angle = aimAngle + angleOffset;
					bullet.Velocity = info.Velocity;
					bullet.Acceleration = info.Acceleration;
					bullet.transform.localPosition = fieldPos;
					// ShotTransform must be set before Init, because Init lays the chain out from
					// the shooter. The player-to-shooter distance passed to Init sets the link
					// length.
					bullet.ShotTransform = transform;
					bullet.LifeLength = info.LifeLength;
					bullet.PullPower = info.PullPower;
					bullet.Damage = info.Damage;
					float playerDistance = Vector3.Distance(this.player.transform.position, transform.position);
					bullet.Init(playerDistance);
					bullet.Move(1f / TimeManager.Fps, 0f);
				}
			}
			int framesWaited = 0;
			// Interval counts only unpaused frames.
			while (framesWaited < info.Interval)
			{
				yield return null;
				while (Pauser.IsPausing)
				{
					yield return null;
				}
				framesWaited++;
			}
			if (!transform.gameObject.activeSelf)
			{
				yield break;
			}
			count++;
		}
	}

	public void Begin()
	{
	}

	public void UpdateShot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time)
	{
	}

	public void End()
	{
	}

	protected override bool Shot(Vector3 position, float time, WeaponMasterRecord weapon)
	{
		return true;
	}
}
