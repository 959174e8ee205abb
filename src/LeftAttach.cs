/*
 * Resizes this RectTransform horizontally every LateUpdate so its width spans from the right edge
 * of the "right" rect to its own right edge, in edit mode too.
 */
using UnityEngine;

using UnityEngine.UI;

using System.Linq;

[ExecuteInEditMode]
public class LeftAttach : MonoBehaviour
{
	[SerializeField]
	RectTransform right;

	RectTransform rt;

	// Use this for initialization
	void Start ()
	{
		rt = GetComponent<RectTransform>();
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		var corners = new Vector3[4];
		this.right.GetWorldCorners(corners);

		for(int i=0;i<corners.Length;++i)
		{
			// Converting into this rect's local space lets the other rect's edge be compared
			// directly with rt.rect.
			corners[i] = rt.worldToLocalMatrix.MultiplyPoint(corners[i]);
		}

		float x=corners.Max(i => i.x);

		// 幅を変更
		float norm=rt.rect.xMax-x;
		// e.g. xMax 100 and the other rect's edge at -20 give 120.
		rt.sizeDelta=new Vector2(norm, rt.sizeDelta.y);
	}
}
