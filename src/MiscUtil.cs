using UnityEngine;

/// <summary>
/// Small helpers shared by the shots.
/// </summary>
public static class MiscUtil
{
	/// <summary>
	/// True when the world position lies outside the main camera's view, widened on every side by
	/// margin (in viewport units, so 0.1 is a tenth of the screen), or behind the camera. Without a
	/// main camera nothing counts as out of view.
	/// </summary>
	public static bool IsOutOfView(Vector3 position, float margin = 0f)
	{
		var camera = Camera.main;
		if (camera == null)
		{
			return false;
		}
		Vector3 v = camera.WorldToViewportPoint(position);
		return v.z < 0f || v.x < -margin || v.x > 1f + margin || v.y < -margin || v.y > 1f + margin;
	}
}
