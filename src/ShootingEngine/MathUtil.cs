using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// 数学関係の補助関数
	/// </summary>
	public static class MathUtil
	{
		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		/// <summary>
		/// Cubic Bezier on one value. Bezier3D(0, 0, 1, 1, t) eases in and out from 0 to 1.
		/// </summary>
		public static float Bezier3D(float p0, float p1, float p2, float p3, float t)
		{
			float s = 1f - t;
			return s * s * s * p0 + 3f * s * s * t * p1 + 3f * s * t * t * p2 + t * t * t * p3;
		}

		public static Vector3 Bezier3D(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float s = 1f - t;
			return p0 * (s * s * s) + p1 * (3f * s * s * t) + p2 * (3f * s * t * t) + p3 * (t * t * t);
		}

		/// <summary>
		/// Quadratic Bezier: from p0 toward p1, ending at p2.
		/// </summary>
		public static Vector3 Bezier2D(Vector3 p0, Vector3 p1, Vector3 p2, float t)
		{
			float s = 1f - t;
			return p0 * (s * s) + p1 * (2f * s * t) + p2 * (t * t);
		}

		/// <summary>
		/// Catmull-Rom segment between p1 (t = 0) and p2 (t = 1); p0 and p3 shape the tangents.
		/// </summary>
		public static Vector3 CatmulRomSpline(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float t2 = t * t;
			float t3 = t2 * t;
			return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}

		/// <summary>
		/// Rotation of a TRS matrix, from its forward (third) and up (second) columns.
		/// </summary>
		public static Quaternion GetRotation(Matrix4x4 m)
		{
			Vector3 forward = m.GetColumn(2);
			Vector3 up = m.GetColumn(1);
			if (forward == Vector3.zero)
			{
				return Quaternion.identity;
			}
			return Quaternion.LookRotation(forward, up);
		}

		public static Vector3 GetPosition(Matrix4x4 m)
		{
			return new Vector3(m.m03, m.m13, m.m23);
		}

		/// <summary>
		/// Rotation only, as a matrix; also callable as rotation.GetMatrix().
		/// </summary>
		public static Matrix4x4 GetMatrix(this Quaternion rotation)
		{
			return Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
		}

		/// <summary>
		/// Angle in degrees of the direction (x, z) on the horizontal plane, measured from -z
		/// (straight down the screen): -180 along +z, -90 along +x, 0 along -z. So (sin a, 0, cos a)
		/// of the result points the opposite way, and the callers add 180 to face the direction
		/// itself (Player.GetYRotationAngle, GiantAntObject's aim clamped to ±45), or pass a vector
		/// from the target to the shooter (enemy shots) or a muzzle's back axis (lasers).
		/// </summary>
		public static float Get2DAngle(float x, float z)
		{
			return Mathf.Atan2(x, z) * Mathf.Rad2Deg - 180f;
		}

		/// <summary>
		/// Euler angles that turn +z onto the given direction; zero for a zero vector.
		/// </summary>
		public static Vector3 LookVectorToEuler(Vector3 direction)
		{
			if (direction == Vector3.zero)
			{
				return Vector3.zero;
			}
			return Quaternion.LookRotation(direction).eulerAngles;
		}

		/// <summary>
		/// Height after t seconds of a throw with vertical speed v0 under gravity (negative is down).
		/// </summary>
		public static float GetFallingPosition(float gravity, float v0, float t)
		{
			return v0 * t + 0.5f * gravity * t * t;
		}

		/// <summary>
		/// Vertical speed with which a throw comes back to its starting height after time seconds.
		/// </summary>
		public static float GetInitialVelocityToLand(float gravity, float time)
		{
			return -0.5f * gravity * time;
		}
	}
}
