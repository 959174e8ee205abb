/*
 * A command that, when run, sets the time manager's play speed to its stored Speed and ignores the
 * timeline and time it is given.
 */
using UnityEngine;

namespace ShootingEngine
{
	public class SpeedControllObject : CommandObject
	{
		public SpeedControllObject()
		{
		}

		[SerializeField]
		private float speed = 1;

		public float Speed
		{
			get { return this.speed; }
			set { this.speed = value; }
		}

		public override void Do(TimeManager tm, TimeLineObject tlo, int time)
		{
			tm.PlaySpeed = this.speed;
		}

	}
}
