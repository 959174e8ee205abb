/*
 * Moves a mask rectangle across this RectTransform each frame to show the remaining combo time,
 * while pinning the image to this object's position so only the mask appears to move. It also runs
 * in edit mode and, with execution order -1, before scripts at the default order.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[DefaultExecutionOrder(-1)]
public class ComboController : MonoBehaviour {
	[SerializeField]
	[Range(0,1)]
	float value;

	[SerializeField]
	RectTransform mask;

	[SerializeField]
	RectTransform image;

	[SerializeField]
	GameStatus status;

	[SerializeField]
	ShootingUI ui;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{
		value = 1 - status.ComboTimeRate;

		var size = image.rect.width;
		var rt=GetComponent<RectTransform>();
		var p = mask.anchoredPosition;

		// e.g. a 200-wide rect with ComboTimeRate 0.25 gives value 0.75 and a mask x of 150.
		p.x = rt.rect.width * value;

		mask.anchoredPosition = p;

		image.transform.position = rt.transform.position;
	}
}
