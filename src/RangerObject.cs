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
	[SerializeField]
	private RangerShot rangerShot;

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

	private Animator animator;

	private EnemyShotManager shotManager;

	private Vector3 prevPosition;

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

	private int tloHash;

	private int modifiedNo;

	private Vector3[] pList;

	private Vector3[] normalList;

	private float[] lengthList;

	/// <summary>
	/// -1 means the ground path cache has not been built.
	/// </summary>
	private float groundPathLength = -1f;

	private int groundPathEndTime;

	private bool isDead;

	private void Start()
	{
		isDead = false;
		// Falls back to the scene's shared parts manager when none is assigned.
		if (partsManager == null)
		{
			partsManager = UiUtil.Find("MissionNPC:RangerParts").GetComponent<RangerPartsManager>();
		}
	}

	public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
	{
		int num = time - tlo.StartTime;
		if (Application.isPlaying)
		{
			TimeObject pointAtTime = tlo.GetPointAtTime(num);
			if (pointAtTime is InterpObject)
			{
				InterpObject interpObject = (InterpObject)pointAtTime;
				int num2 = interpObject.EndTime - num;
				Vector3 zero = Vector3.zero;
				Quaternion identity = Quaternion.identity;
				// Finds where the path stands one frame after the interpolation ends, then closes
				// 1/num2 of the remaining gap each frame. Example: with 4 frames left it moves a
				// quarter of the way, so it arrives exactly at the end.
				GetPositionAndRotation(tlo, tlo.StartTime + interpObject.EndTime + 1, fieldMtx, out zero, out identity);
				if (num2 == 0)
				{
					position = zero;
				}
				else
				{
					position = Vector3.Lerp(base.transform.position, zero, 1f / (float)num2);
				}
				rotation = position != base.transform.position ? Quaternion.LookRotation(position - base.transform.position, identity * Vector3.up) : identity;
				UpdateAnimator(tlo, num, position, rotation);
				return;
			}
		}
		if (tlo.GetCachedPositionAndRotation(num, out position, out rotation))
		{
			if (Application.isPlaying)
			{
				UpdateAnimator(tlo, num, position, rotation);
			}
		}
		else
		{
			TimeObject pointAtTime2 = tlo.GetPointAtTime(num);
			if (pointAtTime2 is RepeatObject)
			{
				RepeatObject repeatObject = (RepeatObject)pointAtTime2;
				num = repeatObject.GetRepeadtLocalTime(num);
			}
			// In the editor, a changed timeline drops the cached ground path so that it is sampled
			// again.
			if (!Application.isPlaying && (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash))
			{
				pList = null;
				normalList = null;
				lengthList = null;
				groundPathLength = -1f;
				tloHash = 0;
			}
			StayPointObject stayPointObject = null;
			foreach (TimeObject point in tlo.Points)
			{
				if (null == stayPointObject && point is StayPointObject && num >= point.StartTime && num <= point.EndTime)
				{
					stayPointObject = (StayPointObject)point;
				}
			}
			if (stayPointObject != null)
			{
				// Samples one frame outside the stay on each side. When both land on the same
				// spot, the rotation comes from the points instead of a travel direction.
				GetPositionAtTime(tlo, stayPointObject.StartTime - 1, stayPointObject.EndTime + 1, fieldMtx, out position, out rotation);
			}
			else
			{
				// Samples 5 frames either side and uses their midpoint, so the facing is taken
				// across 10 frames of travel rather than from one step.
				GetPositionAtTime(tlo, num - 5, num + 5, fieldMtx, out position, out rotation);
			}
			if (Application.isPlaying)
			{
				UpdateAnimator(tlo, num, position, rotation);
			}
		}
	}

	private void GetPositionAtTime(TimeLineObject tlo, int localTime, int localTime2, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
	{
		Vector3 up;
		position = GetPositionAtTime(tlo, localTime, fieldMtx, out up, out rotation);
		// Vector3.zero means "no position". UpdateObject skips zero and NaN results, so the
		// transform keeps its last pose.
		if (position == Vector3.zero)
		{
			return;
		}
		Vector3 up2;
		Vector3 vector = GetPositionAtTime(tlo, localTime2, fieldMtx, out up2, out rotation);
		if (vector != position)
		{
			up = Vector3.Lerp(up, up2, 0.5f);
			Vector3 rkAxis = rotation * Vector3.up;
			RangerTimeLineObject rangerTimeLineObject = tlo as RangerTimeLineObject;
			if (rangerTimeLineObject == null)
			{
				return;
			}
			if (!rangerTimeLineObject.useRotation)
			{
				RaycastHit hitInfo;
				// Probes 2 units along the path's down from 1 unit above, against the stage only.
				// The fallback probes upward from below, with no layer mask.
				if (Physics.Raycast(position + rkAxis, rkAxis * -1f, out hitInfo, 2f, CollisionUtil.StageMask))
				{
					rotation = Quaternion.LookRotation(vector - position, hitInfo.normal);
				}
				else if (Physics.Raycast(position - rkAxis, rkAxis, out hitInfo, 2f))
				{
					rotation = Quaternion.LookRotation(vector - position, hitInfo.normal);
				}
			}
			position = Vector3.Lerp(position, vector, 0.5f);
		}
		else
		{
			// When standing still, a single rotation-enabled point fixes the facing; otherwise the
			// current facing is kept.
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
		if (beforeIndex == -1 || afterIndex == -1)
		{
			rotation = Quaternion.identity;
			// Before the first point or after the last, the interpolated position is only dropped
			// onto the ground, with no facing applied.
			return GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
		}
		int endTime = positionObjects[beforeIndex].EndTime;
		// While inside the earlier point's own span, the soldier faces the next point. If both
		// points share a position, it takes the point's stored rotation.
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
		int num = positionObjects[afterIndex].StartTime - endTime;
		// Rebuild the path when the timeline changed, when the cache was never built, or when the
		// frame gap or segment changed. groundPathLength is tested before pList.Length, so pList is never
		// read while it is still null.
		if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0f || pList.Length != num + 1 || groundPathEndTime != endTime)
		{
			tloHash = tlo.GetHashCode();
			modifiedNo = tlo.ModifiedNo;
			groundPathEndTime = endTime;
			pList = new Vector3[num + 1];
			normalList = new Vector3[num + 1];
			lengthList = new float[num + 1];
			groundPathLength = 0f;
			// One ground sample per frame from endTime to the next point's start, inclusive, so
			// there are num + 1 entries. lengthList[0] stays 0 and each later entry holds the
			// running path length.
			for (int i = 0; i <= num; i++)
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
		// even pace over bumps. Example: num 10, lengthList[9] 9 m, 5 frames past endTime gives
		// 4.5 m.
		float num2 = lengthList[num - 1] * (float)(localTime - endTime) / (float)num;
		// Walks to the first cumulative length beyond the target, then steps back one so that num3
		// and num3 + 1 bracket it. If nothing lies beyond it, num3 stays at num - 1, so num3 + 1
		// is still a valid index.
		int num3 = 0;
		while (num3 < num - 1)
		{
			if (num2 < lengthList[num3])
			{
				num3--;
				break;
			}
			num3++;
		}
		float num4 = 0f;
		if (lengthList[num3 + 1] != lengthList[num3])
		{
			num4 = (num2 - lengthList[num3]) / (lengthList[num3 + 1] - lengthList[num3]);
		}
		up = Vector3.Lerp(normalList[num3], normalList[num3 + 1], num4).normalized;
		if (positionObjects[afterIndex].Position != positionObjects[beforeIndex].Position)
		{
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
		return Vector3.Lerp(pList[num3], pList[num3 + 1], num4);
	}

	/// <summary>
	/// Casts up to 10000 units along the rotated down direction. A hit is raised GroundLevel along
	/// the surface normal; a miss returns the input position with a world-up normal.
	/// </summary>
	private Vector3 GetPositionOnGround(Vector3 position, Vector3 rotation, out Vector3 normal)
	{
		Quaternion rotation2 = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
		Vector3 direction = rotation2 * Vector3.down;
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
		TimeLineObject timeLineObject = tloBase as TimeLineObject;
		if (timeLineObject == null)
		{
			return;
		}
		Vector3 position;
		Quaternion rotation;
		GetPositionAndRotation(timeLineObject, time, fieldMtx, out position, out rotation);
		if (!float.IsNaN(position.x) && position != Vector3.zero)
		{
			Ray();
			base.transform.position = position;
			base.transform.rotation = rotation;
		}
	}

	private void OnEnable()
	{
		prevPosition = Vector3.zero;
		isDead = false;
		Hitted = false;
		InitAnimator();
		// Reshows children hidden by a rescue or a knock-down, so a re-enabled soldier starts
		// visible.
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
			return base.EmitObjects(timeLineObject, fromTime, toTime);
		}
		int num = fromTime - timeLineObject.StartTime;
		int num2 = toTime - timeLineObject.StartTime;
		TimeObject pointAtTime = timeLineObject.GetPointAtTime(num);
		foreach (TimeObject point in timeLineObject.Points)
		{
			if (!(point is OtherVoiceObject))
			{
				continue;
			}
			OtherVoiceObject otherVoiceObject = point as OtherVoiceObject;
			int num3 = timeLineObject.StartTime + point.StartTime;
			// A voice plays when its absolute start falls inside the emitted range, both ends
			// included. A nonzero SoundId takes priority over the SoundIds list.
			if (num3 < fromTime || num3 > toTime)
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
			// Flags are cleared every call and set again only while the fromTime–toTime window
			// overlaps the turn.
			if ((num >= rangerTurnObject.StartTime && num <= rangerTurnObject.EndTime) || (num2 >= rangerTurnObject.StartTime && num2 <= rangerTurnObject.EndTime))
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
				// Turn shooting starts 38 frames in and stops from EndTime - 38 on. Example: a
				// turn over 0–200 fires from 38 to 161, and the end state is set from 162.
				waitTime = 38;
				int num4 = 80;
				switch (rangerTurnObject.shotType)
				{
				case RangerTurnObject.ShotTypes.Shoot1:
					isTurnShoot1Begin = true;
					break;
				case RangerTurnObject.ShotTypes.Shoot2:
					isTurnShoot2Begin = true;
					break;
				case RangerTurnObject.ShotTypes.Shoot3:
					// Shoot3 delays its begin animation 80 frames and its firing 80 + 38 = 118
					// frames.
					if (num - rangerTurnObject.StartTime >= num4)
					{
						isTurnShoot3Begin = true;
					}
					break;
				}
				if (rangerTurnObject.shotType == RangerTurnObject.ShotTypes.Shoot3)
				{
					if (num - rangerTurnObject.StartTime >= num4 + waitTime)
					{
						rangerShot.UseLight = rangerTimeLineObject.UseLight;
						rangerShot.Shot();
					}
				}
				else if (num - rangerTurnObject.StartTime >= waitTime)
				{
					rangerShot.UseLight = rangerTimeLineObject.UseLight;
					rangerShot.Shot();
				}
				if (num >= rangerTurnObject.EndTime - waitTime)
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
					// Returns at once so that the shot-object handling below cannot set flags
					// again in the same call.
					return base.EmitObjects(timeLineObject, fromTime, toTime);
				}
			}
		}
		if (pointAtTime is RangerShotObject)
		{
			RangerShotObject rangerShotObject = (RangerShotObject)pointAtTime;
			isShoot1Begin = false;
			isShoot1End = false;
			isShoot2Begin = false;
			isShoot2End = false;
			isShoot3Begin = false;
			isShoot3End = false;
			isStopShoot1Begin = false;
			isStopShoot1End = false;
			int startTime2 = rangerShotObject.StartTime;
			// rotation20 turns the soldier 20 degrees right of the point's rotation while
			// shooting, and 20 degrees left of it at the end.
			if (num >= startTime2 && rangerShotObject.rotation20)
			{
				base.transform.rotation = Quaternion.Euler(rangerShotObject.Rotation + Vector3.up * 20f);
			}
			if ((num >= rangerShotObject.StartTime && num <= rangerShotObject.EndTime) || (num2 >= rangerShotObject.StartTime && num2 <= rangerShotObject.EndTime))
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
				waitTime = 20;
				if (num - rangerShotObject.StartTime >= waitTime)
				{
					rangerShot.UseLight = rangerTimeLineObject.UseLight;
					rangerShot.Shot();
				}
			}
			// The end state fires only when fromTime lands exactly on EndTime.
			if (num == rangerShotObject.EndTime)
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

	private void UpdateAnimator(TimeLineObject tlo, int localTime, Vector3 position, Quaternion rotation)
	{
		// Skips only when the object is both inactive and dead.
		if (!IsActive && isDead)
		{
			return;
		}
		if (QuestSelectMenuViewModel.questFlag && QuestSelectMenuViewModel.questData.MainType == QuestStates.DefenseQuest && QuestSelectMenuViewModel.questData.Id != 1048 && !outlineApplied)
		{
			outlineApplied = true;
			skinMesh.materials = outline_mat;
		}
		// Cached once from the mesh. Indices 1 and 2 are tinted, so the mesh needs at least three
		// materials.
		if (materials == null)
		{
			materials = new Material[skinMesh.materials.Length];
			for (int i = 0; i < skinMesh.materials.Length; i++)
			{
				materials[i] = skinMesh.materials[i];
			}
		}
		// beforeUserData starts at -1, so the first call always applies the colour. UserData must
		// be a valid index into the palette.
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
		// A repeat block maps time back into its loop before the current point is looked up.
		if (pointAtTime is RepeatObject)
		{
			RepeatObject repeatObject = (RepeatObject)pointAtTime;
			localTime = repeatObject.GetRepeadtLocalTime(localTime);
			pointAtTime = tlo.GetPointAtTime(localTime);
		}
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		bool flag4 = false;
		bool flag5 = false;
		isRun = false;
		bool flag6 = false;
		bool flag7 = false;
		switch (rangerTimeLineObject.StartAnimType)
		{
		case RangerTimeLineObject.StartAnimTypes.Stand1:
			flag = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Stand3:
			flag2 = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Bress:
			flag3 = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Bress2:
			flag4 = true;
			break;
		case RangerTimeLineObject.StartAnimTypes.Bress3:
			flag5 = true;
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
				flag6 = true;
				break;
			case RangerOtherAnimObject.AnimTypes.Reload:
				flag7 = true;
				break;
			}
		}
		float num = 0f;
		if (prevPosition != Vector3.zero && position != Vector3.zero)
		{
			num = Vector3.Distance(prevPosition, position) / Time.deltaTime;
			if (float.IsInfinity(num))
			{
				num = 0f;
			}
		}
		List<PointObject> positionObjectsFast = rangerTimeLineObject.GetPositionObjectsFast();
		if (positionObjectsFast.Count >= 2)
		{
			// Run speed is the straight distance from the first point to the last, divided by the
			// length in seconds at 60 frames per second. Example: 10 m over 120 frames gives 5
			// m/s. It is negated for reverse play and written only while run3 is playing.
			float num2 = Vector3.Distance(positionObjectsFast[0].Position, positionObjectsFast[positionObjectsFast.Count - 1].Position);
			float num3 = rangerTimeLineObject.TimeLength / 60f;
			float num4 = num2 / num3;
			if (rangerTimeLineObject.reversePlay)
			{
				num4 = 0f - num4;
			}
			if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.run3"))
			{
				animator.SetFloat(animatoridMoveSpeesd, num4);
			}
		}
		animator.SetBool(animatorIdIsStand1, flag);
		animator.SetBool(animatorIdIsStand3, flag2);
		animator.SetBool(animatorIdIsBress, flag3);
		animator.SetBool(animatorIdIsBress2, flag4);
		animator.SetBool(animatorIdIsBress3, flag5);
		animator.SetBool(animatorIdIsRun, isRun);
		animator.SetBool(animatorIdIsGoGo, flag6);
		animator.SetBool(animatorIdIsReload, flag7);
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
		// Called before UpdateObject moves the transform, so this stores the previous frame's
		// position.
		prevPosition = base.transform.position;
	}

	[SerializeField]
	[Range(0f, 100f)]
	private int blowAwayValue;

	private const int MaxBlowAwayValue = 100;

	[SerializeField]
	private SkinnedMeshRenderer skinMesh;

	private Material[] materials;

	[SerializeField]
	private ColorPalette colorPalette;

	[SerializeField]
	private Material[] outline_mat;

	private bool outlineApplied;

	private bool isHit;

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

	private bool Hitted;

	private void Ray()
	{
		RaycastHit hitInfo;
		if (QuestSelectMenuViewModel.questFlag && QuestSelectMenuViewModel.questData.MainType == QuestStates.RescueQuest)
		{
			Camera main = Camera.main;
			// The sphere radius follows the object's x scale, and the cast runs toward the main
			// camera from 1 unit above the feet.
			float num = base.transform.lossyScale.x * 1f;
			Vector3 vector = main.transform.position - base.transform.position;
			float magnitude = vector.magnitude;
			Vector3 normalized = vector / magnitude;
			QuestGameStatus questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
			Debug.DrawLine(base.transform.position + Vector3.up, base.transform.position + Vector3.up + base.transform.lossyScale.x * 1f * normalized * magnitude, Color.red);
			// Only a Player hit counts, and only once. Hitted stops repeat counts until OnEnable
			// resets it.
			if (Physics.SphereCast(base.transform.position + Vector3.up, num, normalized * magnitude, out hitInfo) && hitInfo.transform.tag == "Player" && !Hitted)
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
		isHitTable[0] = (isHitTable[1] = (isHitTable[2] = (isHitTable[3] = false)));
		vecTable[0] = base.transform.forward;
		vecTable[1] = -base.transform.forward;
		vecTable[2] = base.transform.right;
		vecTable[3] = -base.transform.right;
		for (int j = 0; j < isHitTable.Length; j++)
		{
			// Four 0.5-unit rays at chest height, front, back, right and left. An Enemy-layer hit
			// knocks the soldier down once, while playing.
			isHitTable[j] = Physics.Raycast(base.transform.position + Vector3.up * 2f, vecTable[j], out hitInfo, 0.5f);
			if (isHitTable[j] && hitInfo.transform.gameObject.layer == LayerMask.NameToLayer("Enemy") && !isDead && Application.isPlaying)
			{
				// The force pushes away from the hit side and upward, scaled by blowAwayValue.
				// Example: a front hit at 50 gives (-forward + 2·up)·50.
				Dead((-vecTable[j] + Vector3.up * 2f) * blowAwayValue, hitInfo.normal + Vector3.up, true);
			}
		}
	}

	private bool[] isHitTable = new bool[4];

	private Vector3[] vecTable = new Vector3[4];

	private int beforeUserData = -1;

	private void Dead(Vector3 force, Vector3 angle, bool destroyFlag)
	{
		// Child index 1 must exist. Without a Renderer on it, the soldier is only hidden, with no
		// parts, sound or count change.
		Renderer component = base.transform.GetChild(1).GetComponent<Renderer>();
		if (component == null)
		{
			isDead = true;
			for (int i = 0; i < base.transform.childCount; i++)
			{
				base.transform.GetChild(i).gameObject.SetActive(false);
			}
			return;
		}
		int[] array = new int[2] { 1000716, 1000717 };
		int index = UnityEngine.Random.Range(0, array.Length);
		SingletonMonoBehaviour<SoundManager>.Instance.Play(array[index]);
		// The materials are read before the children are hidden, so the flying parts keep the
		// soldier's current tint.
		Material[] materials = component.materials;
		Color[] array2 = new Color[materials.Length];
		for (int j = 0; j < materials.Length; j++)
		{
			array2[j] = materials[j].color;
		}
		isDead = true;
		for (int k = 0; k < base.transform.childCount; k++)
		{
			base.transform.GetChild(k).gameObject.SetActive(false);
		}
		if (partsManager != null)
		{
			partsManager.CreateParts(base.transform.position, base.transform.rotation, force, materials, destroyFlag, angle);
		}
		if (QuestSelectMenuViewModel.questFlag)
		{
			QuestGameStatus questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
			questGameStatus.SendGameStateTaskMessage(DefenseQuestTaskMessages.RemoveCount, 0);
		}
	}
}
