using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// 時間データの基底
	/// A span on a timeline, in frames (TimeManager.Fps per second), relative to the start of the
	/// TimeLineBaseObject that holds it.
	/// </summary>
	public class TimeObject : ScriptableObject
	{
		[SerializeField]
		private int startTime;

		/// <summary>
		/// Length in frames; subclasses whose length is fixed or derived override TimeLength.
		/// </summary>
		[SerializeField]
		protected int timeLength;

		public int StartTime
		{
			get { return this.startTime; }
			set { this.startTime = value; }
		}

		public virtual int TimeLength
		{
			get { return this.timeLength; }
			set { this.timeLength = value; }
		}

		/// <summary>
		/// Both ends are inclusive: a point from 10 with length 5 covers frames 10 to 15.
		/// </summary>
		public int EndTime
		{
			get { return StartTime + TimeLength; }
		}

		/// <summary>
		/// Frames after StartTime at which a command fires. The base fires at its start and keeps
		/// no value; the shot points hold their own.
		/// </summary>
		public virtual int EmitTime
		{
			get { return 0; }
			set { }
		}

		/// <summary>
		/// Length including what the point leaves behind (a shot's flight, a voice's tail).
		/// </summary>
		public virtual int WholeTimeLength
		{
			get { return TimeLength; }
		}

		public int WholeEndTime
		{
			get { return StartTime + WholeTimeLength; }
		}
	}
}
