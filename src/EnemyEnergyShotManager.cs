/*
 * Spawns enemy energy bullets from master-data shot records. Each Shot call starts a coroutine
 * that runs the record's Count volleys. For each volley it projects the emitter's position from
 * the main camera onto the field plane (through this object, with normal along its up) and lays
 * CountAtOnce bullets there. The first bullet fixes an aim angle in field-local XZ, toward the
 * player, toward the camera, or along the emitter's backward direction; each bullet then adds
 * random, wave and fan offsets. Volleys are Interval frames apart and pause with Pauser, and an
 * empty bullet pool ends the burst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using ShootingEngine;

public class EnemyEnergyShotManager : BulleteManagerBase<EnemyNormalShot>
{
	/// <summary>
	/// Half-width, in world units along the emitter's right, of the span a multi-bullet volley is
	/// spread over.
	/// </summary>
	const float MaxSide = 1.5f;

	[SerializeField] MasterData masterData;
	[SerializeField] TimeManager tm;
	[SerializeField] Player player;
	[SerializeField] GameStatus status;
	protected SphereCollider playerCollider;

	Xorshift random = new Xorshift ();

	protected override void Awake ()
	{
		base.Awake ();

		random.SetSeed ((ulong)Time.realtimeSinceStartup);

		if (player != null) {
			playerCollider = player.GetComponent<SphereCollider> ();
		}
	}

	void Upadate ()
	{
	}

	public override void Shot (Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time)
	{
		Vector3 localPosition = this.transform.worldToLocalMatrix.MultiplyPoint (shotPosition);

		// Each call runs its own coroutine, so overlapping bursts proceed independently.
		StartCoroutine (_Shot (transform, presetId, localPosition, rotation, localTime, time));
	}

	IEnumerator _Shot (Transform transform, int presetId, Vector3 localPosition, Quaternion rotation, int localTime, int time)
	{
		EnemyShotMasterRecord info;
		if (!masterData.EnemyShotMaster.TryGetValue (presetId, out info)) {
			Debug.LogWarningFormat ("{0} : ID {1} is not found", base.GetType ().Name, presetId);
			yield break;
		}

		// Player and camera positions are captured once per burst, so aimed bullets target where
		// they were when firing began.
		var playerLocalPositon = player.transform.localPosition;
		var cameraLocalPosition = this.transform.worldToLocalMatrix.MultiplyPoint (Camera.main.transform.position);
		// NaN marks the aim angle as not yet chosen. It is computed for the first bullet and
		// reused for the rest of the burst, except for the shot types below, which reset it every
		// volley.
		float fieldLocalAngle = float.NaN;
		float targetDistance = 0;
		for (int count = 0; count < info.Count; count++) {
			while (Pauser.IsPausing) {
				yield return null;
			}

			// Re-read from the emitter every volley, so the bullets of a moving emitter follow it.
			localPosition = this.transform.worldToLocalMatrix.MultiplyPoint (transform.position);
			var worldPosition = this.transform.localToWorldMatrix.MultiplyPoint (localPosition);

			// Fieldの座標系
			var fieldMatrix = this.transform.localToWorldMatrix;
			Vector3 cameraPos = Camera.main.transform.position;
			Vector3 up = this.transform.up;
			Plane plane = new Plane (up, this.transform.position);
			var position = worldPosition;
			// Queen, huge spider and thunder shots take the emitter's current position and
			// rotation each volley and re-aim.
			if (info.ShotType == EnemyShotType.QueenShot || info.ShotType == EnemyShotType.HugeSpiderShot || info.ShotType == EnemyShotType.Thunder) {
				position = transform.position;
				rotation = transform.rotation;
				fieldLocalAngle = float.NaN;
			}
			Vector3 dir = (position - cameraPos).normalized;
			Ray ray = new Ray (cameraPos, dir);
			float distance;
			// If the camera ray misses the field plane, for example because it runs parallel to
			// it, this volley spawns nothing but still waits out its interval.
			if (plane.Raycast (ray, out distance)) {
				var hitPosition = cameraPos + dir * distance;
				var minPos = hitPosition - transform.right * MaxSide;
				var maxPos = hitPosition + transform.right * MaxSide;
				Debug.DrawLine (cameraPos, hitPosition, Color.red, 1.1f);

				for (int countAtOnce = 0; countAtOnce < info.CountAtOnce; countAtOnce++) {
					var shot = FetchBullet ();
					// 現時点で弾が存在していないなら中断
					if (shot == null) {
						yield break;
					}

					// Fieldローカルに変換
					Vector3 worldHitPos = this.transform.worldToLocalMatrix.MultiplyPoint (hitPosition);
					Vector3 minLocalPos = this.transform.worldToLocalMatrix.MultiplyPoint (minPos);
					Vector3 maxLocalPos = this.transform.worldToLocalMatrix.MultiplyPoint (maxPos);
					Matrix4x4 localFieldMatrix = tm.FieldMatrix.GetFieldMatrix (time);

					float angle;
					if (float.IsNaN (fieldLocalAngle)) {
						if (info.Aim == EnemyShotAim.Player) {
							Vector3 dirVec = (worldHitPos - playerLocalPositon).normalized;
							fieldLocalAngle = MathUtil.Get2DAngle (dirVec.x, dirVec.z);
							targetDistance = Vector3.Distance(worldHitPos, playerLocalPositon);
						} else if (info.Aim == EnemyShotAim.Camera) {
							Vector3 dirVec = (worldHitPos - cameraLocalPosition).normalized;
							fieldLocalAngle = MathUtil.Get2DAngle (dirVec.x, dirVec.z);
							targetDistance = Vector3.Distance(worldHitPos, cameraLocalPosition);
						} else {
							// Fixed aim: the emitter rotation's backward direction, flattened into
							// field-local XZ, with a nominal target distance of 10.
							Vector3 dirVec = rotation * Vector3.back;
							Vector3 localDir = this.transform.worldToLocalMatrix.MultiplyVector (dirVec);
							fieldLocalAngle = MathUtil.Get2DAngle (localDir.x, localDir.z);
							targetDistance = 10f;
						}
					}

					// ずれを求める
					float fluct = random.Range ((int)(info.Fluctuations * -500), (int)(info.Fluctuations * 500)) / 1000f;

					if (info.WaveAmplitude != 0 && info.WaveFrequency != 0) {
						// Phase comes from the volley's start time in seconds. The +π/2 term
						// starts the first volley at the wave's peak, +WaveAmplitude.
						float startTime = count * info.Interval / (float)TimeManager.Fps;
						fluct += Mathf.Sin (startTime * info.WaveFrequency * Mathf.PI * 2 + Mathf.PI / 2) * info.WaveAmplitude;
					}

					if (info.CountAtOnce > 1) {
						// Even fan: bullet k of n gets Angle·k/(n−1) − Angle/2. For example, Angle
						// 30 with 3 bullets gives −15, 0 and +15.
						fluct += info.Angle * countAtOnce / (info.CountAtOnce - 1) - info.Angle / 2;
					}

					angle = fieldLocalAngle + fluct;

					float localHitPosX=0;
					float localHitPosZ=0;
					if (info.CountAtOnce > 1) {
						// One is subtracted from CountAtOnce/(CountAtOnce-1), leaving 1/(CountAtOnce-1);
						// e.g. 3 bullets give 0.5 per step, so positions at 0, 0.5 and 1 across the
						// spread width.
						var maxTime = info.CountAtOnce / (float)(info.CountAtOnce - 1);
						maxTime -= 1f;

						localHitPosX = Mathf.Lerp (minLocalPos.x, maxLocalPos.x, maxTime * countAtOnce);
						localHitPosZ = Mathf.Lerp (minLocalPos.z, maxLocalPos.z, maxTime * countAtOnce);
					} else {
						localHitPosX = worldHitPos.x;
						localHitPosZ = worldHitPos.z;
					}

					// Height stays at the projected hit point's; only X and Z are spread.
					Vector3 localHitPosition = new Vector3(localHitPosX, worldHitPos.y, localHitPosZ);

					shot.Angle = angle;

					shot.transform.localPosition = localHitPosition;
					shot.transform.localScale = Vector3.one * info.Scale;
					shot.ShotInfo = info;
					shot.SetTargetDistance(playerCollider, targetDistance, shot.transform.position);
					shot.HitStage = info.ShotType == EnemyShotType.QueenShot;
					shot.Move (1f / TimeManager.Fps, 0);
				}
			}

			// Waits Interval rendered frames between volleys; frames spent paused are not counted.
			for (int i = 0; i < info.Interval; i++) {
				yield return null;
				while (Pauser.IsPausing) {
					yield return null;
				}
			}
			// Ends the burst once an emitter carrying a MoveObject has been deactivated; emitters
			// without one keep firing.
			if (transform.GetComponent<MoveObject>() != null && !transform.gameObject.activeSelf) {
				yield break;
			}
		}
	}

	public void Begin () {
	}
	public void UpdateShot (Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time) {
	}
	public void End () {
	}

	protected override bool Shot (Vector3 position, float time, WeaponMasterRecord weapon)
	{
		return true;
	}
}
