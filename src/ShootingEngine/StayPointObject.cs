/*
 * A point that holds still: it starts with a TimeLength of 60, reports IsStay as true whatever is
 * written to it, and carries a LookToRotation flag.
 */
using UnityEngine;

namespace ShootingEngine
{
	public class StayPointObject : PointObject
	{
		[SerializeField]
		private bool lookToRotation = false;

		public StayPointObject()
		{
			TimeLength = 60;
		}

		public override int TimeLength
		{
			get { return this.timeLength; }
			set { this.timeLength = value; }
		}

		public override bool IsStay
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool LookToRotation
		{
			get { return this.lookToRotation; }
			set { this.lookToRotation = value; }
		}
	}
}
