/*
 * Drives a boss enemy along a timeline and keeps its animation, head and effects in step with it.
 * GetPositionAndRotation picks the timeline points around the current time and resolves each to a
 * pose: a motion point adds its local offset and rotation, eased over its length, on top of its
 * own pose or the previous point's end pose. Gaps between points are blended linearly. While
 * playing, UpdateAnimator then switches Animator states, sets a move speed from frame-to-frame
 * travel and turns the head toward the player in viewport space. Animation events call the step,
 * shot and sound methods, which spawn dust or water particles, shake both cameras and fire shots.
 */
using DG.Tweening;
using ShootingEngine;
using UnityEngine;

public class ErginusObject : GiantAntObject, IBossPhaseChangedEvent
{
	[SerializeField]
	private ParticleSystem dustParticle;

	[SerializeField]
	private ParticleSystem waterParticle;

	[SerializeField]
	private Transform leftFoot;

	[SerializeField]
	private Transform rightFoot;

	[SerializeField]
	private Transform leftHand;

	[SerializeField]
	private Transform rightHand;

	[SerializeField]
	private Transform head;

	[SerializeField]
	private HornThunderEffect[] horns;

	[SerializeField]
	private ParticleSystem bigDamageEffect;

	/// <summary>
	/// Smoothed head turn fed to the HeadDir animator float; it stays within -1..1 because every
	/// target it is lerped toward is clamped to that range.
	/// </summary>
	private float headAngle;

	/// <summary>
	/// Param of the most recent motion point seen by UpdateAnimator; FireThunder uses it as the
	/// shot ID.
	/// </summary>
	private int currMotionParam;

	/// <summary>
	/// Both enemy-time cameras, looked up once in Init and shaken by every step whose ray hits the
	/// ground.
	/// </summary>
	private CameraObject[] cameras;

	/// <summary>
	/// World position at the end of the previous UpdateAnimator call, used to derive per-frame
	/// travel speed.
	/// </summary>
	private Vector3 prevPostion;

	/// <summary>
	/// The boss counts as dead once the shared status reaches the mission-clear state, not by its
	/// own hit points.
	/// </summary>
	public override bool IsDead
	{
		get
		{
			return Status.State == GameStates.MissonClear;
		}
	}

	protected override void Init()
	{
		base.Init();
		// UpdateAnimator calls Init every frame, so this null check makes the camera lookups
		// happen only once.
		if (cameras == null)
		{
			cameras = new CameraObject[2];
			cameras[0] = UiUtil.FindComponent<CameraObject>("MissionCommon:EnemyTimeManager/Camera");
			cameras[1] = UiUtil.FindComponent<CameraObject>("MissionCommon:EnemyTimeManager/Camera2");
		}
		status.AddReciever(base.gameObject);
		if (player == null)
		{
			player = UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field/Player").GetComponent<Player>();
		}
	}

	public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
	{
		position = Vector3.zero;
		rotation = Quaternion.identity;
		// Only points that carry a position, or motion points (which can inherit one from the
		// point before), take part in the pose lookup.
		PointObject[] timeObjects = tlo.GetTimeObjects<PointObject>((PointObject i) => i.PositionEnabled || i is MotionObject);
		if (timeObjects.Length == 0)
		{
			return;
		}
		int localTime = time - tlo.StartTime;
		tlo.GetNearstPoints(timeObjects, localTime, out var prevIndex, out var nextIndex);
		// If either neighbour index is -1, the zero position and identity rotation set above are
		// returned.
		if (prevIndex == -1 || nextIndex == -1)
		{
			return;
		}

		// When the time lies inside a point's own span, that point alone gives the pose; rotation
		// is resolved first because a motion point's position offset is turned by it.
		if (localTime >= timeObjects[prevIndex].StartTime && localTime <= timeObjects[prevIndex].EndTime)
		{
			rotation = GetRotationInTimeObject(tlo, time, fieldMtx, timeObjects, prevIndex, localTime);
			position = GetPositionInTimeObject(tlo, time, fieldMtx, timeObjects, prevIndex, localTime, rotation);
		}
		else if (localTime >= timeObjects[nextIndex].StartTime && localTime <= timeObjects[nextIndex].EndTime)
		{
			rotation = GetRotationInTimeObject(tlo, time, fieldMtx, timeObjects, nextIndex, localTime);
			position = GetPositionInTimeObject(tlo, time, fieldMtx, timeObjects, nextIndex, localTime, rotation);
		}
		else
		{
			// In a gap, the end pose of the previous point and the start pose of the next are
			// blended, with times made absolute by adding the timeline start; e.g. start 0, prev
			// end 100, next start 140 and time 110 give divT = 10 / 40 = 0.25.
			int prevTime = timeObjects[prevIndex].EndTime + tlo.StartTime;
			Quaternion prevRot = GetRotationInTimeObject(tlo, prevTime, fieldMtx, timeObjects, prevIndex, timeObjects[prevIndex].EndTime);
			Vector3 prevPos = GetPositionInTimeObject(tlo, prevTime, fieldMtx, timeObjects, prevIndex, timeObjects[prevIndex].EndTime, prevRot);

			int nextTime = timeObjects[nextIndex].StartTime + tlo.StartTime;
			Quaternion nextRot = GetRotationInTimeObject(tlo, nextTime, fieldMtx, timeObjects, nextIndex, timeObjects[nextIndex].StartTime - 1);
			Vector3 nextPos = GetPositionInTimeObject(tlo, nextTime, fieldMtx, timeObjects, nextIndex, timeObjects[nextIndex].StartTime - 1, nextRot);

			float divT = (float)(time - prevTime) / (float)(nextTime - prevTime);
			position = Vector3.Lerp(prevPos, nextPos, divT);
			//位置だけY座標はアニメーションから取る
			position.y = transform.position.y;
			rotation = Quaternion.Lerp(prevRot, nextRot, divT);
		}

		//存在しないアニメーションパターン用(首の動きのオブジェクトがないので)
		rotation = Quaternion.Euler(0f, rotation.eulerAngles.y, 0f);

		// Animator work runs only in play mode, so editor previews of the timeline get the bare
		// pose.
		if (Application.isPlaying)
		{
			UpdateAnimator(tlo, localTime, ref position, ref rotation);
		}
	}

	/// <summary>
	/// A motion point without its own position starts from the previous point's end pose, resolved
	/// recursively so chained motion points stack. The rotation argument is then replaced by that
	/// previous end rotation before LocalPosition is turned and scaled by progress. For example,
	/// StartTime 0, TimeLength 200 and localTime 50 give t2 = 0.25 before the curve, so a quarter
	/// of the offset is applied.
	/// </summary>
	private Vector3 GetPositionInTimeObject(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, PointObject[] pts, int index, int localTime, Quaternion rotation)
	{
		if (pts[index] is MotionObject)
		{
			MotionObject mo = (MotionObject)pts[index];

			Vector3 position;

			if (pts[index].PositionEnabled)
			{
				position = pts[index].Position;
			}
			else
			{
				rotation = GetRotationInTimeObject(tlo, tlo.StartTime + pts[index - 1].EndTime, fieldMtx, pts, index - 1, pts[index - 1].EndTime);
				position = GetPositionInTimeObject(tlo, tlo.StartTime + pts[index - 1].EndTime, fieldMtx, pts, index - 1, pts[index - 1].EndTime, rotation);
			}

			//アニメーションの進行
			float t2 = pts[index].TimeLength == 0 ? 0 : Mathf.Min(1f, (float)(localTime - pts[index].StartTime) / (float)pts[index].TimeLength);
			// An optional TransformCurve remaps linear progress; without it progress stays linear.
			if (mo.TransformCurve != null)
				t2 = mo.TransformCurve.Evaluate(t2);

			// Progress is capped at 1, so after the span ends the full offset stays applied.
			position += rotation.GetMatrix().MultiplyVector(mo.LocalPosition) * t2;

			return position;
		}
		else
		{
			return pts[index].Position;
		}
	}

	/// <summary>
	/// Works like the position lookup: the base is the point's own Euler rotation, or recursively
	/// the previous point's end rotation, and LocalRotation is blended in by the same eased
	/// progress.
	/// </summary>
	private Quaternion GetRotationInTimeObject(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, PointObject[] pts, int index, int localTime)
	{
		if (pts[index] is MotionObject)
		{
			MotionObject mo = (MotionObject)pts[index];

			Quaternion baseRot;

			if (pts[index].RotationEnabled)
			{
				baseRot = Quaternion.Euler(pts[index].Rotation);
			}
			else
			{
				baseRot = GetRotationInTimeObject(tlo, tlo.StartTime + pts[index - 1].EndTime, fieldMtx, pts, index - 1, pts[index - 1].EndTime);
			}

			//アニメーションの進行
			float t2 = pts[index].TimeLength == 0 ? 0 : Mathf.Min(1f, (float)(localTime - pts[index].StartTime) / (float)pts[index].TimeLength);
			if (mo.TransformCurve != null)
				t2 = mo.TransformCurve.Evaluate(t2);

			// Multiplying on the right applies LocalRotation in the base's local frame; at t2 = 0
			// the base rotation comes back unchanged.
			return Quaternion.Lerp(baseRot, baseRot * Quaternion.Euler(mo.LocalRotation), t2);
		}
		else
		{
			return Quaternion.Euler(pts[index].Rotation);
		}
	}

	/// <summary>
	/// Each motion point whose start falls inside the local window, both ends inclusive,
	/// cross-fades to its state. The fade is skipped only when layer 0 already plays that state and
	/// it loops, so a non-looping state restarts.
	/// </summary>
	protected override void OnEmitObjects(TimeLineObject tlo, int fromTime, int toTime)
	{
		int localFromTime = fromTime - tlo.StartTime;
		int localToTime = toTime - tlo.StartTime;
		for (int i = 0; i < tlo.Points.Count; i++)
		{
			TimeObject to = tlo.Points[i];
			if (to.StartTime >= localFromTime && to.StartTime <= localToTime && to is MotionObject)
			{
				MotionObject mo = (MotionObject)to;
				AnimatorStateInfo astate = animator.GetCurrentAnimatorStateInfo(0);
				if (!astate.loop || !astate.IsName(mo.StateName))
				{
					animator.CrossFade(mo.StateName, mo.TransitionDuration);
				}
			}
		}
	}

	/// <summary>
	/// Leaves the position and rotation it receives unchanged; it only drives the Animator and
	/// head.
	/// </summary>
	protected override void UpdateAnimator(TimeLineObject tlo, int localTime, ref Vector3 position, ref Quaternion rotation)
	{
		if (!IsActive)
		{
			return;
		}
		gameObject.SetActive(true);
		InitAnimator();
		Init();

		TimeObject to = tlo.GetPointAtTime(localTime);

		// Inside a repeat point, time is mapped back into the repeated span so the point being
		// repeated is found.
		if (to is RepeatObject)
		{
			RepeatObject rp = (RepeatObject)to;
			localTime = rp.GetRepeadtLocalTime(localTime);
			to = tlo.GetPointAtTime(localTime);
		}

		float lerpSpeed = 0;
		float speed = 1;
		// With no motion point at this time, the state named ENA006_003 is cross-faded in unless
		// it or Idle is already current or pending.
		if (!(to != null && to is MotionObject))
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
			if (!info.IsName("ENA006_003") &&
				!nextInfo.IsName("ENA006_003") &&
				!info.IsName("Idle") &&
				!nextInfo.IsName("Idle"))
			{
				animator.CrossFade("ENA006_003", 0.1f);
			}
			// Travel in units per second times 0.05, floored at 0.05; e.g. 0.5 units in a 1/60 s
			// frame gives 30 × 0.05 = 1.5. It becomes playback speed only while that state plays
			// or is being faded to.
			lerpSpeed = (transform.position - prevPostion).magnitude / Time.deltaTime * 0.05f;
			lerpSpeed = Mathf.Max(0.05f, lerpSpeed);
			if (info.IsName("ENA006_003") || nextInfo.IsName("ENA006_003"))
			{
				speed = lerpSpeed;
			}
		}

		if (to is MotionObject)
		{
			currMotionParam = ((MotionObject)to).Param;
		}

		// During a motion point, playback speed is 1 and MoveSpeed is 0.
		animator.speed = speed;
		animator.SetFloat("MoveSpeed", lerpSpeed);
		// Stored after use so the next frame measures travel since this one.
		prevPostion = transform.position;

		// The boss facing and the player direction are projected into main-camera viewport space
		// from a point at half the player's height, and their 2D angle difference drives the head.
		// A difference below -180 is wrapped by 360, then divided by 50 and clamped, so 25 gives
		// target 0.5; headAngle moves 2% of the way there each frame.
		if (status.IsControllable)
		{
			float param = player.transform.position.y / 2;
			Vector3 basePos = new Vector3(transform.position.x, param, transform.position.z);
			Vector3 forwardPos = new Vector3(transform.position.x + transform.forward.x * 100, param, transform.position.z + transform.forward.z * 100);
			Vector3 playerPos = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);
			Debug.DrawLine(basePos, forwardPos, Color.yellow);
			Debug.DrawLine(basePos, playerPos, Color.cyan);
			Vector3 basePos2D = Camera.main.WorldToViewportPoint(basePos);
			Vector3 forwardPos2D = Camera.main.WorldToViewportPoint(forwardPos);
			Vector3 playerPos2D = Camera.main.WorldToViewportPoint(playerPos);
			Vector3 v = forwardPos2D - basePos2D;
			Vector3 playerV = playerPos2D - basePos2D;
			float angle = MathUtil.Get2DAngle(v.x, v.y);
			float playerAngle = MathUtil.Get2DAngle(playerV.x, playerV.y);
			float diff = playerAngle - angle;
			if (diff < -180)
			{
				diff += 360;
			}

			float a = Mathf.Clamp(diff / 50f, -1, 1);
			headAngle = Mathf.Lerp(headAngle, a, 0.02f);
			animator.SetFloat("HeadDir", headAngle);
		}
		else
		{
			// When not controllable, the head eases back 5% per frame and snaps to zero below 0.01
			// so it settles exactly straight.
			headAngle = Mathf.Lerp(headAngle, 0, 0.05f);
			if (Mathf.Abs(headAngle) < 0.01f)
			{
				headAngle = 0;
			}
			animator.SetFloat("HeadDir", headAngle);
		}
	}

	/// <summary>
	/// Animation event hooks; scale sizes the particles and the shake and picks the step sound.
	/// </summary>
	public void OnLeftFootStep(float scale)
	{
		EmitStepEffect(scale, leftFoot);
	}

	public void OnRightFootStep(float scale)
	{
		EmitStepEffect(scale, rightFoot);
	}

	public void OnLeftHandStep(float scale)
	{
		EmitStepEffect(scale, leftHand);
	}

	public void OnRightHandStep(float scale)
	{
		EmitStepEffect(scale, rightHand);
	}

	private void EmitStepEffect(float scale, Transform node)
	{
		// The ray starts 10 units above the limb and runs 30 down, so ground up to 20 units below
		// is found. A stage-layer hit spawns dust and any other hit spawns water, five particles
		// each at the hit point.
		if (Physics.Raycast(node.position + Vector3.up * 10f, Vector3.down, out var hitInfo, 30f, CollisionUtil.StageMask | CollisionUtil.WaterMask))
		{
			if (hitInfo.collider.gameObject.layer == CollisionUtil.StageLayer)
			{
				dustParticle.transform.position = hitInfo.point;
				dustParticle.transform.localScale = Vector3.one * scale;
				dustParticle.Emit(5);
			}
			else
			{
				waterParticle.transform.position = hitInfo.point;
				waterParticle.transform.localScale = Vector3.one * scale;
				waterParticle.Emit(5);
			}
			// Each camera shakes for 0.25 along up, scaled by scale, its distance to the boss over
			// 400 and its field of view over 40; e.g. scale 1, 200 units, fov 40 gives 0.5.
			CameraObject[] array = cameras;
			foreach (CameraObject obj in array)
			{
				float magnitude = (obj.transform.position - transform.position).magnitude;
				obj.ShakeCamera(0.25f, Vector3.up * scale * magnitude / 400f * obj.GetComponent<Camera>().fieldOfView / 40f);
			}
		}
		// The sound plays even when the ray hits nothing; scale below 1 picks Step, otherwise
		// Step2.
		if (scale < 1)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Step);
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Step2);
		}
	}

	/// <summary>
	/// Fires from shotPoint with the shot ID stored from the last motion point's Param.
	/// </summary>
	public void FireThunder()
	{
		Shot(shotPoint, currMotionParam, shotPoint.position, shotPoint.rotation, 0, tm.Time);
	}

	/// <summary>
	/// Starts the indexed horn's effect and fires from that horn when the effect calls back with a
	/// position.
	/// </summary>
	public void Shot(int hornNo, int shotID)
	{
		horns[hornNo].StartEffect(0.5f, delegate (Vector3 pos)
		{
			Shot(horns[hornNo].transform, shotID, pos, horns[hornNo].transform.rotation, 0, tm.Time);
		});
	}

	public void PlaySound(SoundVerbs verb)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, verb);
	}

	public void PlaySoundID(int id)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play(id, null, 1f);
	}

	public void OnBossPhaseChanging(int phase, int maxPhase)
	{
	}

	/// <summary>
	/// Hides every active HornThunderEffect in the scene on a phase change, not only this boss's
	/// horns.
	/// </summary>
	public void OnBossPhaseChanged(int phase, int maxPhase)
	{
		Debug.Log("OnBossPhaseChanged");
		HornThunderEffect[] array = FindObjectsOfType<HornThunderEffect>();
		foreach (HornThunderEffect obj in array)
		{
			obj.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// The big-damage animation triggers at once; the effect, if assigned, plays half a second
	/// later through a DOTween delayed call.
	/// </summary>
	public override void OnBossBigDamage(bool isDead, float timeLength, int bossIndex)
	{
		animator.SetTrigger(animatorIdBigDamage);
		if (bigDamageEffect != null)
		{
			DOVirtual.DelayedCall(0.5f, delegate
			{
				bigDamageEffect.Play();
			});
		}
	}
}
