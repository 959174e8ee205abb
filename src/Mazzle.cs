/*
 * Muzzle-flash light. Flash records a time window and a colour, and each Update fades intensity
 * and range linearly from the given peak to zero before disabling the light. Real time is used, so
 * the fade runs even when Time.timeScale is 0.
 */
using UnityEngine;

public class Mazzle : MonoBehaviour {
	Light mazzleLight;
	float startTime, endTime, intensity, range;

	void Start () {
		mazzleLight = GetComponent<Light> ();
	}

	void Update () {
		if (Time.realtimeSinceStartup > endTime) {
			mazzleLight.enabled = false;
		} else {
			// Halfway through the window the ratio is 0.5, so the defaults give intensity 1.75 and
			// range 12.5.
			float ratio = 1f - (Time.realtimeSinceStartup - startTime) / (endTime - startTime);
			mazzleLight.enabled = true;
			mazzleLight.intensity = intensity * ratio;
			mazzleLight.range = range * ratio;
		}
	}

	public void Flash(float time, Color color, float intensity = 3.5f, float range = 25f) {
		startTime = Time.realtimeSinceStartup;
		endTime = startTime + time;
		mazzleLight.color = color;
		this.intensity = intensity;
		this.range = range;
	}
}
