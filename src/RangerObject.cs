/*
 * Drives a timeline-controlled NPC: it turns timeline points into a ground-snapped position and
 * rotation, fires shots and plays voices as time windows pass, and sets animator parameters to
 * match. UpdateObject calls GetPositionAndRotation, which reaches UpdateAnimator in play mode.
 * EmitObjects sets the shot and turn flag fields, and UpdateAnimator later pushes them to the
 * Animator, so the flags carry state between the two calls. Ground samples between two position
 * points are cached in pList, normalList and lengthList until the timeline or segment changes.
 * Short raycasts around the body detect enemy contact, which hides the model and spawns broken
 * parts through RangerPartsManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ShootingEngine;

/// <summary>
/// レンジャー移動オブジェクトメインクラス
/// </summary>
[DisallowMultipleComponent]
public class RangerObject : MoveObject
{
	/// <summary>
	/// Shooting component driven by the turn and shot points in EmitObjects; it is not null-checked
	/// there.
	/// </summary>
	[SerializeField]
	private RangerShot rangerShot;

	/// <summary>
	/// Receives the death pieces in Dead; if left unset in the inspector, Start looks it up by
	/// path.
	/// </summary>
	[SerializeField]
	private RangerPartsManager partsManager;

	/// <summary>
	/// 移動速度(m/sec)
	/// </summary>
	private const float moveSpeed = 5f;

	/// <summary>
	/// 走りの場合の次の移動先。あまり先だと自然な向きにしない
	/// </summary>
	private const int nextPositionFrames = 10;

	/// <summary>
	/// Found lazily in child objects by InitAnimator; it stays null if no child has an Animator.
	/// </summary>
	private Animator animator;

	private EnemyShotManager shotManager;

	/// <summary>
	/// Transform position recorded at the end of the last UpdateAnimator; Vector3.zero means none
	/// yet, so no speed is measured.
	/// </summary>
	private Vector3 prevPosition;

	/// <summary>
	/// This and the following animatorId fields hold parameter hashes set once by InitAnimator, so
	/// SetBool takes ints instead of hashing strings every frame.
	/// </summary>
	private int animatorIdIsRun;

	private int animatorIdIsStand1;

	private int animatorIdIsStand3;

	private int animatorIdIsBress;

	private int animatorIdIsBress2;

	private int animatorIdIsBress3;

	private int animatorIdIsGoGo;

	private int animatorIdIsReload;

	private int animatorIdIsShoot1Begin;

	private int animatorIdIsShoot1End;

	private int animatorIdIsShoot2Begin;

	private int animatorIdIsShoot2End;

	private int animatorIdIsShoot3Begin;

	private int animatorIdIsShoot3End;

	private int animatorIdIsTurnRight45;

	private int animatorIdIsTurnRight90;

	private int animatorIdIsTurnLeft45;

	private int animatorIdIsTurnLeft90;

	private int animatorIdIsTurn180;

	private int animatorIdIsTurnShoot1Begin;

	private int animatorIdIsTurnShoot1End;

	private int animatorIdIsTurnShoot2Begin;

	private int animatorIdIsTurnShoot2End;

	private int animatorIdIsTurnShoot3Begin;

	private int animatorIdIsTurnShoot3End;

	private int animatoridMoveSpeesd;

	private int animatorIdIsStopShoot1Begin;

	private int animatorIdIsStopShoot1End;

	protected virtual int WalkAnimationSpeed
	{
		get
		{
			return 20;
		}
	}

	/// <summary>
	/// 接地レベル
	/// </summary>
	protected virtual float GroundLevel
	{
		get
		{
			return 0f;
		}
	}

	/// <summary>
	/// Hash of the timeline object whose ground path is cached; in edit mode a different hash
	/// clears the cache.
	/// </summary>
	private int tloHash;

	/// <summary>
	/// Timeline ModifiedNo at the time the cache was built; a mismatch forces a rebuild.
	/// </summary>
	private int modifiedNo;

	/// <summary>
	/// One ground point per frame of the cached gap between two position points.
	/// </summary>
	private Vector3[] pList;

	/// <summary>
	/// Surface normal hit at each cached ground point, blended to give the up vector.
	/// </summary>
	private Vector3[] normalList;

	/// <summary>
	/// Running path length up to each cached point, with the first entry 0.
	/// </summary>
	private float[] lengthList;

	/// <summary>
	/// A negative value means no ground path is cached.
	/// </summary>
	private float groundPathLength = -1f;

	/// <summary>
	/// EndTime of the position point that starts the cached gap, which tells which segment is
	/// cached.
	/// </summary>
	private int groundPathEndTime;

	/// <summary>
	/// Set by Dead and cleared on Start and OnEnable; Ray skips kills while it is set.
	/// </summary>
	private bool isDead;

	private void Start()
	{
		isDead = false;
		// Falls back to a scene lookup by path; GetComponent gives null if the found object lacks
		// the component.
		if (partsManager == null)
		{
			partsManager = UiUtil.Find("MissionNPC:RangerParts").GetComponent<RangerPartsManager>();
		}
	}

	public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
	{
		// Points are stored in timeline-local frames, so absolute time is shifted by the
		// timeline's start.
		int localTime = time - tlo.StartTime;
		// Interpolation smoothing uses the live transform as its start, so it only runs in play
		// mode; edit mode always evaluates the path directly.
		if (Application.isPlaying)
		{
			TimeObject pointAtTime = tlo.GetPointAtTime(localTime);
			if (pointAtTime is InterpObject)
			{
				InterpObject interpObject = (InterpObject)pointAtTime;
				int framesLeft = interpObject.EndTime - localTime;
				Vector3 targetPosition;
				Quaternion targetRotation;
				// Finds where the path stands one frame after the interpolation ends, then closes
				// 1/framesLeft of the remaining gap each frame. Example: with 4 frames left it moves a
				// quarter of the way, so it arrives exactly at the end.
				GetPositionAndRotation(tlo, tlo.StartTime + interpObject.EndTime + 1, fieldMtx, out targetPosition, out targetRotation);
				if (framesLeft == 0)
				{
					position = targetPosition;
				}
				else
				{
					position = Vector3.Lerp(base.transform.position, targetPosition, 1f / framesLeft);
				}
				// Faces the direction of this frame's step and keeps the target's up vector; with
				// no movement it takes the target rotation as is.
				rotation = position != base.transform.position ? Quaternion.LookRotation(position - base.transform.position, targetRotation * Vector3.up) : targetRotation;
				UpdateAnimator(tlo, localTime, position, rotation);
				return;
			}
		}
		// The timeline's own cache is used first; the ground sampling below runs only when it
		// returns false.
		if (tlo.GetCachedPositionAndRotation(localTime, out position, out rotation))
		{
			if (Application.isPlaying)
			{
				UpdateAnimator(tlo, localTime, position, rotation);
			}
		}
		else
		{
			TimeObject pointAtTime = tlo.GetPointAtTime(localTime);
			if (pointAtTime is RepeatObject)
			{
				RepeatObject repeatObject = (RepeatObject)pointAtTime;
				// Inside a repeat point, time is folded back into the repeated span before the
				// path is sampled.
				localTime = repeatObject.GetRepeadtLocalTime(localTime);
			}
			// In edit mode the timeline can be edited or swapped between calls, so the cached
			// ground path is dropped whenever the edit counter or the object's hash differs.
			if (!Application.isPlaying && (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash))
			{
				pList = null;
				normalList = null;
				lengthList = null;
				groundPathLength = -1f;
				tloHash = 0;
			}
			StayPointObject stayPointObject = null;
			// Only the first stay point that contains localTime is taken, in Points order.
			foreach (TimeObject point in tlo.Points)
			{
				if (null == stayPointObject && point is StayPointObject && localTime >= point.StartTime && localTime <= point.EndTime)
				{
					stayPointObject = (StayPointObject)point;
				}
			}
			if (stayPointObject != null)
			{
				// During a stay, both samples lie just outside the stay window, so the pose stays
				// fixed for the whole stay instead of drifting.
				GetPositionAtTime(tlo, stayPointObject.StartTime - 1, stayPointObject.EndTime + 1, fieldMtx, out position, out rotation);
			}
			else
			{
				// Sampling 5 frames either side and averaging gives a centred position and a
				// heading taken from the local direction of travel.
				GetPositionAtTime(tlo, localTime - 5, localTime + 5, fieldMtx, out position, out rotation);
			}
			if (Application.isPlaying)
			{
				UpdateAnimator(tlo, localTime, position, rotation);
			}
		}
	}

	/// <summary>
	/// Samples the path at two times and returns their midpoint, facing from the earlier sample
	/// toward the later one. Vector3.zero from the first sample means no usable path and is passed
	/// back unchanged.
	/// </summary>
	private void GetPositionAtTime(TimeLineObject tlo, int localTime, int laterLocalTime, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
	{
		Vector3 up;
		position = GetPositionAtTime(tlo, localTime, fieldMtx, out up, out rotation);
		if (position == Vector3.zero)
		{
			return;
		}
		Vector3 laterUp;
		// Note that rotation is taken from this later sample unless a branch below replaces it.
		Vector3 laterPosition = GetPositionAtTime(tlo, laterLocalTime, fieldMtx, out laterUp, out rotation);
		if (laterPosition != position)
		{
			up = Vector3.Lerp(up, laterUp, 0.5f);
			Vector3 rkAxis = rotation * Vector3.up;
			RangerTimeLineObject rangerTimeLineObject = tlo as RangerTimeLineObject;
			if (rangerTimeLineObject == null)
			{
				return;
			}
			// Without useRotation the model is tilted to the surface: a 2 m ray runs down along
			// the current up axis against stage geometry, and if that misses, a second unmasked
			// ray runs upward from below. If both miss, the later sample's rotation is kept.
			if (!rangerTimeLineObject.useRotation)
			{
				RaycastHit hitInfo;
				if (Physics.Raycast(position + rkAxis, rkAxis * -1f, out hitInfo, 2f, CollisionUtil.StageMask))
				{
					rotation = Quaternion.LookRotation(laterPosition - position, hitInfo.normal);
				}
				else if (Physics.Raycast(position - rkAxis, rkAxis, out hitInfo, 2f))
				{
					rotation = Quaternion.LookRotation(laterPosition - position, hitInfo.normal);
				}
			}
			position = Vector3.Lerp(position, laterPosition, 0.5f);
		}
		else
		{
			// A standing character has no heading from movement, so the rotation of the only
			// rotation-enabled point is used; with none or several, the current transform rotation
			// is kept.
			PointObject[] timeObjects = tlo.GetTimeObjects<PointObject>((PointObject i) => i.RotationEnabled);
			if (timeObjects.Length == 1)
			{
				rotation = Quaternion.Euler(timeObjects[0].Rotation);
			}
			else
			{
				rotation = base.transform.rotation;
			}
		}
	}

	/// <summary>
	/// Gives the ground-snapped position at one local time, plus the surface up vector and a facing
	/// rotation. Vector3.zero is returned when there are no position points or the timeline is not
	/// a RangerTimeLineObject, and callers read that as no position.
	/// </summary>
	private Vector3 GetPositionAtTime(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx, out Vector3 up, out Quaternion rotation)
	{
		RangerTimeLineObject rangerTimeLineObject = tlo as RangerTimeLineObject;
		PointObject[] positionObjects = tlo.GetPositionObjects();
		if (positionObjects.Length == 0 || rangerTimeLineObject == null)
		{
			up = Vector3.up;
			rotation = Quaternion.identity;
			return Vector3.zero;
		}
		int beforeIndex;
		int afterIndex;
		tlo.GetNearstPoints(positionObjects, localTime, out beforeIndex, out afterIndex);
		// Outside the span covered by position points there is no segment to follow, so plain
		// interpolation snapped to the ground is used with an identity rotation.
		if (beforeIndex == -1 || afterIndex == -1)
		{
			rotation = Quaternion.identity;
			return GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
		}
		int endTime = positionObjects[beforeIndex].EndTime;
		// While still within the earlier point's own duration, the position comes straight from
		// interpolation, and the rotation faces the next point, or uses the point's rotation when
		// both points sit at the same place.
		if (localTime <= endTime)
		{
			Vector3 result = GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
			if (positionObjects[afterIndex].Position != positionObjects[beforeIndex].Position)
			{
				rotation = Quaternion.LookRotation(positionObjects[afterIndex].Position - positionObjects[beforeIndex].Position, up);
			}
			else
			{
				rotation = Quaternion.Euler(positionObjects[beforeIndex].Rotation);
			}
			return result;
		}
		// Frames between the end of the earlier point and the start of the later one; this span is
		// walked at constant ground speed.
		int gapFrames = positionObjects[afterIndex].StartTime - endTime;
		// Rebuild the path when the timeline changed, when the cache was never built, or when the
		// frame gap or segment changed. groundPathLength is tested before pList.Length, so pList is never
		// read while it is still null.
		if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0f || pList.Length != gapFrames + 1 || groundPathEndTime != endTime)
		{
			tloHash = tlo.GetHashCode();
			modifiedNo = tlo.ModifiedNo;
			groundPathEndTime = endTime;
			// Arrays are replaced rather than resized, so a changed gap length never leaves stale
			// samples behind.
			pList = new Vector3[gapFrames + 1];
			normalList = new Vector3[gapFrames + 1];
			lengthList = new float[gapFrames + 1];
			groundPathLength = 0f;
			// One ground sample per frame from endTime to the next point's start, inclusive, so
			// there are gapFrames + 1 entries. lengthList[0] stays 0 and each later entry holds the
			// running path length.
			for (int i = 0; i <= gapFrames; i++)
			{
				pList[i] = GetPositionOnGround(tlo.InterpPosition(i + endTime, fieldMtx), tlo.InterpRotation(i + endTime, fieldMtx), out normalList[i]);
				if (i != 0)
				{
					groundPathLength += Vector3.Distance(pList[i], pList[i - 1]);
					lengthList[i] = groundPathLength;
				}
			}
		}
		// Target distance along the cached ground path grows with elapsed frames, which gives an
		// even pace over bumps. Example: gapFrames 10, lengthList[9] 9 m, 5 frames past endTime gives
		// 4.5 m.
		float targetLength = lengthList[gapFrames - 1] * (localTime - endTime) / gapFrames;
		// Walks to the first cumulative length beyond the target, then steps back one so that segmentIndex
		// and segmentIndex + 1 bracket it. If nothing lies beyond it, segmentIndex stays at gapFrames - 1, so segmentIndex + 1
		// is still a valid index.
		int segmentIndex = 0;
		while (segmentIndex < gapFrames - 1)
		{
			if (targetLength < lengthList[segmentIndex])
			{
				segmentIndex--;
				break;
			}
			segmentIndex++;
		}
		float segmentFraction = 0f;
		if (lengthList[segmentIndex + 1] != lengthList[segmentIndex])
		{
			segmentFraction = (targetLength - lengthList[segmentIndex]) / (lengthList[segmentIndex + 1] - lengthList[segmentIndex]);
		}
		// The up vector is blended between the two bracketing samples' normals and renormalized,
		// because a lerp of two unit vectors is shorter than unit length.
		up = Vector3.Lerp(normalList[segmentIndex], normalList[segmentIndex + 1], segmentFraction).normalized;
		if (positionObjects[afterIndex].Position != positionObjects[beforeIndex].Position)
		{
			// With useRotation the after point's authored rotation wins over the travel direction;
			// when both points share a position it is used either way.
			if (!rangerTimeLineObject.useRotation)
			{
				rotation = Quaternion.LookRotation(positionObjects[afterIndex].Position - positionObjects[beforeIndex].Position, up);
			}
			else
			{
				rotation = Quaternion.Euler(positionObjects[afterIndex].Rotation);
			}
		}
		else
		{
			rotation = Quaternion.Euler(positionObjects[afterIndex].Rotation);
		}
		// The returned position is the same blend between the two bracketing ground samples, so
		// position and up come from the same point on the path.
		return Vector3.Lerp(pList[segmentIndex], pList[segmentIndex + 1], segmentFraction);
	}

	/// <summary>
	/// Casts a ray along the down axis of the given Euler rotation, up to 10000 m against stage
	/// geometry. On a hit it returns the hit point raised by GroundLevel along the normal; on a
	/// miss it returns the input position with a world-up normal.
	/// </summary>
	private Vector3 GetPositionOnGround(Vector3 position, Vector3 rotation, out Vector3 normal)
	{
		Quaternion orientation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
		Vector3 direction = orientation * Vector3.down;
		RaycastHit hitInfo;
		if (Physics.Raycast(position, direction, out hitInfo, 10000f, CollisionUtil.StageMask))
		{
			normal = hitInfo.normal;
			return hitInfo.point + hitInfo.normal * GroundLevel;
		}
		normal = Vector3.up;
		return position;
	}

	private bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
	{
		return Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
	}

	public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
	{
		// Only TimeLineObject timelines are positioned; any other base type leaves the transform
		// untouched.
		TimeLineObject timeLineObject = tloBase as TimeLineObject;
		if (timeLineObject == null)
		{
			return;
		}
		Vector3 position;
		Quaternion rotation;
		GetPositionAndRotation(timeLineObject, time, fieldMtx, out position, out rotation);
		// A NaN or zero position leaves the object where it was, since zero is the no-path result
		// of GetPositionAtTime.
		if (!float.IsNaN(position.x) && position != Vector3.zero)
		{
			// Ray runs before the transform moves, so its contact checks use the previous frame's
			// position.
			Ray();
			base.transform.position = position;
			base.transform.rotation = rotation;
		}
	}

	private void OnEnable()
	{
		// Resets per-life state so a re-enabled object is alive, can be picked up again and starts
		// without a stale speed sample.
		prevPosition = Vector3.zero;
		isDead = false;
		Hitted = false;
		InitAnimator();
		// Shows again any child hidden by Ray or Dead.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			if (!base.transform.GetChild(i).gameObject.activeSelf)
			{
				base.transform.GetChild(i).gameObject.SetActive(true);
			}
		}
	}

	private void InitAnimator()
	{
		// Hashing runs only while no Animator has been found, so it happens once per object in the
		// normal case.
		if (animator == null)
		{
			animator = GetComponentInChildren<Animator>();
			prevPosition = Vector3.zero;
			animatorIdIsStand1 = Animator.StringToHash("IsStand1");
			animatorIdIsStand3 = Animator.StringToHash("IsStand3");
			animatorIdIsBress = Animator.StringToHash("IsBress");
			animatorIdIsBress2 = Animator.StringToHash("IsBress2");
			animatorIdIsBress3 = Animator.StringToHash("IsBress3");
			animatorIdIsRun = Animator.StringToHash("IsRun");
			animatorIdIsGoGo = Animator.StringToHash("IsGoGo");
			animatorIdIsReload = Animator.StringToHash("IsReload");
			animatorIdIsShoot1Begin = Animator.StringToHash("IsShoot1Begin");
			animatorIdIsShoot1End = Animator.StringToHash("IsShoot1End");
			animatorIdIsShoot2Begin = Animator.StringToHash("IsShoot2Begin");
			animatorIdIsShoot2End = Animator.StringToHash("IsShoot2End");
			animatorIdIsShoot3Begin = Animator.StringToHash("IsShoot3Begin");
			animatorIdIsShoot3End = Animator.StringToHash("IsShoot3End");
			animatorIdIsTurnRight45 = Animator.StringToHash("IsTurnRight45");
			animatorIdIsTurnRight90 = Animator.StringToHash("IsTurnRight90");
			animatorIdIsTurnLeft45 = Animator.StringToHash("IsTurnLeft45");
			animatorIdIsTurnLeft90 = Animator.StringToHash("IsTurnLeft90");
			animatorIdIsTurn180 = Animator.StringToHash("IsTurn180");
			animatorIdIsTurnShoot1Begin = Animator.StringToHash("IsTurnShoot1Begin");
			animatorIdIsTurnShoot1End = Animator.StringToHash("IsTurnShoot1End");
			animatorIdIsTurnShoot2Begin = Animator.StringToHash("IsTurnShoot2Begin");
			animatorIdIsTurnShoot2End = Animator.StringToHash("IsTurnShoot2End");
			animatorIdIsTurnShoot3Begin = Animator.StringToHash("IsTurnShoot3Begin");
			animatorIdIsTurnShoot3End = Animator.StringToHash("IsTurnShoot3End");
			animatoridMoveSpeesd = Animator.StringToHash("MoveSpeed");
			animatorIdIsStopShoot1Begin = Animator.StringToHash("IsStopShoot1Begin");
			animatorIdIsStopShoot1End = Animator.StringToHash("IsStopShoot1End");
		}
	}

	/// <summary>
	/// Handles timed events for the window fromTime to toTime: voices, turn and shot flags, and
	/// firing. The flags it sets are read later by UpdateAnimator; it ends by calling the base
	/// EmitObjects.
	/// </summary>
	public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
	{
		TimeLineObject timeLineObject = tloBase as TimeLineObject;
		if (timeLineObject == null)
		{
			return toTime;
		}
		RangerTimeLineObject rangerTimeLineObject = timeLineObject as RangerTimeLineObject;
		if (rangerTimeLineObject == null)
		{
			// Non-ranger timelines get only the base behaviour, with no voices, turns or shots.
			return base.EmitObjects(timeLineObject, fromTime, toTime);
		}
		int fromLocalTime = fromTime - timeLineObject.StartTime;
		int toLocalTime = toTime - timeLineObject.StartTime;
		// Turn and shot handling look only at the point active at the start of the window.
		TimeObject pointAtTime = timeLineObject.GetPointAtTime(fromLocalTime);
		foreach (TimeObject point in timeLineObject.Points)
		{
			if (!(point is OtherVoiceObject))
			{
				continue;
			}
			OtherVoiceObject otherVoiceObject = point as OtherVoiceObject;
			int voiceStartTime = timeLineObject.StartTime + point.StartTime;
			// A voice plays when its absolute start time lies within the window, both ends
			// inclusive; a single nonzero SoundId takes priority over the SoundIds list.
			if (voiceStartTime < fromTime || voiceStartTime > toTime)
			{
				continue;
			}
			if (otherVoiceObject.SoundId != 0)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play(otherVoiceObject.SoundId);
				continue;
			}
			SingletonMonoBehaviour<SoundManager>.Instance.Play(otherVoiceObject.SoundIds);
		}
		if (pointAtTime is RangerTurnObject)
		{
			RangerTurnObject rangerTurnObject = (RangerTurnObject)pointAtTime;
			// All turn flags are cleared before being set again, so exactly one turn direction at
			// most is true after this block.
			isTurnRight45 = false;
			isTurnRight90 = false;
			isTurnLeft45 = false;
			isTurnLeft90 = false;
			isTurn180 = false;
			isTurnShoot1Begin = false;
			isTurnShoot1End = false;
			isTurnShoot2Begin = false;
			isTurnShoot2End = false;
			isTurnShoot3Begin = false;
			isTurnShoot3End = false;
			int startTime = rangerTurnObject.StartTime;
			// The turn applies when either end of the window falls inside the turn point's span.
			if ((fromLocalTime >= rangerTurnObject.StartTime && fromLocalTime <= rangerTurnObject.EndTime) || (toLocalTime >= rangerTurnObject.StartTime && toLocalTime <= rangerTurnObject.EndTime))
			{
				switch (rangerTurnObject.turnTypes)
				{
				case RangerTurnObject.TurnTypes.TurnRight45:
					isTurnRight45 = true;
					break;
				case RangerTurnObject.TurnTypes.TurnRight90:
					isTurnRight90 = true;
					break;
				case RangerTurnObject.TurnTypes.TurnLeft45:
					isTurnLeft45 = true;
					break;
				case RangerTurnObject.TurnTypes.TurnLeft90:
					isTurnLeft90 = true;
					break;
				case RangerTurnObject.TurnTypes.Turn180:
					isTurn180 = true;
					break;
				}
				// Firing starts 38 frames into the turn. Shoot3 waits 80 frames to start its
				// animation and fires after 80 + 38. Example: a turn starting at 100 with
				// fromLocalTime 218 gives 118, which is at least 118, so it fires.
				waitTime = 38;
				int shoot3Delay = 80;
				switch (rangerTurnObject.shotType)
				{
				case RangerTurnObject.ShotTypes.Shoot1:
					isTurnShoot1Begin = true;
					break;
				case RangerTurnObject.ShotTypes.Shoot2:
					isTurnShoot2Begin = true;
					break;
				case RangerTurnObject.ShotTypes.Shoot3:
					if (fromLocalTime - rangerTurnObject.StartTime >= shoot3Delay)
					{
						isTurnShoot3Begin = true;
					}
					break;
				}
				if (rangerTurnObject.shotType == RangerTurnObject.ShotTypes.Shoot3)
				{
					if (fromLocalTime - rangerTurnObject.StartTime >= shoot3Delay + waitTime)
					{
						rangerShot.UseLight = rangerTimeLineObject.UseLight;
						rangerShot.Shot();
					}
				}
				else if (fromLocalTime - rangerTurnObject.StartTime >= waitTime)
				{
					rangerShot.UseLight = rangerTimeLineObject.UseLight;
					rangerShot.Shot();
				}
				// From 38 frames before the turn's end, firing stops and every End flag is raised
				// with every Begin and turn flag cleared. It then returns early, so a shot point
				// is not handled in this call.
				if (fromLocalTime >= rangerTurnObject.EndTime - waitTime)
				{
					rangerShot.StopShot();
					isTurnShoot1End = true;
					isTurnShoot2End = true;
					isTurnShoot3End = true;
					isTurnShoot1Begin = false;
					isTurnShoot2Begin = false;
					isTurnShoot3Begin = false;
					isTurnRight45 = false;
					isTurnRight90 = false;
					isTurnLeft45 = false;
					isTurnLeft90 = false;
					isTurn180 = false;
					return base.EmitObjects(timeLineObject, fromTime, toTime);
				}
			}
		}
		if (pointAtTime is RangerShotObject)
		{
			RangerShotObject rangerShotObject = (RangerShotObject)pointAtTime;
			// Shot flags are cleared on every call made while a shot point is active; outside one,
			// they keep their last values.
			isShoot1Begin = false;
			isShoot1End = false;
			isShoot2Begin = false;
			isShoot2End = false;
			isShoot3Begin = false;
			isShoot3End = false;
			isStopShoot1Begin = false;
			isStopShoot1End = false;
			int shotStartTime = rangerShotObject.StartTime;
			// With rotation20 the body is yawed 20 degrees more than the point's rotation from its
			// start onward.
			if (fromLocalTime >= shotStartTime && rangerShotObject.rotation20)
			{
				base.transform.rotation = Quaternion.Euler(rangerShotObject.Rotation + Vector3.up * 20f);
			}
			if ((fromLocalTime >= rangerShotObject.StartTime && fromLocalTime <= rangerShotObject.EndTime) || (toLocalTime >= rangerShotObject.StartTime && toLocalTime <= rangerShotObject.EndTime))
			{
				switch (rangerShotObject.shotType)
				{
				case RangerShotObject.ShotTypes.Shoot1:
					isShoot1Begin = true;
					break;
				case RangerShotObject.ShotTypes.Shoot3:
					isShoot3Begin = true;
					break;
				case RangerShotObject.ShotTypes.StopShoot1:
					isStopShoot1Begin = true;
					break;
				}
				// waitTime is shared with the turn branch; here firing starts 20 frames after the
				// shot point begins.
				waitTime = 20;
				if (fromLocalTime - rangerShotObject.StartTime >= waitTime)
				{
					rangerShot.UseLight = rangerTimeLineObject.UseLight;
					rangerShot.Shot();
				}
			}
			// The end step runs only when fromLocalTime equals EndTime exactly, raising the End
			// flags, stopping the shot and yawing to the point's rotation minus 20 degrees.
			if (fromLocalTime == rangerShotObject.EndTime)
			{
				isShoot1End = true;
				isShoot2End = true;
				isShoot3End = true;
				isStopShoot1End = true;
				isShoot1Begin = false;
				isShoot2Begin = false;
				isShoot3Begin = false;
				isStopShoot1Begin = false;
				rangerShot.StopShot();
				if (rangerShotObject.rotation20)
				{
					base.transform.rotation = Quaternion.Euler(rangerShotObject.Rotation - Vector3.up * 20f);
				}
			}
		}
		return base.EmitObjects(timeLineObject, fromTime, toTime);
	}

	/// <summary>
	/// Sets animator parameters and material colours for the current time. The start pose comes
	/// from the timeline's StartAnimType, one-off gestures from the active other-anim point, and
	/// shot and turn flags from the fields EmitObjects last set.
	/// </summary>
	private void UpdateAnimator(TimeLineObject tlo, int localTime, Vector3 position, Quaternion rotation)
	{
		if (!IsActive && isDead)
		{
			return;
		}
		if (QuestSelectMenuViewModel.questFlag && QuestSelectMenuViewModel.questData.MainType == QuestStates.DefenseQuest && QuestSelectMenuViewModel.questData.Id != 1048 && !outlineApplied)
		{
			outlineApplied = true;
			skinMesh.materials = outline_mat;
		}
		// Material colours are edited on this array; Unity's materials getter gives per-renderer
		// instances, so the edits affect only this character.
		if (materials == null)
		{
			materials = new Material[skinMesh.materials.Length];
			for (int i = 0; i < skinMesh.materials.Length; i++)
			{
				materials[i] = skinMesh.materials[i];
			}
		}
		// Colours are reapplied only when UserData changes. The -1 start value makes the first
		// call apply them, and UserData indexes the palette directly, so it must be within its
		// range.
		if (tlo.UserData != beforeUserData)
		{
			beforeUserData = tlo.UserData;
			if (materials != null)
			{
				materials[1].color = colorPalette.color[tlo.UserData];
				materials[2].color = Color.gray;
			}
		}
		RangerTimeLineObject rangerTimeLineObject = tlo as RangerTimeLineObject;
		if (rangerTimeLineObject == null)
		{
			return;
		}
		base.gameObject.SetActive(true);
		InitAnimator();
		TimeObject pointAtTime = tlo.GetPointAtTime(localTime);
		// A repeat point is remapped to the repeated time, and the point is looked up again so the
		// remapped point's gestures apply.
		if (pointAtTime is RepeatObject)
		{
			RepeatObject repeatObject = (RepeatObject)pointAtTime;
			localTime = repeatObject.GetRepeadtLocalTime(localTime);
			pointAtTime = tlo.GetPointAtTime(localTime);
		}
		bool isStand1 = false;
		bool isStand3 = false;
		bool isBress = false;
		bool isBress2 = false;
		bool isBress3 = false;
		// isRun is a field while the other start flags are locals; all are rebuilt here so only
		// the current StartAnimType is true.
		isRun = false;
		bool isGoGo = false;
		bool isReload = false;
		switch (rangerTimeLineObject.StartAnimType)
		{
		case RangerTimeLineObject.StartAnimTypes.Stand1:
			isStand1 = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Stand3:
			isStand3 = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Bress:
			isBress = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Bress2:
			isBress2 = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Bress3:
			isBress3 = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Run:
			isRun = true;
			break;
		}
		if (pointAtTime is RangerOtherAnimObject)
		{
			RangerOtherAnimObject rangerOtherAnimObject = (RangerOtherAnimObject)pointAtTime;
			switch (rangerOtherAnimObject.AnimType)
			{
			case RangerOtherAnimObject.AnimTypes.GoGo:
				isGoGo = true;
				break;
			case RangerOtherAnimObject.AnimTypes.Reload:
				isReload = true;
				break;
			}
		}
		float measuredSpeed = 0f;
		if (prevPosition != Vector3.zero && position != Vector3.zero)
		{
			measuredSpeed = Vector3.Distance(prevPosition, position) / Time.deltaTime;
			if (float.IsInfinity(measuredSpeed))
			{
				measuredSpeed = 0f;
			}
		}
		List<PointObject> positionObjectsFast = rangerTimeLineObject.GetPositionObjectsFast();
		if (positionObjectsFast.Count >= 2)
		{
			// Run speed is the straight-line distance from the first to the last position point
			// over the timeline length divided by 60. Example: 30 m over 600 gives 10, so 3 per
			// second. Detours between points do not count.
			float runDistance = Vector3.Distance(positionObjectsFast[0].Position, positionObjectsFast[positionObjectsFast.Count - 1].Position);
			float runSeconds = rangerTimeLineObject.TimeLength / 60f;
			float runSpeed = runDistance / runSeconds;
			if (rangerTimeLineObject.reversePlay)
			{
				runSpeed = 0f - runSpeed;
			}
			// MoveSpeed is written only while layer 0 is in the run3 state; reversePlay makes it
			// negative so the run plays backwards.
			if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.run3"))
			{
				animator.SetFloat(animatoridMoveSpeesd, runSpeed);
			}
		}
		// Every parameter is written on every call, so a flag that is now false also clears in the
		// Animator.
		animator.SetBool(animatorIdIsStand1, isStand1);
		animator.SetBool(animatorIdIsStand3, isStand3);
		animator.SetBool(animatorIdIsBress, isBress);
		animator.SetBool(animatorIdIsBress2, isBress2);
		animator.SetBool(animatorIdIsBress3, isBress3);
		animator.SetBool(animatorIdIsRun, isRun);
		animator.SetBool(animatorIdIsGoGo, isGoGo);
		animator.SetBool(animatorIdIsReload, isReload);
		animator.SetBool(animatorIdIsShoot1Begin, isShoot1Begin);
		animator.SetBool(animatorIdIsShoot1End, isShoot1End);
		animator.SetBool(animatorIdIsShoot2Begin, isShoot2Begin);
		animator.SetBool(animatorIdIsShoot2End, isShoot2End);
		animator.SetBool(animatorIdIsShoot3Begin, isShoot3Begin);
		animator.SetBool(animatorIdIsShoot3End, isShoot3End);
		animator.SetBool(animatorIdIsTurnRight45, isTurnRight45);
		animator.SetBool(animatorIdIsTurnRight90, isTurnRight90);
		animator.SetBool(animatorIdIsTurnLeft45, isTurnLeft45);
		animator.SetBool(animatorIdIsTurnLeft90, isTurnLeft90);
		animator.SetBool(animatorIdIsTurn180, isTurn180);
		animator.SetBool(animatorIdIsTurnShoot1Begin, isTurnShoot1Begin);
		animator.SetBool(animatorIdIsTurnShoot1End, isTurnShoot1End);
		animator.SetBool(animatorIdIsTurnShoot2Begin, isTurnShoot2Begin);
		animator.SetBool(animatorIdIsTurnShoot2End, isTurnShoot2End);
		animator.SetBool(animatorIdIsTurnShoot3Begin, isTurnShoot3Begin);
		animator.SetBool(animatorIdIsTurnShoot3End, isTurnShoot3End);
		animator.SetBool(animatorIdIsStopShoot1Begin, isStopShoot1Begin);
		animator.SetBool(animatorIdIsStopShoot1End, isStopShoot1End);
		// Records the transform before UpdateObject moves it, which is the position one step
		// behind the one just computed.
		prevPosition = base.transform.position;
	}

	[SerializeField]
	[Range(0f, 100f)]
	private int blowAwayValue;

	private const int MaxBlowAwayValue = 100;

	[SerializeField]
	private SkinnedMeshRenderer skinMesh;

	/// <summary>
	/// Per-instance copy of skinMesh materials, filled on the first UpdateAnimator call.
	/// </summary>
	private Material[] materials;

	[SerializeField]
	private ColorPalette colorPalette;

	[SerializeField]
	private Material[] outline_mat;

	/// <summary>
	/// Makes the outline swap happen only once per object.
	/// </summary>
	private bool outlineApplied;

	private bool isHit;

	/// <summary>
	/// Frames after a point's start before firing; set to 38 by turns and 20 by shots.
	/// </summary>
	private int waitTime;

	private bool isShoot1Begin;

	private bool isShoot1End;

	private bool isShoot2Begin;

	private bool isShoot2End;

	private bool isShoot3Begin;

	private bool isShoot3End;

	private bool isTurnRight45;

	private bool isTurnRight90;

	private bool isTurnLeft45;

	private bool isTurnLeft90;

	private bool isTurn180;

	private bool isTurnShoot1Begin;

	private bool isTurnShoot1End;

	private bool isTurnShoot2Begin;

	private bool isTurnShoot2End;

	private bool isTurnShoot3Begin;

	private bool isTurnShoot3End;

	private bool isStopShoot1Begin;

	private bool isStopShoot1End;

	private bool isRun;

	/// <summary>
	/// Set when a rescue pickup is counted, so each object counts once until OnEnable clears it.
	/// </summary>
	private bool Hitted;

	private void Ray()
	{
		RaycastHit hitInfo;
		// In rescue quests a sphere as wide as the object's x scale is cast from 1 m up toward the
		// main camera; if the first hit is tagged Player, the object hides its children, plays a
		// sound and adds to the quest count.
		if (QuestSelectMenuViewModel.questFlag && QuestSelectMenuViewModel.questData.MainType == QuestStates.RescueQuest)
		{
			Camera mainCamera = Camera.main;
			float sphereRadius = base.transform.lossyScale.x * 1f;
			Vector3 toCamera = mainCamera.transform.position - base.transform.position;
			float cameraDistance = toCamera.magnitude;
			Vector3 directionToCamera = toCamera / cameraDistance;
			QuestGameStatus questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
			Debug.DrawLine(base.transform.position + Vector3.up, base.transform.position + Vector3.up + base.transform.lossyScale.x * 1f * directionToCamera * cameraDistance, Color.red);
			if (Physics.SphereCast(base.transform.position + Vector3.up, sphereRadius, directionToCamera * cameraDistance, out hitInfo) && hitInfo.transform.tag == "Player" && !Hitted)
			{
				Hitted = true;
				for (int i = 0; i < base.transform.childCount; i++)
				{
					base.transform.GetChild(i).gameObject.SetActive(false);
				}
				SingletonMonoBehaviour<SoundManager>.Instance.Play(1000718);
				questGameStatus.SendGameStateTaskMessage(CountQuestTaskMessages.AddCount, base.name, base.transform.position);
			}
		}
		// Four rays of 0.5 m are cast from 2 m up, forward, back, right and left, on all layers.
		isHitTable[0] = (isHitTable[1] = (isHitTable[2] = (isHitTable[3] = false)));
		vecTable[0] = base.transform.forward;
		vecTable[1] = -base.transform.forward;
		vecTable[2] = base.transform.right;
		vecTable[3] = -base.transform.right;
		for (int j = 0; j < isHitTable.Length; j++)
		{
			isHitTable[j] = Physics.Raycast(base.transform.position + Vector3.up * 2f, vecTable[j], out hitInfo, 0.5f);
			if (isHitTable[j] && hitInfo.transform.gameObject.layer == LayerMask.NameToLayer("Enemy") && !isDead && Application.isPlaying)
			{
				// An Enemy-layer hit kills the character, pushing it away from the hit side and
				// upward. Example: a forward hit with blowAwayValue 50 gives (-forward + 2 * up) *
				// 50.
				Dead((-vecTable[j] + Vector3.up * 2f) * blowAwayValue, hitInfo.normal + Vector3.up, true);
			}
		}
	}

	/// <summary>
	/// Reused each call to Ray so the four probes allocate nothing.
	/// </summary>
	private bool[] isHitTable = new bool[4];

	private Vector3[] vecTable = new Vector3[4];

	/// <summary>
	/// Last UserData applied to the colours; -1 forces the first update.
	/// </summary>
	private int beforeUserData = -1;

	/// <summary>
	/// Hides the character and replaces it with physics parts. It expects at least two children,
	/// since the body renderer is read from child index 1; without a renderer there, it only hides
	/// the children.
	/// </summary>
	private void Dead(Vector3 force, Vector3 angle, bool destroyFlag)
	{
		Renderer bodyRenderer = base.transform.GetChild(1).GetComponent<Renderer>();
		if (bodyRenderer == null)
		{
			isDead = true;
			for (int i = 0; i < base.transform.childCount; i++)
			{
				base.transform.GetChild(i).gameObject.SetActive(false);
			}
			return;
		}
		int[] deathSoundIds = new int[2] { 1000716, 1000717 };
		// One of two death sounds is picked at random; Random.Range with ints excludes the upper
		// bound, so the index is 0 or 1.
		int index = UnityEngine.Random.Range(0, deathSoundIds.Length);
		SingletonMonoBehaviour<SoundManager>.Instance.Play(deathSoundIds[index]);
		Material[] rendererMaterials = bodyRenderer.materials;
		Color[] materialColors = new Color[rendererMaterials.Length];
		for (int j = 0; j < rendererMaterials.Length; j++)
		{
			materialColors[j] = rendererMaterials[j].color;
		}
		isDead = true;
		for (int k = 0; k < base.transform.childCount; k++)
		{
			base.transform.GetChild(k).gameObject.SetActive(false);
		}
		if (partsManager != null)
		{
			// The renderer's materials go to the parts so the pieces keep the character's colours.
			partsManager.CreateParts(base.transform.position, base.transform.rotation, force, rendererMaterials, destroyFlag, angle);
		}
		// In quests each death lowers the quest's count by one.
		if (QuestSelectMenuViewModel.questFlag)
		{
			QuestGameStatus questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
			questGameStatus.SendGameStateTaskMessage(DefenseQuestTaskMessages.RemoveCount, 0);
		}
	}
}
