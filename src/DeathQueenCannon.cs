/*
 * Drives one cannon of the parent DeathQueenObject. While the body's attack flag for this cannon's
 * side (abdomen or back) is set, a timer runs up to that side's interval. Over the last flashTime
 * seconds the emissive material brightens along the body's curve, and the side's shot fires once
 * the interval is crossed. A shot is skipped when a Blind-layer collider lies between the main
 * camera and the shot point. Start needs the parent body and the enemy shot manager to already
 * exist.
 */
using UnityEngine;
using ShootingEngine;

public class DeathQueenCannon : MonoBehaviour
{
	const float flashTime = 0.25f;
	[SerializeField] bool abdomen = true;

	Transform shotPoint;
	DeathQueenObject body;
	float time;
	EnemyShotManager enemyShotManager;
	Material flashMaterial;
	int emissionIntensityNameId;
	int blindLayerMask;
	float afterShotTime;

	bool IsAttack { get { return abdomen ? body.AbdomenAttack : body.BackAttack; } }
	float Interval { get { return abdomen ? body.AbdomenAttackInterval : body.BackAttackInterval; } }
	int ShotId { get { return abdomen ? body.AbdomenAttackShotId : body.BackAttackShotId; } }

	void Start()
	{
		shotPoint = transform.Find("model/ShotPoint");
		body = transform.parent.GetComponent<DeathQueenObject>();
		enemyShotManager = UiUtil.FindComponent<EnemyShotManager>("MissionCommon:EnemyTimeManager");
		flashMaterial = GetComponentInChildren<Renderer>().materials[1];
		emissionIntensityNameId = Shader.PropertyToID("_emission_intensity");
		blindLayerMask = LayerMask.GetMask("Blind");

		var shotInfo = enemyShotManager.FindShotInfo(ShotId);
		// Hold time after a shot before the timer wraps. For example, LifeLength 2, Count 10 and
		// Interval 6 at 60 fps give 2 + 10 × 0.1 × 0.1 = 2.1 seconds.
		afterShotTime = shotInfo.LifeLength + shotInfo.Count * ((float)shotInfo.Interval / TimeManager.Fps) * 0.1f;
	}

	void Update()
	{
		float emissionIntensity = body.EmissionCurve.Evaluate(0f);

		if (IsAttack)
		{
			var prevTime = time;
			// A fresh start offsets the timer by sibling index × 0.25 s, so sibling cannons flash
			// and fire in turn rather than all together.
			if (time == 0)
			{
				time = transform.GetSiblingIndex() * flashTime;
			}
			time += Time.deltaTime;

			if (time > Interval - flashTime)
			{
				var t = (time - (Interval - flashTime)) / flashTime;
				emissionIntensity = body.EmissionCurve.Evaluate(t);
			}

			// True only on the frame the timer crosses Interval, so each cycle shoots at most
			// once.
			if (prevTime < Interval && time > Interval)
			{
				var ray = new Ray();
				ray.origin = Camera.main.transform.position;
				var shotPointPos = shotPoint.position;
				var pointVec = shotPointPos - ray.origin;
				ray.direction = pointVec.normalized;

				if (!Physics.Raycast(ray, pointVec.magnitude, blindLayerMask))
				{
					enemyShotManager.Shot(shotPoint, ShotId, shotPoint.position, shotPoint.rotation, 0, 0);

					SingletonMonoBehaviour<SoundManager>.Instance.Play(62104, null, 1f);
					Debug.DrawLine(ray.origin, shotPointPos, Color.green, 1f);
				}
			}
			if (time > Interval)
			{
				emissionIntensity = body.EmissionCurve.Evaluate(1f);
			}

			// Past Interval the timer keeps full emission for afterShotTime. It then drops by
			// Interval while keeping its overshoot.
			if (time > Interval + afterShotTime)
			{
				time -= Interval;
			}
		}
		else
		{
			// Resetting to exactly 0 re-arms the sibling offset for the next attack.
			time = 0f;
		}

		flashMaterial.SetFloat(emissionIntensityNameId, emissionIntensity);
	}
}
