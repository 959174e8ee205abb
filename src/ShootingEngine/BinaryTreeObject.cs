/*
 * Base for objects the tree indexes by time. EndTime adds TimeLength to StartTime, and
 * WholeEndTime adds WholeTimeLength, which equals TimeLength unless a subclass overrides it.
 */
using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// 二分木で管理出来るオブジェクト
	/// </summary>
	public abstract class BinaryTreeObject : ScriptableObject
	{
		public abstract int StartTime { get; set; }
		public abstract int TimeLength { get; }
		public int EndTime { get { return StartTime + TimeLength; } }
		public virtual int WholeTimeLength { get { return TimeLength; } }
		public int WholeEndTime { get { return StartTime + WholeTimeLength; } }
	}
}
