/*
 * Holds one key point of a timeline: a position and an Euler rotation, each with its own enable
 * flag, a target velocity used when timing movement between points, and an interpolation type that
 * can defer to the timeline's type. FieldRelative and IsStay are virtual, always false here, and
 * ignore writes; subclasses override them.
 */
using UnityEngine;

namespace ShootingEngine
{
	public class PointObject : TimeObject
	{
		public enum InterpTypes : int
		{
			/// <summary>
			/// inherit (-1) defers to the owning timeline. none, linear and spline take 0, 1 and 2,
			/// the same values as TimeLineObject.InterpTypes, and the interpolation code casts
			/// between the two enums.
			/// </summary>
			inherit = -1,
			none,
			linear,
			spline,
		}

		[SerializeField]
		private Vector3 position;
		[SerializeField]
		private Vector3 rotation;
		[SerializeField]
		private float targetVelocity = 5;
		[SerializeField]
		private bool positionEnabled = true;
		[SerializeField]
		private bool rotationEnabled = true;
		[SerializeField]
		private InterpTypes interpType = InterpTypes.inherit;


		public bool PositionEnabled
		{
			get { return this.positionEnabled; }
			set { this.positionEnabled = value; }
		}

		public Vector3 Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		public bool RotationEnabled
		{
			get { return this.rotationEnabled; }
			set { this.rotationEnabled = value; }
		}

		public Vector3 Rotation
		{
			get { return this.rotation; }
			set { this.rotation = value; }
		}

		public float TargetVelocity
		{
			get { return this.targetVelocity; }
			set { this.targetVelocity = value; }
		}

		public InterpTypes InterpType
		{
			get { return this.interpType; }
			set { this.interpType = value; }
		}

		public virtual bool FieldRelative
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public virtual bool IsStay
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
	}
}
