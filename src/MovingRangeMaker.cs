/*
 * Places a marker at one corner of the player's moving range, in edit mode as well as during play.
 * Each frame it reads the near and far half-widths and depths from Player.GetMovingRange.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MovingRangeMaker : MonoBehaviour
{
	public enum Edges
	{
		farLeft,
		farRight,
		nearLeft,
		nearRight
	}

	[SerializeField]
	Edges edge;

	[SerializeField]
	Player player;

	void Start()
	{
		// Deactivates the marker as soon as Start runs.
		this.gameObject.SetActive(false);
	}

	void Update()
	{
		float nr, fr, d1, d2;
		player.GetMovingRange(out nr, out fr, out d1, out d2);

		switch(edge)
		{
		case Edges.farLeft:
			// Far corners use fr at depth d2, near corners use nr at d1. Left corners negate x,
			// and y follows the player's local height.
			transform.localPosition = new Vector3(-fr, player.transform.localPosition.y, d2);
			break;
		case Edges.farRight:
			transform.localPosition = new Vector3(fr, player.transform.localPosition.y, d2);
			break;
		case Edges.nearLeft:
			transform.localPosition = new Vector3(-nr, player.transform.localPosition.y, d1);
			break;
		case Edges.nearRight:
			transform.localPosition = new Vector3(nr, player.transform.localPosition.y, d1);
			break;
		}
	}
}
