/*
 * Fades white trail renderers in and out with the object's speed. Each trail has its own speed
 * threshold: above it, the trail's alpha eases up toward a cap, and below it, the alpha eases
 * toward zero.
 */
using UnityEngine;

public class CloudLine : MonoBehaviour {


	[SerializeField] TrailRenderer[] cloudLines;
	[SerializeField] float[] cloudsLineSpeeds;

	Vector3 lastPosition;

	float[] cloudAlpha;

	/// <summary>
	/// 直前のフレームから現在のフレームの間に移動した量
	/// </summary>
	/// <value>The velocity.</value>
	public Vector3 Velocity { get { return transform.position - lastPosition; } }

	// Use this for initialization
	void Start () {
		this.lastPosition = transform.position;
		// cloudsLineSpeeds needs at least as many entries as cloudLines, because Update indexes
		// both arrays with the same i.
		this.cloudAlpha = new float[cloudLines.Length];
	}
	
	// Update is called once per frame
	void Update () {

		// Speed is in units per second; for example, moving 0.5 units in 0.02 s gives 25.
		float speed = (transform.position - lastPosition).magnitude / Time.deltaTime;

		for(int i = 0 ; i < cloudLines.Length ; i++){
			TrailRenderer line = cloudLines[i];
			float max = 0f;
			if(speed > cloudsLineSpeeds[i]){
				max = 41.0f / 255f;
			}
			if(cloudAlpha[i] < max){
				// Alpha changes by 0.5 per second, so going from zero to the 41/255 cap takes
				// about 0.32 s.
				cloudAlpha[i] = Mathf.Min(max, cloudAlpha[i] + 0.5f * Time.deltaTime);
			}else{
				cloudAlpha[i] = Mathf.Max(max, cloudAlpha[i] - 0.5f * Time.deltaTime);
			}
			line.startColor = new Color(1.0f, 1.0f, 1.0f, cloudAlpha[i]);
			// Clearing only when fully transparent drops old trail points before the trail fades
			// back in.
			if(cloudAlpha[i] == 0f){
				line.Clear();
			}
		}
		this.lastPosition = transform.position;
	}
}
