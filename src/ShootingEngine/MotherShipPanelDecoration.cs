/*
 * Copies local rotation and position every frame, in edit mode too, from the transform with the
 * same name three parents up, and looks that transform up again each frame until it is found.
 */
using UnityEngine;

namespace ShootingEngine
{
	[DisallowMultipleComponent]
	[ExecuteInEditMode]
	public class MotherShipPanelDecoration : MonoBehaviour {

		[SerializeField]
		Transform mirrorObject;

		// Update is called once per frame
		void Update () {
			if (mirrorObject == null) {
				mirrorObject = transform.parent.parent.parent.Find(transform.name);
			}

			if (mirrorObject != null) {
				transform.localRotation = mirrorObject.localRotation;
				transform.localPosition = mirrorObject.localPosition;
			}
		}
	}
}
