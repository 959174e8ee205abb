using UnityEngine;

/// <summary>
/// Put in a mission scene: tells which mission the scene belongs to.
/// </summary>
public class SceneSet : MonoBehaviour
{
	[SerializeField]
	private int missionNo;

	public int MissionNo { get { return missionNo; } set { missionNo = value; } }
}
