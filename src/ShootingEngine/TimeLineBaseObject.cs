/*
 * Base for a timeline object that is placed in the tree: it owns a list of TimeObject children
 * kept sorted by start time and derives its length from their end times. Any change that can move
 * things goes through SetModified, which clears both length caches, raises the modified flag and
 * bumps modifiedNo, so derived classes can tell when their own caches are stale. Lookups by time
 * scan the sorted children and stop at the first gap. The Fast queries refill one reused list per
 * query kind, while GetTimeObjects returns a new array on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ShootingEngine
{
	public class TimeLineBaseObject : BinaryTreeObject
	{
		/// <summary>
		/// 変更前キャッシュ時間
		/// </summary>
		[SerializeField]
		protected int timeLengthCache = -1;

		/// <summary>
		/// 変更前キャッシュ時間(点を含む)
		/// </summary>
		[SerializeField]
		protected int wholeTimeLengthCache = -1;


		/// <summary>
		/// タイムライン開始
		/// </summary>
		[SerializeField]
		protected int startTime;
		/// <summary>
		/// オブジェクト番号
		/// </summary>
		[SerializeField]
		protected int objectIndex;

		/// <summary>
		/// 時間可視変更
		/// </summary>
		[SerializeField]
		protected bool modified = true;

		/// <summary>
		/// 時間オブジェクト
		/// </summary>
		[SerializeField]
		protected List<TimeObject> points;

		/// 変更済みカウント
		protected int modifiedNo;
		public int ModifiedNo
		{
			get { return this.modifiedNo; }
		}

		public List<TimeObject> Points
		{
			get { return this.points; }
		}

		public override int StartTime
		{
			get { return this.startTime; }
			set
			{
				SetModified(true);
				this.startTime = value;
			}
		}
        
		public virtual bool Modified
		{
			get { return this.modified; }
		}
		/// <summary>
		/// A false argument does nothing here; only true resets both caches to -1 and marks the
		/// object as changed.
		/// </summary>
		public virtual void SetModified(bool positionRalative = true)
		{
			if (positionRalative)
			{
				this.timeLengthCache = -1;
				this.wholeTimeLengthCache = -1;
				this.modified = true;
				this.modifiedNo++;
			}
		}

		public override int TimeLength
		{
			get
			{
				// -1 means nothing is cached. This getter never stores its result, so the loop
				// below runs on every call unless something else, such as TimeLineObject.SetCache,
				// has filled the cache.
				if (this.timeLengthCache != -1)
				{
					return this.timeLengthCache;
				}
				// 子が持つ時間の最大値をキャッシュ
				if (this.points == null || this.points.Count == 0)
				{
					return 0;
				}
				int max = 0;
				for (int i = 0; i < this.points.Count; i++)
				{
					max = Mathf.Max(max, this.points[i].EndTime);
				}
				return max;
			}
		}

		public override int WholeTimeLength
		{
			get
			{
				if (this.wholeTimeLengthCache != -1)
				{
					return this.wholeTimeLengthCache;
				}
				// すべての子が持つ时间の最大値をキャッシュ
				if (this.points == null || this.points.Count == 0)
				{
					return 0;
				}
				int max = 0;
				for (int i = 0; i < this.points.Count; i++)
				{
					// Unlike TimeLength, this skips null children, and each child's WholeEndTime
					// also counts, so nested content can extend the length.
					if (this.points[i] != null)
					{
						max = Mathf.Max(max, Mathf.Max(this.points[i].EndTime, this.points[i].WholeEndTime));
					}
				}
				return max;
			}
		}

		public int ObjectIndex
		{
			get
			{
				return this.objectIndex;
			}
			set
			{
				SetModified(true);
				this.objectIndex = value;
			}
		}
        
		public void Awake()
		{
			// modifiedNo is not serialized, so it restarts at 0 on every load; a missing list is
			// created and the object is marked as changed.
			this.modifiedNo = 0;
			if (this.points == null)
			{
				this.points = new List<TimeObject>();
				SetModified();
			}
		}

		/// <summary>
		/// 時間オブジェクトの追加
		/// </summary>
		/// <param name="point"></param>
		public void AddPoint(TimeObject point)
		{
			this.points.Add(point);
			// Sorting after every add keeps the start-time order that the lookups and the
			// interpolation code rely on.
			SortPoints();
		}

		/// <summary>
		/// List.Sort is not stable, so children with equal start times may change order relative to
		/// each other.
		/// </summary>
		public void SortPoints()
		{
			// 開始時間昇順でソート
			this.points.Sort((a, b) => (a.StartTime - b.StartTime));
			SetModified(true);
		}

		/// <summary>
		/// 時間オブジェクトの削除
		/// </summary>
		/// <param name="point"></param>
		public void RemovePoint(TimeObject point)
		{
			this.points.Remove(point);
            // The child is destroyed even if it was not in the list, with asset destruction
            // allowed.
            GameObject.DestroyImmediate(point, true);
			SetModified(true);
		}

		/// <summary>
		/// 指定時間の時間オブジェクトを返す
		/// </summary>
		/// <param name="localTime"></param>
		/// <returns></returns>
		public TimeObject GetPointAtTime(int localTime)
		{
			for (int i = 0; i < Points.Count; i++)
			{
				TimeObject point = Points[i];
				// Because the children are sorted, a child that starts later means localTime falls
				// in a gap. With children at 0–10 and 20–30, time 15 gives null and time 10 gives
				// the first child, since EndTime is inclusive.
				if (localTime < point.StartTime)
				{
					return null;
				}

				if (localTime <= point.EndTime)
				{
					return point;
				}
			}
			return null;
		}

		/// <summary>
		/// 指定時間の時間オブジェクトを返す
		/// </summary>
		/// <param name="localTime"></param>
		/// <returns></returns>
		public TimeObject GetPointAtTimeTypeOf<T>(int localTime) where T : TimeObject
		{
			for (int i = 0; i < Points.Count; i++)
			{
				TimeObject point = Points[i];
				// Children of other types are skipped entirely, so only a T child can end the
				// search early.
				if (point is T)
				{
					if (localTime < point.StartTime)
					{
						return null;
					}
					if (localTime <= point.EndTime)
					{
						return point;
					}
				}
			}
			return null;
		}

		public override string ToString()
		{
			return $"{this.name} #{this.ObjectIndex} {this.StartTime}~{this.EndTime} points x{this.points.Count}";
		}

		/// <summary>
		/// This is a shared result buffer that each call clears and refills, whatever T is, so a
		/// caller must copy its contents before the next call.
		/// </summary>
		private List<TimeObject> GetTimeObjectsResult = new List<TimeObject>();
		public List<TimeObject> GetTimeObjectsFast<T>(Func<T, bool> fillter = null) where T : TimeObject
		{
			GetTimeObjectsResult.Clear();
			if(fillter != null)
			{
				for (int i = 0; i < points.Count; i++)
				{
					if (points[i] is T&& fillter((T)points[i]))
					{
						GetTimeObjectsResult.Add(points[i]);
					}
				}
				return GetTimeObjectsResult;
			}
			for (int i = 0; i < points.Count; i++)
			{
				if (points[i] is T)
				{
					GetTimeObjectsResult.Add(points[i]);
				}
			}
			return GetTimeObjectsResult;
		}
		/// <summary>
		/// This buffer follows the same reuse rule as GetTimeObjectsResult but is kept separate.
		/// </summary>
		private List<PointObject> GetPointObjectsFastResult = new List<PointObject>();
		public List<PointObject> GetPointObjectsFast(Func<PointObject, bool> fillter = null)
		{
			GetPointObjectsFastResult.Clear();
			if (fillter != null)
			{
				for (int i = 0; i < points.Count; i++)
				{
					if (points[i] is PointObject && fillter((PointObject)points[i]))
					{
						GetPointObjectsFastResult.Add((PointObject)points[i]);
					}
				}
				return GetPointObjectsFastResult;
			}
			for (int i = 0; i < points.Count; i++)
			{
				if (points[i] is PointObject)
				{
					GetPointObjectsFastResult.Add((PointObject)points[i]);
				}
			}
			return GetPointObjectsFastResult;
		}

		/// <summary>
		/// Allocates a fresh array on each call, so the result stays valid after later queries.
		/// </summary>
		public T[] GetTimeObjects<T>(Func<T, bool> fillter = null) where T : TimeObject
		{
			if(fillter != null)
			{
				return this.points
					.Where(i => i is T && fillter((T)i)).Select(i => (T)i)
					.ToArray();
			}

			return this.points
				.Where(i => i is T).Select(i => (T)i)
				.ToArray();
		}
	}
}
