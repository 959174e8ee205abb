/*
 * Drives a ground-walking enemy along its timeline path: every position is dropped onto the stage
 * by raycasts, and the rotation follows the direction of travel. UpdateObject calls
 * GetPositionAndRotation. That method picks one case from the timeline points around the current
 * frame: a jump arc, a stay point that turns toward a set rotation, or ordinary travel that looks
 * a few frames ahead and behind. During play it then passes the result to UpdateAnimator for the
 * animator, aiming and aura. The two GetPositionAtTime overloads share a per-segment ground path
 * cache (pList, normalList, lengthList), which edit mode clears when the timeline changes. Damage
 * and PartDamage call the base damage and then add blood effects, debris parts, an item drop,
 * sounds and boss life reports.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ShootingEngine
{
	/// <summary>
	/// 巨大アリ
	/// </summary>
	[DisallowMultipleComponent]
	public class GiantAntObject : EnemyObject, IBossBigDamageEvent
	{
		/// <summary>
		/// Flashed on every hit that does not kill.
		/// </summary>
		[SerializeField]
		private DamageFlash damageFlash;

		[SerializeField]
		private ParticleSystem damageEffectFast;

		[SerializeField]
		private ParticleSystem damageEffect;

		[SerializeField]
		private EnemyPartsManager partsManager;

		/// <summary>
		/// When set, Armor is read from the Mission1Boss game-state task value at bossIndex instead
		/// of the local armor field, the enemy stays active after death, and every hit sends a
		/// BossLifeChanged message.
		/// </summary>
		[SerializeField]
		private bool boss;

		/// <summary>
		/// Selects this boss's task values in Armor and UpdateAnimator (dead flag at 1000 +
		/// bossIndex) and filters OnBossBigDamage.
		/// </summary>
		[SerializeField]
		private int bossIndex;

		protected GameStatus gameStatus;

		protected DamageFlash DamageFlash
		{
			get
			{
				return damageFlash;
			}
		}

		protected ParticleSystem DamageEffectFast
		{
			get
			{
				return damageEffectFast;
			}
		}

		protected ParticleSystem DamageEffect
		{
			get
			{
				return damageEffect;
			}
		}

		protected int BossIndex
		{
			get
			{
				return bossIndex;
			}
		}

		protected Animator animator;

		protected Vector3 prevPosition;

		protected Quaternion prevRotation;

		protected Player player;

		/// <summary>
		/// パーツ管理クラス
		/// </summary>
		public EnemyPartsManager PartsManager
		{
			get
			{
				return partsManager;
			}
			set
			{
				partsManager = value;
			}
		}

		protected bool IsBoss
		{
			get
			{
				return boss;
			}
		}

		protected int animatorIdDir;

		protected int animatorIdIsShot;

		protected int animatorIdIsJumpBegin;

		protected int animatorIdIsJumpEnd;

		protected int animatorIdMoveSpeed;

		protected int animatorIdIsDead;

		protected int animatorIdBigDamage;

		/// <summary>
		/// 歩行アニメーションの再生速度
		/// </summary>
		protected virtual float WalkAnimationSpeed
		{
			get
			{
				// Ground units per second that play the walk clip at normal speed; UpdateAnimator
				// divides the measured speed by it. Without enemyInfo it falls back to 30.
				return enemyInfo == null ? 30f : enemyInfo.WalkMotionSpeed;
			}
		}

		/// <summary>
		/// パスが地面から何メートル離れた位置を通るのか
		/// </summary>
		protected virtual float GroundLevel
		{
			get
			{
				// Offset along the ground normal that GetPositionOnGround adds to each hit point;
				// subclasses override it to raise the path.
				return 0f;
			}
		}

		/// <summary>
		/// Total length of the cached ground path; a negative value means no cache, which forces a
		/// rebuild on the next gap lookup.
		/// </summary>
		protected float groundPathLength = -1f;

		/// <summary>
		/// EndTime of the point the cached gap starts at, used to detect a move to a different gap.
		/// </summary>
		protected int groundPathEndTime = -1;

		// 敵の耐久力
		public override float Armor
		{
			get
			{
				return IsBoss ? GameStatus.GetGameStateTaskValue<int>(GameStates.Mission1Boss, bossIndex) : armor;
			}
		}

		/// <summary>
		/// Set in SetEnemyID for each new timeline and cleared after one drop, so each assignment
		/// yields at most one item.
		/// </summary>
		protected bool enableItem;

		/// <summary>
		/// Hash of the timeline the cache was built from; compared in edit mode together with
		/// modifiedNo.
		/// </summary>
		protected int tloHash;

		protected int modifiedNo = 0;

		/// <summary>
		/// Cleared in SetEnemyID; while true, UpdateAnimator emits an aura particle every 0.1 s.
		/// </summary>
		private bool shooting;

		private ParticleSystem psAura;

		/// <summary>
		/// Indexed by frames since the gap start: pList holds the ground point, normalList the
		/// ground normal, and lengthList the cumulative distance from pList[0] (lengthList[0] stays
		/// 0).
		/// </summary>
		protected Vector3[] pList;

		protected Vector3[] normalList;

		protected float[] lengthList;

		/// <summary>
		/// jumpBeginTime is the number of frames held at the take-off spot before the arc.
		/// jumpEndFrames is how many frames before the jump end the animator switches from the
		/// begin flag to the end flag.
		/// </summary>
		private const int jumpBeginFrames = 46;
		private const int jumpBeginTime = 20;
		private const int jumpEndFrames = 40;
		private const int jumpndTime = 22;

		/// <summary>
		/// Looked up by path on first use and kept afterwards.
		/// </summary>
		private GameStatus GameStatus
		{
			get
			{
				if (gameStatus == null)
				{
					gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
				}
				return gameStatus;
			}
		}

		/// <summary>
		/// Runs base.Start first, then fills in any effects, parts manager or player left
		/// unassigned, by looking them up along fixed scene paths.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			FindDamageEffects();
			if (partsManager == null)
			{
				partsManager = UiUtil.Find("MissionCommon:AntParts")
					.GetComponent<EnemyPartsManager>();
			}

			if (player == null)
			{
				player = UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field/Player")
					.GetComponent<Player>();
			}
		}

		/// <summary>
		/// The blood effects, looked up at Start, or at the first hit when a shot meets the enemy on
		/// the frame it appears, before its Start has run.
		/// </summary>
		private void FindDamageEffects()
		{
			if (damageEffectFast == null)
			{
				// Character ID 2300 uses the green variants of both effects.
				if (this.CharacterID == 2300)
					damageEffectFast = UiUtil.FindComponent<ParticleSystem>("MissionCommon:GreenBloodEffectFast");
				else
					damageEffectFast = UiUtil.FindComponent<ParticleSystem>("MissionCommon:BloodEffectFast");
			}
			if (damageEffect == null)
			{
				if (this.CharacterID == 2300)
					damageEffect = UiUtil.FindComponent<ParticleSystem>("MissionCommon:GreenBloodEffect");
				else
					damageEffect = UiUtil.FindComponent<ParticleSystem>("MissionCommon:BloodEffect");
			}
		}

		/// <summary>
		/// 座標取得
		/// </summary>
		public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
		{
			// Every branch ends by feeding the pose to UpdateAnimator during play, which may turn
			// the rotation toward the player.
			int localTime = time - tlo.StartTime;
			if (Application.isPlaying)
			{
				var to = tlo.GetPointAtTime(localTime);
				// During play, an InterpObject segment moves from the current transform position
				// toward the pose one frame past the segment end by 1/t of the remaining gap. With
				// 4 frames left it covers a quarter, then a third of what remains, and so on,
				// reaching the target as t reaches 0.
				if (to is InterpObject)
				{
					var io = (InterpObject)to;
					int t = io.EndTime - localTime;
					Vector3 p;
					Quaternion r;
					GetPositionAndRotation(tlo, tlo.StartTime + io.EndTime + 1, fieldMtx,
						out p, out r);
					if (t == 0)
					{
						position = p;
					}
					else
					{
						position = Vector3.Lerp(transform.position, p, 1.0f / t);
					}
					if (position != transform.position)
					{
						// Faces along the step just taken and keeps the target's up; if nothing
						// moved, the target rotation is used as is.
						rotation = Quaternion.LookRotation(position - transform.position, r * Vector3.up);
					}
					else
					{
						rotation = r;
					}

					UpdateAnimator(tlo, localTime, ref position, ref rotation);
					return;
				}

			}

			// A timeline-side cached pose wins over every computation below.
			if (tlo.GetCachedPositionAndRotation(localTime, out position, out rotation))
			{
				if (Application.isPlaying)
				{
					UpdateAnimator(tlo, localTime, ref position, ref rotation);
				}
				return;
			}

			{
				// Inside a repeat section, time is mapped back into the repeated span, so all the
				// lookups below see the original frames.
				var to = tlo.GetPointAtTime(localTime);
				if (to as RepeatObject)
				{
					var ro = (RepeatObject)to;
					localTime = ro.GetRepeadtLocalTime(localTime);
				}
			}

			if (Application.isPlaying == false)
			{
				// Edit mode only: a changed edit number or a different timeline object drops the
				// ground cache. The negative length forces the next gap lookup to rebuild it.
				if (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash)
				{
					pList = null;
					normalList = null;
					lengthList = null;
					groundPathLength = -1;
					tloHash = 0;
				}
			}


			JumpObject jumpObject = null;
			StayPointObject stayPointObject = null;
			RotationObject rotationObject = null;
			// Keeps the first jump, the first active stay point and the first rotation point whose
			// span holds the frame. A jump takes priority over a stay, and the rotation is applied
			// on top of either case.
			foreach (var point in tlo.Points)
			{
				if (jumpObject == null && point is JumpObject && localTime >= point.StartTime &&
					localTime <= point.EndTime)
					jumpObject = (JumpObject)point;
				if (stayPointObject == null && point is StayPointObject &&
					((StayPointObject)point).IsStay &&
					localTime >= point.StartTime &&
					localTime <= point.EndTime)
					stayPointObject = (StayPointObject)point;
				if (rotationObject == null && point is RotationObject &&
					localTime >= point.StartTime &&
					localTime <= point.EndTime)
				{
					rotationObject = (RotationObject)point;
				}
			}
			if (jumpObject != null)
			{
				// A jump has three phases: it holds at the take-off pose for 20 frames, holds at
				// the landing pose for the last 18 frames, and follows an arc in between. Each
				// pose faces from its point toward the position 5 frames later.
				if (localTime < jumpObject.StartTime + jumpBeginTime)
				{
					GetPositionAtTime(tlo, jumpObject.StartTime,
						jumpObject.StartTime + 5,
						fieldMtx, out position, out rotation, true);
				}
				else if (localTime > jumpObject.EndTime - 18)
				{
					GetPositionAtTime(tlo, jumpObject.EndTime,
						jumpObject.EndTime + 5,
						fieldMtx, out position, out rotation, true);
				}
				else
				{
					Vector3 p0, p2;
					Quaternion r0;
					GetPositionAtTime(tlo, jumpObject.StartTime,
						jumpObject.StartTime + 5,
						fieldMtx, out p0, out r0, true);

					Quaternion r2;
					GetPositionAtTime(tlo, jumpObject.EndTime,
						jumpObject.EndTime + 5,
						fieldMtx, out p2, out r2, true);

					// 移動時間
					int timeLength = jumpObject.TimeLength - 38;

					float mvT = (float)(localTime - jumpObject.StartTime - jumpBeginTime) / timeLength;
					position = Vector3.Lerp(p0, p2, mvT);
					rotation = Quaternion.Lerp(r0, r2, mvT);

					// The arc length in frames is turned into seconds with TimeManager.Fps. The
					// vertical offset comes from MathUtil, using gravity doubled to -19.6 and an
					// initial velocity chosen so the fall lands at landingTime.
					float landingTime = (float)timeLength / TimeManager.Fps;
					const float gravity = -9.8f * 2;
					float init = MathUtil.GetInitialVelocityToLand(gravity, landingTime);
					float t = mvT * landingTime;
					float d = MathUtil.GetFallingPosition(gravity, init, t);

					position.y += d;


				}


			}
			else if (stayPointObject != null)
			{
				// The position is the midpoint of the frames just before and just after the stay.
				// r2s and r2e are the facings at entry and exit.
				GetPositionAtTime(tlo, stayPointObject.StartTime - 1, stayPointObject.EndTime + 1,
					fieldMtx, out position, out rotation, true);

				Vector3 p2;
				Quaternion r2s, r2e;
				GetPositionAtTime(tlo, stayPointObject.StartTime - 1,
					fieldMtx, out p2, out r2s);
				GetPositionAtTime(tlo, stayPointObject.EndTime + 1,
					fieldMtx, out p2, out r2e);



				// Blends toward the stay's fixed Rotation. Until rtm (half the stay, or EmitTime
				// for shot points) the weight ramps from 0 to 1 off the entry facing. After rtm it
				// ramps back to 0 toward the exit facing if a later position point exists;
				// otherwise it holds at 1. With TimeLength 60, 15 frames in gives 0.5, and so does
				// 45 frames in.
				if (stayPointObject.LookToRotation && stayPointObject.RotationEnabled)
				{
					int rtm = stayPointObject.TimeLength / 2;
					if (stayPointObject is ShotPointObject)
					{
						rtm = ((ShotPointObject)stayPointObject).EmitTime;
					}

					float radioL = 0.0f;
					if (localTime - stayPointObject.StartTime <
						rtm)
					{
						rotation = r2s;
						radioL = (float)(localTime - stayPointObject.StartTime) / rtm;
					}
					else
					{
						rotation = r2e;
						bool stayPont = false;
						foreach (var point in tlo.Points)
						{
							if (point is PointObject && point.StartTime > stayPointObject.EndTime &&
								((PointObject)point).PositionEnabled)
							{
								stayPont = true;
								break;
							}
						}
						if (stayPont)
						{
							radioL = 1.0f -
								(float)(localTime - stayPointObject.StartTime - rtm) / (stayPointObject.TimeLength - rtm);
						}
						else
						{
							radioL = 1.0f;
						}

					}
					// Eases the linear weight with a cubic curve before blending.
					radioL = MathUtil.Bezier3D(0, 0, 1, 1, radioL);
					var euler = Quaternion.Euler(stayPointObject.Rotation);
					rotation = Quaternion.Lerp(rotation, euler, radioL);
				}

			}
			else
			{
				// Finds the next position-enabled point at or after this frame and the last stay
				// point already finished.
				StayPointObject stayPointObject1 = null;
				PointObject pointObjectE = null;
				foreach (var point in tlo.Points)
				{
					if (point is PointObject && point.StartTime >= localTime && ((PointObject)point).PositionEnabled)
					{
						pointObjectE = (PointObject)point;
						break;
					}
					if (point is StayPointObject && point.EndTime < localTime)
					{
						stayPointObject1 = (StayPointObject)point;
					}
				}

				// After the final stop, with no later point, the enemy keeps the stay's set
				// rotation instead of a travel direction.
				if (stayPointObject1 != null && pointObjectE == null && stayPointObject1.RotationEnabled)
				{
					Vector3 upE;
					position = GetPositionAtTime(tlo, localTime, fieldMtx, out upE, out rotation);
					rotation = Quaternion.Euler(stayPointObject1.Rotation);
				}
				else
				{
					// Facing comes from two samples lookTime frames apart around the frame: 30
					// frames for a boss, 10 otherwise.
					int lookTime = (boss) ? 30 : 10;
					int ta = localTime - lookTime / 2;
					int tb = localTime + lookTime / 2;

					// ジャンプと到着ポイント中は避ける
					foreach (var point in tlo.Points)
					{
						if (point is JumpObject)
						{
							if (ta >= point.StartTime && ta <= point.EndTime)
							{
								ta = point.EndTime + 1;
							}
							if (tb >= point.StartTime && tb <= point.EndTime)
							{
								tb = point.StartTime - 1;
							}
						}
						// A window edge inside a stay is moved out of it and the other edge
						// mirrored, so the window stays centred. At localTime 50, a stay over
						// frames 40–47 turns 45/55 into 48/52. If both edges meet, they are split
						// by one frame so that two distinct samples remain.
						if (point is StayPointObject && ((StayPointObject)point).IsStay)
						{
							if (ta >= point.StartTime && ta <= point.EndTime)
							{
								ta = point.EndTime + 1;
								tb = localTime + (localTime - ta);
								if (ta == tb) { tb++; }
							}
							if (tb >= point.StartTime && tb <= point.EndTime)
							{
								tb = point.StartTime - 1;
								ta = localTime - (tb - localTime);
								if (ta == tb) { ta--; }
							}
						}
					}
					GetPositionAtTime(tlo, ta, tb,
						fieldMtx, out position, out rotation, true);
				}
			}

			// Post-multiplied, so the rotation point's Euler offset turns the enemy in its own
			// local frame.
			if (rotationObject != null)
			{
				var r = rotationObject.GetRotation(localTime);
				rotation = rotation * Quaternion.Euler(r);
			}

			if (Application.isPlaying)
			{
				UpdateAnimator(tlo, localTime, ref position, ref rotation);
			}
		}

		/// <summary>
		/// Returns the midpoint of the ground positions at the two times, facing from the first
		/// toward the second with the averaged ground normal as up. That up is then replaced by the
		/// stage normal found by a 2 m raycast from 1 m above, or failing that from 1 m below. A
		/// zero first position means the timeline has no position points, so it is returned at
		/// once.
		/// </summary>
		protected virtual void GetPositionAtTime(
				TimeLineObject tlo, int localTime, int localTime2, IFieldMatrix fieldMtx,
				out Vector3 position, out Quaternion rotation, bool checkTwice = true)
		{
			Vector3 up;
			position = GetPositionAtTime(tlo, localTime, fieldMtx, out up, out rotation);
			if (position == Vector3.zero) return;
			Vector3 up2;
			var p2 = GetPositionAtTime(tlo, localTime2, fieldMtx, out up2, out rotation);
			if (p2 != position)
			{
				up = Vector3.Lerp(up, up2, 0.5f);
				rotation = Quaternion.LookRotation(p2 - position, up);

				var euler3 = rotation * Vector3.up;
				RaycastHit hit;
				if (Physics.Raycast((position + euler3 * 1.0f),
					euler3 * (-1), out hit, 2.0f, CollisionUtil.StageMask))
				{
					rotation = Quaternion.LookRotation(p2 - position, hit.normal);
				}
				else if (Physics.Raycast((position - euler3 * 1.0f),
					euler3 * (1), out hit, 2.0f, CollisionUtil.StageMask))
				{
					rotation = Quaternion.LookRotation(p2 - position, hit.normal);
				}

				position = Vector3.Lerp(position, p2, 0.5f);
			}
			else
			{
				// When the two samples coincide (the enemy is standing still), a single
				// rotation-enabled point sets the facing. Otherwise one retry samples nearby
				// frames: at the first point's start, just before the last point's start, or a
				// window widened by 2 frames on each side. checkTwice is false on the retry, which
				// stops further recursion; without a retry the current transform rotation is kept.
				PointObject[] points = tlo.GetTimeObjects<PointObject>((i) => { return i.RotationEnabled; });
				if (points.Length == 1)
				{
					rotation = Quaternion.Euler(points[0].Rotation);
				}
				else
				{
					if (checkTwice && points.Length > 0)
					{
						if (localTime <= points[0].StartTime)
						{
							GetPositionAtTime(tlo, points[0].StartTime,
								points[0].StartTime + 1,
								fieldMtx, out position, out rotation, false);
						}
						else if (localTime >= points[points.Length - 1].EndTime)
						{
							GetPositionAtTime(tlo, points[points.Length - 1].StartTime - 2,
								points[points.Length - 1].StartTime - 1,
								fieldMtx, out position, out rotation, false);
						}
						else
						{
							GetPositionAtTime(tlo, localTime - 2,
								localTime2 + 2,
								fieldMtx, out position, out rotation, false);
						}
					}
					else
					{
						rotation = transform.rotation;
					}
				}
			}
		}

		/// <summary>
		/// Gives the ground position for one frame, with the up vector and a facing from the nearer
		/// point toward the next. Vector3.zero with identity means no position points at all, and
		/// both the two-time overload and UpdateObject test for that.
		/// </summary>
		protected virtual Vector3 GetPositionAtTime(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx, out Vector3 up, out Quaternion rotation)
		{
			var positions = tlo.GetPositionObjects();

			if (positions.Length == 0)
			{
				up = Vector3.up;
				rotation = Quaternion.identity;
				return Vector3.zero;
			}

			int index1, index2;
			tlo.GetNearstPoints(positions, localTime, out index1, out index2, true);
			// Without a neighbour on one side, the raw interpolated position is dropped to the
			// ground and the rotation stays identity.
			if (index1 == -1 || index2 == -1)
			{
				rotation = Quaternion.identity;
				var position = tlo.InterpPosition(localTime, fieldMtx);
				var r = tlo.InterpRotation(localTime, fieldMtx);

				return GetPositionOnGround(position, r, out up);
			}

			int endTime1 = positions[index1].EndTime;
			// Within the first point's own span, the interpolated position is used directly.
			if (localTime <= endTime1)
			{
				var position = tlo.InterpPosition(localTime, fieldMtx);
				var r = tlo.InterpRotation(localTime, fieldMtx);

				var p = GetPositionOnGround(position, r, out up);
				if (positions[index2].Position != positions[index1].Position)
				{
					rotation = Quaternion.LookRotation(
						positions[index2].Position -
						positions[index1].Position, up);
				}
				else
				{
					rotation = Quaternion.Euler(positions[index1].Rotation);
				}

				return p;
			}

			// Between the first point's end and the next point's start: localTime1 is the gap in
			// frames, and the cache holds one ground sample per frame of it.
			int localTime1 = positions[index2].StartTime - endTime1;
			// The cache is rebuilt when the timeline edit number changes, when nothing is cached
			// yet, or when the span start or size differs. The start and size checks catch moving
			// to a different segment.
			if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0 || pList.Length != localTime1 + 1 || groundPathEndTime != endTime1)
			{
				tloHash = tlo.GetHashCode();
				modifiedNo = tlo.ModifiedNo;
				groundPathEndTime = endTime1;

				pList = new Vector3[localTime1 + 1];
				normalList = new Vector3[localTime1 + 1];
				lengthList = new float[localTime1 + 1];
				groundPathLength = 0.0f;

				// The timeline's interpolation cache is built before the per-frame InterpPosition
				// calls.
				tlo.MakeInterpCache(fieldMtx);

				for (int i = 0; i <= localTime1; i++)
				{
					var position = tlo.InterpPosition(i + endTime1, fieldMtx);
					var r = tlo.InterpRotation(i + endTime1, fieldMtx);

					pList[i] = GetPositionOnGround(position, r, out normalList[i]);

					if (i != 0)
					{
						groundPathLength += Vector3.Distance(pList[i], pList[i - 1]);
						lengthList[i] = groundPathLength;
					}
				}
			}
			// A zero-frame gap has no span to travel, so the gap start sample is returned with the
			// point's rotation.
			if (localTime1 == 0)
			{
				rotation = Quaternion.Euler(positions[index1].Rotation);
				up = MathUtil.GetMatrix(rotation).MultiplyVector(Vector3.up);
				return pList[0];
			}

			// 進んだ距離
			float position2 = lengthList[localTime1] * (localTime - endTime1) / localTime1;

			// The distance is the elapsed fraction of the gap times the total ground length, which
			// gives constant speed along the ground even when samples are unevenly spaced. With a
			// 10-frame gap 20 m long, 4 frames in gives 8 m.
			int index = 0;
			// Stops at the first sample whose cumulative length exceeds the distance and steps
			// back one, so the distance lies within [index, index+1]. If none exceeds it, the last
			// segment is used.
			for (; index < localTime1 - 1; index++)
			{
				if (position2 < lengthList[index])
				{
					index--;
					break;
				}
			}
			float t = 0.0f;
			// Two identical ground samples make a zero-length segment; t stays 0 to avoid dividing
			// by zero.
			if (lengthList[index + 1] != lengthList[index])
			{
				t = (position2 - lengthList[index]) / (lengthList[index + 1] - lengthList[index]);
			}
			// A distance past the end of the path is clamped to the final sample.
			if (position2 > lengthList[lengthList.Length - 1])
			{
				index = lengthList.Length - 2;
				t = 1.0f;
			}
			up = Vector3.Lerp(normalList[index], normalList[index + 1], t).normalized;
			if (positions[index2].Position != positions[index1].Position)
			{
				rotation = Quaternion.LookRotation(
					positions[index2].Position -
					positions[index1].Position, up);
			}
			else
			{
				rotation = Quaternion.Euler(positions[index2].Rotation);
			}

			return Vector3.Lerp(pList[index], pList[index + 1], t);
		}

		/// <summary>
		/// 指定した座標を地面上にする
		/// </summary>
		protected Vector3 GetPositionOnGround(Vector3 position, Vector3 rotation, out Vector3 normal)
		{
			// Casts up to 10000 m along the rotation's down against the stage layers. A hit
			// returns the hit point raised by GroundLevel along the normal; a miss returns the
			// input position with world up.
			var euler = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
			Vector3 d = euler * Vector3.down;
			RaycastHit hit;
			if (Physics.Raycast(position, d, out hit,
				10000.0f, CollisionUtil.StageMask))
			{
				normal = hit.normal;
				return hit.point + hit.normal * GroundLevel;
			}
			normal = Vector3.up;
			return position;
		}

		private bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>
		/// TimeLineBaseObjectが持つ情報をもとに、自身の状態を更新する
		/// </summary>
		public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
		{
			// Non-timeline objects are ignored. The pose is written only when it is not NaN and
			// not zero, because zero means no position data.
			var tlo = tloBase as TimeLineObject;
			if (tlo == null)
			{
				return;
			}

			useQuest = tlo.UseQuest;

			Vector3 position;
			Quaternion rotation;
			GetPositionAndRotation(tlo, time, fieldMtx, out position, out rotation);
			if (!float.IsNaN(position.x) && position != Vector3.zero)
			{
				transform.position = position;
				transform.rotation = rotation;
			}

			if (Application.isPlaying)
			{
				// A new timeline resets the repeat counter, re-reads the enemy ID and applies the
				// enemy's scale, where a scale of 0 keeps the current one.
				bool timeLineObjectChanged = (currentTimeLineObject == null || tlo != currentTimeLineObject);

				// 編集中にタイムラインが変わったら強制的にリセットする
				if (timeLineObjectChanged)
				{
					repeatNo = 0;
					SetEnemyID(tlo);

					if (enemyInfo != null && enemyInfo.Scale != 0)
					{
						transform.localScale = Vector3.one * enemyInfo.Scale;
					}
				}
				else
				{
					int localTime = time - tlo.StartTime;

					// リピートオブジェクトの場合はリピートの度に敵を蘇生させる
					var to = tlo.GetPointAtTime(localTime);
					if (to as RepeatObject)
					{
						var ro = (RepeatObject)to;
						// The repeat index is the frames since From divided by the loop length.
						// With From 100 and To 160, frame 250 is repeat 2. Each change revives the
						// enemy with full HP (1 without enemyInfo).
						int repeat = (localTime - ro.From) / (ro.GetTo() - ro.From);
						if (repeat != repeatNo)
						{
							// Revival is skipped when the Mission1Boss task value 4000 is true. In
							// quests, only the listed quest IDs revive, and they do so without the
							// AddEnemy message. repeatNo advances in every case.
							bool mission1BossWinShip = (status.State == GameStates.Mission1Boss && (bool)status.GetGameStateTaskValue<bool>(GameStates.Mission1Boss, 4000));
							if (!mission1BossWinShip)
							{
								if (!QuestSelectMenuViewModel.questFlag)
								{
									armor = enemyInfo == null ? 1 : enemyInfo.HP;
									gameObject.SetActive(true);
									status.SendGameStateTaskMessage(ShootUpTimeTaskMessages.AddEnemy);
								}
								else
								{
									QuestData quest = QuestSelectMenuViewModel.questData;
									if (quest.Id == 1004 || quest.Id == 1008 ||
										quest.Id == 1013 || quest.Id == 1017 ||
										quest.Id == 1023 || quest.Id == 1033 ||
										quest.Id == 1039 || quest.Id == 1043 ||
										quest.Id == 1053 || quest.Id == 1059)
									{
										armor = enemyInfo == null ? 1 : enemyInfo.HP;
										gameObject.SetActive(true);
									}
								}
							}
							repeatNo = repeat;
						}
					}
				}
			}



		}

		public void DrawHit()
		{
		}

		/// <summary>
		/// A dead enemy uses only the base emission. A window touching a repeat section is shifted
		/// by the offset between the repeated and the real local time of fromTime, so the repeated
		/// frames emit again, and toTime is returned.
		/// </summary>
		public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
		{
			var tlo = tloBase as TimeLineObject;

			if (tlo == null)
			{
				return toTime;
			}

			if (IsDead)
			{
				return base.EmitObjects(tlo, fromTime, toTime);
			}

			foreach (var to in tlo.Points)
			{
				if (to as RepeatObject)
				{
					var ro = (RepeatObject)to;
					int localTime1 = fromTime - tlo.StartTime;
					int localTime2 = toTime - tlo.StartTime;
					var sTime = ro.StartTime;
					if (localTime1 >= ro.StartTime && localTime1 <= ro.EndTime ||
						localTime2 >= ro.StartTime && localTime2 <= ro.EndTime)
					{
						int ss = ro.GetRepeadtLocalTime(localTime1) - localTime1;
						int ft = fromTime + ss;
						int tt = toTime + ss;
						OnEmitObjects(tlo, ft, tt);
						base.EmitObjects(tlo, ft, tt);
						return toTime;
					}
				}
			}
			OnEmitObjects(tlo, fromTime, toTime);
			int ret = base.EmitObjects(tlo, fromTime, toTime);
			return ret;
		}

		protected virtual void OnEmitObjects(TimeLineObject tlo, int fromTime, int toTime)
		{
		}

		public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
		{
			// Read before the base call, so the damage-voice check can compare HP before and after
			// the hit.
			float oldHp = Armor;

			base.Damage(weapon, position, normal, forceMultiplier);
			// Repeated here for hits that land before Start has run.
			FindDamageEffects();

			// 死亡エフェクトなど
			if (IsDead)
			{
				// The ShieldBearer bursts 100 particles at half scale from its shield; other
				// enemies burst 30 at the body, with a random yaw.
				if (enemyInfo.Name == "ShieldBearer")
				{
					damageEffect.transform.position = GetComponent<ShieldBearerObject>().Shield.transform.position;
					damageEffect.transform.rotation = Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
					damageEffect.transform.localScale = Vector3.one / 2;
					damageEffect.Emit(100);
				}
				else
				{
					damageEffect.transform.position = transform.position;
					damageEffect.transform.rotation = Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
					damageEffect.transform.localScale = Vector3.one;
					damageEffect.Emit(30);
				}

				damageEffectFast.transform.position = position;
				damageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
				damageEffectFast.transform.localScale = Vector3.one;
				damageEffectFast.Emit(5);

				// ボスの場合はボス撃破まで残す
				if (!IsBoss)
				{
					// Non-bosses vanish at once; bosses stay until the boss fight ends.
					gameObject.SetActive(false);
				}

				// パーツ演出
				if (enemyInfo.Destroy && partsManager != null)
				{
					// Quest 1010 uses ShotMaterial for the debris; every other case uses Material.
					// The debris is pushed away from the hit normal with force AP ×
					// forceMultiplier.
					if (QuestSelectMenuViewModel.questFlag)
					{
						if (QuestSelectMenuViewModel.questData.Id == 1010)
						{
							partsManager.CreateParts(transform.position, transform.rotation, transform.localScale,
								-normal * weapon.AP * forceMultiplier, enemyInfo.ShotMaterial, 1f, 0.0f);
						}
						else
						{
							partsManager.CreateParts(transform.position, transform.rotation, transform.localScale,
							-normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0.0f);
						}
					}
					else
					{
						partsManager.CreateParts(transform.position, transform.rotation, transform.localScale,
							-normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0.0f);
					}
				}

				// アイテム
				if (enableItem && currentTimeLineObject != null &&
					currentTimeLineObject.UserData >= 1 && currentTimeLineObject.UserData <= 4)
				{
					var itemManager = UiUtil.FindComponent<ItemManager>("MissionCommon:EnemyTimeManager/Camera/Field/ItemManager");

					itemManager.CreateItem(ItemManager.UserDataToItemType(currentTimeLineObject.UserData), transform.position, this.GetHashCode());

					enableItem = false;
				}

				//死亡ボイス
				SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Die);
			}
			else
			{
				damageEffectFast.transform.position = position;
				damageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
				damageEffectFast.transform.localScale = Vector3.one;
				damageEffectFast.Play();

				damageFlash.Flash(0.0f);

				// Compares HP in tenths of the maximum. With HP 100, a drop from 57 to 43 goes
				// from bucket 5 to 4 and plays the voice; 57 to 52 stays in 5 and does not.
				int oldD = (int)((float)oldHp / enemyInfo.HP * 10);
				int curD = (int)((float)Armor / enemyInfo.HP * 10);
				if (oldD != curD)
				{
					// HPが1割減るたびにダメージボイスを出す
					{
						if (animator != null) animator.SetTrigger("Damage");
						SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Damage);
					}
				}
			}

			// Bosses report the weapon's AP and their index on every hit, lethal or not.
			if (boss)
				status.SendGameStateTaskMessage(BossGameStateTaskMessages.BossLifeChanged,
					weapon.AP, bossIndex);
		}

		/// <summary>
		/// Same flow as Damage, but without the ShieldBearer and quest material cases and without
		/// FindDamageEffects, so it relies on the effects set at Start. The obj argument is not
		/// read.
		/// </summary>
		public override void PartDamage(GameObject obj, WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
		{
			float oldHp = Armor;

			base.Damage(weapon, position, normal, forceMultiplier);

			// 死亡エフェクトなど
			if (IsDead)
			{
				damageEffect.transform.position = transform.position;
				damageEffect.transform.rotation = Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
				damageEffect.transform.localScale = Vector3.one;
				damageEffect.Emit(30);

				damageEffectFast.transform.position = position;
				damageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
				damageEffectFast.transform.localScale = Vector3.one;
				damageEffectFast.Emit(5);

				// ボスの場合はボス撃破まで残す
				if (!IsBoss)
				{
					gameObject.SetActive(false);
				}

				// パーツ演出
				if (enemyInfo.Destroy && partsManager != null)
				{
					partsManager.CreateParts(transform.position, transform.rotation, transform.localScale,
						-normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0.0f);
				}

				// アイテム
				if (enableItem && currentTimeLineObject != null &&
					currentTimeLineObject.UserData >= 1 && currentTimeLineObject.UserData <= 4)
				{
					var itemManager = UiUtil.FindComponent<ItemManager>("MissionCommon:EnemyTimeManager/Camera/Field/ItemManager");

					itemManager.CreateItem(ItemManager.UserDataToItemType(currentTimeLineObject.UserData), transform.position, this.GetHashCode());

					enableItem = false;
				}

				//死亡ボイス
				SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Die);
			}
			else
			{
				damageEffectFast.transform.position = position;
				damageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
				damageEffectFast.transform.localScale = Vector3.one;
				damageEffectFast.Play();

				damageFlash.Flash(0.0f);

				int oldD = (int)((float)oldHp / enemyInfo.HP * 10);
				int curD = (int)((float)Armor / enemyInfo.HP * 10);
				if (oldD != curD)
				{
					// HPが1割減るたびにダメージボイスを出す
					{
						if (animator != null) animator.SetTrigger("Damage");
						SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Damage);
					}
				}
			}

			if (boss)
				status.SendGameStateTaskMessage(BossGameStateTaskMessages.BossLifeChanged,
					weapon.AP, bossIndex);
		}

		private bool isHit;

		/// <summary>
		/// 敵の種類を更新する
		/// </summary>
		public override void SetEnemyID(TimeLineObject tlo)
		{
			// A new timeline while the Mission1Boss task value 4000 is true sets armor to 0 and
			// returns before the base setup and the AddEnemy message.
			bool init = (currentTimeLineObject == null || tlo != currentTimeLineObject);
			if (init)
			{
				bool mission1BossWinShip = (status != null && status.State == GameStates.Mission1Boss && (bool)status.GetGameStateTaskValue<bool>(GameStates.Mission1Boss, 4000));
				if (mission1BossWinShip)
				{
					armor = 0;
					return;
				}
			}

			base.SetEnemyID(tlo);
			if (init)
			{
				// Runs only for a new timeline: counts the enemy, registers a boss with status,
				// and re-arms the item drop and clears shooting.
				status.SendGameStateTaskMessage(ShootUpTimeTaskMessages.AddEnemy);

				if (boss)
				{
					status.AddReciever(this.gameObject);
				}

				if (status.MissionNo == 2)
				{
				}
				enableItem = true;
				shooting = false;
			}
		}

		private int repeatNo;

		private void OnEnable()
		{
			// A zero prevPosition makes UpdateAnimator report speed 0 on the first frame after
			// activation. IdleNo is chosen from 0–2, since the integer Range excludes its upper
			// bound.
			prevPosition = Vector3.zero;
			InitAnimator();
			if (animator != null) animator.SetInteger("IdleNo", UnityEngine.Random.Range(0, 3));
		}

		protected virtual void InitAnimator()
		{
			// Looks up the child animator once and caches the parameter hashes with it.
			if (animator == null)
			{
				animator = GetComponentInChildren<Animator>();
				prevPosition = Vector3.zero;

				animatorIdDir = Animator.StringToHash("Dir");
				animatorIdIsShot = Animator.StringToHash("IsShot");
				animatorIdIsJumpBegin = Animator.StringToHash("IsJumpBegin");
				animatorIdIsJumpEnd = Animator.StringToHash("IsJumpEnd");
				animatorIdMoveSpeed = Animator.StringToHash("MoveSpeed");
				animatorIdIsDead = Animator.StringToHash("IsDead");
				animatorIdBigDamage = Animator.StringToHash("BigDamage");
			}
		}

		protected virtual void UpdateAnimator(TimeLineObject tlo, int localTime, ref Vector3 position, ref Quaternion rotation)
		{
			// Does nothing for an inactive enemy; otherwise the animator and base state are set up
			// before use.
			if (!IsActive || !gameObject.activeSelf)
			{
				return;
			}

			gameObject.SetActive(true);

			InitAnimator();
			Init();

			// 位置に該当するポイントを取得する
			var point = tlo.GetPointAtTime(localTime);
			// Repeat sections are mapped back so the shot and jump points of the original frames
			// apply.
			if (point as RepeatObject)
			{
				var rp = (RepeatObject)point;
				localTime = rp.GetRepeadtLocalTime(localTime);
				point = tlo.GetPointAtTime(localTime);
			}

			bool shot = false;
			bool jumpBegin = false;
			bool jumpEnd = false;

			ShotPointObject sp = null;

			if (point != null)
			{
				sp = point as ShotPointObject;
				// The shot flag is set only when the shot manager reports the preset as available.
				if (sp != null && enemyShotManager.IsShotAvailable(sp.PresetID))
				{
					shot = true;
				}

				if (point as JumpObject)
				{
					// The begin flag is set until jumpEndFrames (40) before the jump end, and the
					// end flag after that.
					if (localTime < point.EndTime - jumpEndFrames)
					{
						jumpBegin = true;
					}
					else
					{
						jumpEnd = true;
					}
				}
			}

			// 移動速度
			float speed = 0.0f;
			if (prevPosition != Vector3.zero && position != Vector3.zero)
			{
				// Speed is the ground distance per second since the last call. It is zero when
				// either position is zero, and an infinite result from a zero deltaTime is treated
				// as 0.
				speed = Vector3.Distance(prevPosition, position) / Time.deltaTime;
				if (float.IsInfinity(speed)) speed = 0.0f;
			}

			var state = animator.GetCurrentAnimatorStateInfo(0);
			float animatorSpeed = 1.0f;
			// Only while walking and not shooting, the clip plays at the measured speed over
			// WalkAnimationSpeed: 15 units/s over 30 plays at 0.5.
			if (state.IsName("Walk") && speed > 0.01f && !shot)
			{
				animatorSpeed = speed / WalkAnimationSpeed;
			}
			animator.speed = animatorSpeed;

			// 向きを調べるためにローカル空間上の位置を調べる
			var local = transform.worldToLocalMatrix.MultiplyVector(prevRotation * Vector3.forward);
			// ローカル空間でのZ方向
			float dir = MathUtil.Clamp(MathUtil.Get2DAngle(local.x, local.z) + 180.0f, -1.0f, 1.0f);

			animator.SetFloat(animatorIdDir, dir);
			animator.SetBool(animatorIdIsShot, shot);
			animator.SetBool(animatorIdIsJumpBegin, jumpBegin);
			animator.SetBool(animatorIdIsJumpEnd, jumpEnd);

			animator.SetFloat(animatorIdMoveSpeed, speed);

			if (boss)
			{
				// The dead flag comes from task value 1000 + bossIndex.
				bool isDead = (bool)GameStatus.GetGameStateTaskValue<bool>(GameStates.Mission1Boss, 1000 + bossIndex);
				animator.SetBool(animatorIdIsDead, isDead);
				float life = (float)GameStatus.GetGameStateTaskValue<int>(GameStates.Mission1Boss, bossIndex);
				if (life == 0)
				{
				}
			}

			if (shot && player != null)
			{
				FlashShot(localTime, sp);

				// プレイヤーを狙う設定の時は向きを補正する
				if (enemyShotManager.GetShotAim(sp.PresetID) == EnemyShotAim.Player)
				{
					{
						// During the first EmitTime frames the weight ramps from 0 to 1, and
						// aimAngle is measured to the player (clamped to ±45°) after first moving
						// the transform to the new pose. The angle is then held, and it ramps down
						// over the last EmitTime frames. With TimeLength 60 and EmitTime 20, frame
						// 50 gives 1 − 10/20 = 0.5.
						float t = 0.0f;

						int time = localTime - sp.StartTime;

						if (time < sp.EmitTime)
						{
							t = (float)time / sp.EmitTime;

							// 銃口から見た向きを調べる
							base.transform.position = position;
							base.transform.rotation = rotation;

							var local1 = transform.worldToLocalMatrix.MultiplyPoint(player.transform.position);
							aimAngle = MathUtil.Get2DAngle(local1.x, local1.z) + 180.0f;
							aimAngle = MathUtil.Clamp(aimAngle, -45, 45);
						}
						else
						{
							int off = sp.TimeLength - sp.EmitTime;
							if (time > off)
							{
								t = Mathf.Max(0, 1.0f - (float)(time - off) / sp.EmitTime);
							}
							else
							{
								t = 1;
							}
						}

						// タイムラインオブジェクトでは向きが違うので変更する
						rotation = rotation * Quaternion.Euler(0, aimAngle * t, 0);
					}
				}
			}

			FlashShotEnd(sp);

			// オーラ
			if (shooting)
			{
				// While shooting, one aura particle is emitted every 0.1 s, 3 units above along
				// the body's up.
				auraTime -= Time.deltaTime;
				if (auraTime < 0.0f)
				{
					if (psAura == null)
						psAura = UiUtil.FindComponent<ParticleSystem>("MissionCommon:AuraEffect");
					if (psAura != null)
					{
						psAura.transform.position = transform.localToWorldMatrix.MultiplyPoint(Vector3.up * 3.0f);
						psAura.transform.rotation = transform.rotation;

						psAura.Emit(1);
					}
					auraTime = 0.1f;
				}
			}

			// Saved for the next call's speed and Dir.
			prevPosition = transform.position;
			prevRotation = transform.rotation;
		}

		private float aimAngle;

		private float auraTime;

		public virtual void OnBossBigDamage(bool isDead, float timeLength, int bossIndex)
		{
			// A bossIndex of -1 applies to every boss. The trigger fires only for a nonzero
			// timeLength, while the child "BigDamage" particles play whenever that child exists.
			if (bossIndex == -1 || bossIndex == this.bossIndex)
			{
				if (timeLength != 0)
				{
					animator.SetTrigger(animatorIdBigDamage);
				}
				var tra = transform.Find("BigDamage");
				if (tra != null)
				{
					ParticleSystem part = tra.GetComponent<ParticleSystem>();
					part.Play();
				}
			}
		}
	}
}
