/*
 * Exposes a color array, set in the inspector, through a read-only property.
 */
using UnityEngine;

public class ColorPalette : MonoBehaviour {

	[SerializeField]
	private Color[] _Colors;

	public Color[] color{
		get{
			return this._Colors;
		}
	}
}
