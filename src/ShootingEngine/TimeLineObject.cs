/*
 * Turns a timeline's point children into a path. For any local frame it interpolates position and
 * rotation between neighbouring key points, lets each point override the timeline's interpolation
 * type, and converts between field-relative and plain coordinates through an IFieldMatrix. Timing
 * between two points comes from TimeToInterpIndex, which holds still during a point's own span and
 * then moves at a speed blended between the two points' target velocities. A serialized per-frame
 * cache is set from outside through SetCache, and a runtime interpolation cache is built by
 * MakeInterpCache and tagged with modifiedNo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ShootingEngine
{
	public class TimeLineObject : TimeLineBaseObject
	{
		[SerializeField]
		private bool fieldRelative;
		[SerializeField]
		private InterpTypes interpType;
		[SerializeField]
		private Vector3[] positionCache;
		[SerializeField]
		private Quaternion[] rotationCache;

		[SerializeField]
		private bool cache = true;

		[SerializeField]
		private int characterId;

		[SerializeField]
		private bool useQuest = true;

		[SerializeField]
		private int userData;

		private Vector3[] positionInterpCache;
		private Vector3[] rotationInterpCache;
		/// <summary>
		/// Holds the modifiedNo value at the time the interpolation cache was built; -1 means it
		/// was never built.
		/// </summary>
		private int interpCacheModifiedNo = -1;

		public enum InterpTypes : int
		{
			none,
			linear,
			spline,
		}

		public InterpTypes InterpType
		{
			get { return this.interpType; }
			set
			{
				SetModified(true);
				this.interpType = value;
			}
		}

		public bool Cache
		{
			get { return this.cache; }
			set
			{
				SetModified(true);
				this.cache = value;
			}
		}

		public int CharacterID
		{
			get { return this.characterId; }
			set
			{
				SetModified(true);
				this.characterId = value;
			}
		}

		public int UserData
		{
			get { return this.userData; }
			set
			{
				// Passing false leaves the length caches and modifiedNo alone, but the override
				// below still discards the interpolation cache.
				SetModified(false);
				this.userData = value;
			}
		}

		public bool UseQuest
		{
			get { return this.useQuest; }
			set
			{
				SetModified(true);
				this.useQuest = value;
			}
		}

		public override bool Modified
		{
			get
			{
				// The cache needs one entry per frame from 0 through TimeLength inclusive, so a
				// TimeLength of 60 needs 61 entries.
				return modified
					|| this.positionCache == null
					|| this.rotationCache == null
					|| this.positionCache.Length != this.TimeLength + 1
					|| this.rotationCache.Length != this.TimeLength + 1
					;
			}
		}

		

		public void MakeInterpCache(IFieldMatrix fieldMatrix)
		{
			// The cache is reused only while no SetModified(true) call has bumped modifiedNo since
			// it was built.
			if(this.positionInterpCache!=null&& interpCacheModifiedNo == modifiedNo)
			{
				return;
			}
			// Clearing the fields first makes InterpPosition and InterpRotation below compute from
			// the points rather than read the old cache, and the new arrays are assigned only once
			// they are complete.
			this.positionInterpCache = null;
			this.rotationInterpCache = null;
			var positionInterpCache = new Vector3[this.TimeLength + 1];
			var rotationInterpCache = new Vector3[this.TimeLength + 1];
			for (int i = 0; i <= this.TimeLength; i++)
			{
				positionInterpCache[i] = InterpPosition(i, fieldMatrix);
				rotationInterpCache[i] = InterpRotation(i, fieldMatrix);
			}
			this.positionInterpCache = positionInterpCache;
			this.rotationInterpCache = rotationInterpCache;
			this.interpCacheModifiedNo = this.modifiedNo;
		}
		/// <summary>
		/// This runs for either argument, so even SetModified(false) forces MakeInterpCache to
		/// rebuild.
		/// </summary>
		public override void SetModified(bool positionRalative = true)
		{
			this.positionInterpCache = null;
			this.rotationInterpCache = null;
			base.SetModified(positionRalative);
		}



		/// <summary>
		/// フィールドが制御しているか
		/// </summary>
		public bool FieldRelative
		{
			get { return this.fieldRelative; }
			set
			{
				SetModified(true);
				this.fieldRelative = value;
			}
		}

		/// <summary>
		/// キャッシュを設定
		/// </summary>
		/// <param name="positionCache"></param>
		/// <param name="rotationCache"></param>
		public void SetCache(Vector3[] positionCache, Quaternion[] rotationCache)
		{
			this.positionCache = positionCache;
			this.rotationCache = rotationCache;

			// time lengthを読み直して
			this.timeLengthCache = -1;
			// Resetting to -1 first makes the getter recompute from the points; the result is then
			// stored and returned until the next SetModified(true).
			this.timeLengthCache = this.TimeLength;
			this.wholeTimeLengthCache = -1;
			this.wholeTimeLengthCache = this.WholeTimeLength;

			// Only the flag is cleared here; Modified still compares the array lengths with the
			// now cached TimeLength.
			this.modified = false;
		}

		/// <summary>
		/// キャッシュのポジションを返す
		/// </summary>
		/// <param name="localTime"></param>
		/// <param name="position"></param>
		/// <param name="rotation"></param>
		public bool GetCachedPositionAndRotation(int localTime, out Vector3 position, out Quaternion rotation)
		{
			// Outside play mode every condition is checked, including the range and, through
			// Modified, the array lengths. In play mode only the modified flag is checked, so the
			// caller must keep localTime within 0..TimeLength.
			if (!Application.isPlaying)
			{
				if (!this.cache || this.Modified || localTime < 0 || localTime > this.TimeLength)
				{
					position = default(Vector3);
					rotation = default(Quaternion);
					return false;
				}
			}
			// サイズの整合性チェック
			if(this.modified)
			{
				position = default(Vector3);
				rotation = default(Quaternion);
				return false;
			}
			position = this.positionCache[localTime];
			rotation = this.rotationCache[localTime];
			return true;
		}


		/// <summary>
		/// ポジションの取得
		/// </summary>
		/// <param name="localTime"></param>
		/// <param name="fieldMtx"></param>
		/// <returns></returns>
		public Vector3 InterpPosition(int localTime, IFieldMatrix fieldMtx)
		{

			// A length mismatch means the cache is stale, so SetModified(true) drops it and bumps
			// modifiedNo, and the point-based path below is used instead.
			if (positionInterpCache != null && interpCacheModifiedNo == modifiedNo)
			{
				// サイズの整合性チェック
				if (positionInterpCache.Length != TimeLength + 1)
				{
					SetModified(true);
				}
                else {
					// localTime goes through MathUtil.Clamp with bounds 0 and TimeLength before
					// the array is indexed.
					var time = MathUtil.Clamp(localTime, 0, this.TimeLength);
					return positionInterpCache[time];
				}
			}

			var positionObject = this.GetPositionObjects();
			return InterpPosition(positionObject, localTime, fieldMtx, p => p.Position);
		}
		
		public Vector3 InterpPosition<T>(T[] pts, int localTime, IFieldMatrix fieldMtx, Func<T, Vector3> getPoint) where T : PointObject
		{
			
			if (pts.Length == 0)
			{
				return Vector3.zero;
			}
			// 変換できるものは変換しておく
			Func<T, Vector3> GetPoint = (p) =>
			{
				var point = getPoint(p);
				// A field-relative point inside a plain timeline is moved into plain coordinates
				// using the field matrix at its absolute start, StartTime + p.StartTime. In a
				// field-relative timeline the points stay in field space, and the result is
				// transformed at the end.
				if (!FieldRelative && p.FieldRelative && fieldMtx != null)
				{
					point = fieldMtx.GetFieldMatrix(StartTime + p.StartTime).MultiplyPoint(point);
				}
				return point;
			};

			if (pts.Length == 1)
			{
				// A single point leaves nothing to interpolate, but a field-relative timeline
				// still maps it through the field matrix at the current absolute time.
				if (FieldRelative && fieldMtx != null)
				{
					// fieldMtx is applied only when it is present on this path.
					return fieldMtx.GetFieldMatrix(StartTime + localTime).MultiplyPoint(GetPoint(pts[0]));
				}
				return getPoint(pts[0]);
			}


			Vector3 pos = getPoint(pts[0]);

			int index;
			float u;
			// The spline uses the real points plus one phantom point at each end, so Interp can
			// read four points around every segment. Because index is at most pts.Length - 2, the
			// largest control index read is pointCount - 1.
			int pointCount = pts.Length + 2;
			TimeToInterpIndex(pts, localTime, out index, out u);

			// スプラインか直線か
			var interpType = this.InterpType;
			// The type comes from the point being moved toward, pts[index + 1], and inherit keeps
			// the timeline's type.
			if (pts[index + 1].InterpType != PointObject.InterpTypes.inherit)
			{
				interpType = (TimeLineObject.InterpTypes)pts[index + 1].InterpType;
			}

			switch (interpType)
			{
				case InterpTypes.none:
					// テレポート
					pos = GetPoint(pts[index]);
					break;
				case InterpTypes.linear:
					// 直線
					pos = GetPoint(pts[index]);
					// For example, moving from (0,0,0) to (10,0,0) with u = 0.25 gives (2.5,0,0).
					pos = pos + (GetPoint(pts[index + 1]) - pos) * u;
					break;
				case InterpTypes.spline:
					// スプラインによる補間
					// フィールドとの相対座標の変換
					pos = Interp(index, u, pointCount, pointIndex =>
					{

						// Control index k maps to pts[k - 1], and indexes 0 and pointCount - 1 are
						// the phantom ends.
						var start = GetPoint(pts[0]);
						var end = GetPoint(pts[pts.Length - 1]);
						if (pointIndex == 0)
						{
							// skip
							if (start == end)
							{
								// When the first point equals the last, the path wraps around and
								// uses the point before the end, so the curve is continuous
								// through the join.
								return GetPoint(pts[pts.Length - 2]);
							}
							else
							{
								Vector3 p0 = start;
								// An open path mirrors pts[1] through the start, so a start of
								// (0,0,0) and pts[1] of (1,0,0) give (-1,0,0).
								return p0 + (p0 - GetPoint(pts[1]));
							}

						}
						else if (pointIndex == pointCount - 1)
						{
							// skip
							if (start == end)
							{
								return GetPoint(pts[1]);
							}
							else
							{
								Vector3 pn = end;
								return pn + (pn - GetPoint(pts[pts.Length - 2]));
							}
						}
						return GetPoint(pts[pointIndex - 1]);
					});
					break;
			}
			// The points were kept in field space for a field-relative timeline, so the result is
			// mapped with the field matrix at the current absolute time.
			if (FieldRelative && fieldMtx != null)
			{
				pos = fieldMtx.GetFieldMatrix(StartTime + localTime).MultiplyPoint(pos);
			}
			return pos;
		}


		/// <summary>
		/// ローテーションの取得
		/// </summary>
		/// <param name="localTime"></param>
		/// <param name="fieldMtx"></param>
		/// <returns></returns>
		public Vector3 InterpRotation(int localTime, IFieldMatrix fieldMtx)
		{


			// Uses the same reuse condition as the position cache, with the index passed through
			// MathUtil.Clamp with bounds 0 and TimeLength.
			if (rotationInterpCache != null && interpCacheModifiedNo == modifiedNo)
			{
				var time = MathUtil.Clamp(localTime, 0, this.TimeLength);
				return rotationInterpCache[time];
			}

			var rotationObject = GetRotationObjects();
			if (rotationObject.Length == 0)
			{
				return Vector3.zero;
			}
			// 変換できるものは変換しておく
			Func<PointObject, Vector3> GetRotation = (p) =>
			{
				// The point's rotation is composed with the field matrix at the point's absolute
				// start, and Euler angles are read back through MathUtil.GetRotation.
				if (!FieldRelative && p.FieldRelative && fieldMtx != null)
				{
					// ローカルをフィールドの方向に変換する
					var localMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(p.Rotation), Vector3.one);
					return (MathUtil.GetRotation(localMatrix * fieldMtx.GetFieldMatrix(StartTime + p.StartTime)).eulerAngles);
				}
				return p.Rotation;
			};

			if (rotationObject.Length == 1)
			{
				if (FieldRelative && fieldMtx != null)
				{
					var localMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(rotationObject[0].Rotation), Vector3.one);
					return MathUtil.GetRotation(localMatrix * fieldMtx.GetFieldMatrix(StartTime + localTime)).eulerAngles;
				}
				return (rotationObject[0].Rotation);
			}


			float u;
			int index;
			TimeToInterpIndex(rotationObject, localTime, out index, out u);
			// The segment fraction is reshaped by MathUtil.Bezier3D before the spherical blend,
			// whatever the interpolation type is.
			u = MathUtil.Bezier3D(0, 0, 1, 1, u);


			var startRot = Quaternion.Euler(GetRotation(rotationObject[index]));
			var endRot = Quaternion.Euler(GetRotation(rotationObject[index + 1]));
			var rot = Quaternion.Slerp(startRot, endRot, u);

			if (FieldRelative && fieldMtx != null)
			{
				// ローカルをフィールドの方向に変換する
				var localMatrix = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);
				rot =MathUtil.GetRotation(localMatrix * fieldMtx.GetFieldMatrix(StartTime + localTime));
			}
			return rot.eulerAngles;
		}


		/// <summary>
		/// ローテーションの取得
		/// </summary>
		/// <param name="localTime"></param>
		/// <returns></returns>
		public float InterpRotationZ(int localTime)
		{

			// Works on the z angle alone, with no cache and no field matrix.
			var rotationObject = GetRotationObjects();

			if (rotationObject.Length == 0)
			{
				return 0;
			}
			if (rotationObject.Length == 1)
			{
				return rotationObject[0].Rotation.z;
			}

			float u;
			int index;
			TimeToInterpIndex(rotationObject, localTime, out index, out u);
			u = MathUtil.Bezier3D(0, 0, 1, 1, u);
			var startRot = rotationObject[index].Rotation.z;
			var endRot = rotationObject[index + 1].Rotation.z;
			// LerpAngle goes the short way round, so 350 to 10 at u = 0.5 gives 360, not 180.
			return Mathf.LerpAngle(startRot, endRot, u);
		}

		/// <summary>
		/// 基本点割合の取得
		/// </summary>
		/// <param name="pts"></param>
		/// <param name="index"></param>
		/// <param name="u"></param>
		/// <returns></returns>
		public void TimeToInterpIndex(PointObject[] pts, int localTime, out int index, out float u)
		{
			// index is the first point of the segment and u the progress within it.
			index = 0;
			u = 0;

			// 挟む二点
			int back, forward;
			GetNearstPoints(pts, localTime, out back, out forward, false);
			// Before the first point the result is index 0 and u 0, which places the path at the
			// first point.
			if (back == -1)
			{
				return;
			}
			// At or past the last point's start the result is the end of the final segment, index
			// pts.Length - 2 and u 1, which needs at least two points.
			if (forward == -1)
			{
				index = pts.Length - 2;
				u = 1;
				return;
			}
			index = back;

			// stay
			if (localTime < pts[back].EndTime)
			{
				// While the earlier point's own span runs, for example a StayPointObject's 60
				// frames, the path holds at that point.
				u = 0;
				return;
			}

			// 加速を求める
			var w = localTime - pts[back].EndTime;

			var x = 0f;

			// st時間対ed時間でどちらのtargetVelocity寄りか
			if (pts[forward].StartTime != pts[back].EndTime)
			{
				// x is the fraction of the gap that has elapsed, used to pick the current speed
				// between the two target velocities.
				x = (w / ((float)pts[forward].StartTime - (float)pts[back].EndTime));
			}

			// st時間対ed時間の距離
			var a = pts[forward].StartTime - (pts[back].EndTime);
			// StをEdの速度に到達させるための辺の値(マシな)時間
			var b1 = pts[back].TargetVelocity / TimeManager.Fps;
			// b1 and b2 are per-frame speeds, each a target velocity divided by TimeManager.Fps.
			var b2 = pts[forward].TargetVelocity / TimeManager.Fps;
			// area is the trapezoid under a speed ramp from b1 to b2 over the a-frame gap, which
			// is the total travel. ydt is the travel after w + 1 frames of a ramp from b1 to sxdt,
			// and u = ydt / area. With equal speeds b, an EndTime of 10, a next StartTime of 20
			// and a localTime of 15: w = 5, x = 0.5, area = 10b, ydt = 6b and u = 0.6. At a
			// localTime of 19, u reaches 1.
			var area = (b1 + (b2 - b1) / 2) * a;
			var sxdt = Mathf.Lerp(b1, b2, x);
			var ydt = sxdt * (w + 1) + (b1 - sxdt) * ((w + 1) / 2f);

			// targetVelocity = 0 の時の例外
			if (area == 0)
			{
				// A zero area, for example when both TargetVelocity values are 0, falls back to
				// the plain time fraction of the gap.
				u = ((float)localTime - (float)pts[back].EndTime) / ((float)pts[forward].StartTime - (float)pts[back].EndTime);
				return;
			}

			u = ydt / area;
		}

		/// <summary>
		/// 現在の時間を挟む基本点を返す
		/// <para>back==-1、つまり現在の時間が最初の基本点の時間より前の場合、forwardは基本点１を示す</para>
		/// <para>forward==-1、つまり現在の時間が最後の基本点の時間より後場合、backは最後の基本点を示す</para>
		/// <para>EndTimeとStartTimeが等しい場合は後ろが優先される</para>
		/// </summary>
		/// <param name="localTime"></param>
		/// <param name="pts"></param>
		/// <param name="back"></param>
		/// <param name="forward"></param>
		public void GetNearstPoints(PointObject[] pts, int localTime, out int back, out int forward, bool forceToGetTwo = false)
		{

			// pts must not be empty, and points are compared by StartTime only. With starts 0, 10
			// and 20, time 10 gives back 1 and forward 2. Time 25 gives back 2 and forward -1, or
			// back 1 and forward 2 when forceToGetTwo is set.
			if (localTime < pts[0].StartTime)
			{
				back = -1;
				forward = 0;
				return;
			}
			for (int i = 0; i < pts.Length - 1; i++)
			{
				if (localTime >= pts[i].StartTime && localTime < pts[i + 1].StartTime)
				{
					back = i;
					forward = i + 1;
					return;
				}
			}

			back = pts.Length - 1;
			forward = -1;
			if (forceToGetTwo && back >= 1)
			{
				// 前後取る
				forward = back;
				back = back - 1;
			}
		}
		/// <summary>
		/// Runs the same search over a list of any TimeObject, with the same results and the same
		/// non-empty requirement.
		/// </summary>
		public void GetNearstPoints<T>(List<T> pts, int localTime, out int back, out int forward, bool forceToGetTwo = false) where T : TimeObject
		{

			if (localTime < pts[0].StartTime)
			{
				back = -1;
				forward = 0;
				return;
			}
			for (int i = 0; i < pts.Count - 1; i++)
			{
				if (localTime >= pts[i].StartTime)
				{
					if (localTime < pts[i + 1].StartTime)
					{
						back = i;
						forward = i + 1;
						return;
					}
				}
			}

			back = pts.Count - 1;
			forward = -1;
			if (forceToGetTwo && back >= 1)
			{
				// 前後取る
				forward = back;
				back = back - 1;
			}
		}

		/// <summary>
		/// Reads four consecutive control points. With the index mapping in InterpPosition, p1 and
		/// p2 are pts[currPt] and pts[currPt + 1], the segment being drawn, while p0 and p3 are the
		/// neighbours on either side.
		/// </summary>
		private static Vector3 Interp(int currPt, float u, int pointCount, Func<int, Vector3> getPosition)
		{
			Vector3 p0 = getPosition(currPt);
			Vector3 p1 = getPosition(currPt + 1);
			Vector3 p2 = getPosition(currPt + 2);
			Vector3 p3 = getPosition(currPt + 3);
			return MathUtil.CatmulRomSpline(p0, p1, p2, p3, u);
		}


		/// <summary>
		/// 移動キーのみ
		/// </summary>
		/// <returns></returns>
		public List<PointObject> GetPositionObjectsFast()
		{
			// Returns the shared buffer from GetPointObjectsFast, which the next call overwrites;
			// GetPositionObjects below allocates a new array instead.
			return GetPointObjectsFast(i => i.PositionEnabled);
		}
		/// <summary>
		/// 移動キーのみ
		/// </summary>
		/// <returns></returns>
		public PointObject[] GetPositionObjects()
		{
			return GetTimeObjects<PointObject>(i => i.PositionEnabled);
		}
		/// <summary>
		/// 回転キーのみ
		/// </summary>
		/// <returns></returns>
		public List<PointObject> GetRotationObjectsFast()
		{
			// Returns the same shared buffer as GetPositionObjectsFast, so the two results cannot
			// be held at once.
			return GetPointObjectsFast(i => i.RotationEnabled);
		}
		/// <summary>
		/// 回転キーのみ
		/// </summary>
		/// <returns></returns>
		public PointObject[] GetRotationObjects()
		{
			return GetTimeObjects<PointObject>(i => i.RotationEnabled);
		}
	}
}
