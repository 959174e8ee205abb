using UnityEngine;

/// <summary>
/// Layers and layer masks used by the raycasts and hit tests, looked up by layer name. A layer
/// that does not exist gives -1 and an empty mask.
/// </summary>
public static class CollisionUtil
{
	public static int PlayerLayer { get { return LayerMask.NameToLayer("Player"); } }
	public static int PlayerMask { get { return MaskOf(PlayerLayer); } }
	public static int EnemyLayer { get { return LayerMask.NameToLayer("Enemy"); } }
	public static int EnemyMask { get { return MaskOf(EnemyLayer); } }
	public static int StageLayer { get { return LayerMask.NameToLayer("Stage"); } }
	public static int StageMask { get { return MaskOf(StageLayer); } }
	public static int WaterLayer { get { return LayerMask.NameToLayer("Water"); } }
	public static int WaterMask { get { return MaskOf(WaterLayer); } }
	public static int IgnoreRaycastLayer { get { return LayerMask.NameToLayer("Ignore Raycast"); } }

	private static int MaskOf(int layer)
	{
		return layer < 0 ? 0 : 1 << layer;
	}
}
