/*
 * Draws a ring of 16 points that shrinks as it moves along local forward for timeLength seconds
 * after StartEffect activates it. When the time is up, it passes a world point to the callback and
 * deactivates itself.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class HornThunderEffect : MonoBehaviour {
    LineRenderer line;
    System.Action<Vector3> callback;
    private float time;
    private float timeLength;
    private Vector3 localPosition;

    private void Update() {
        time += Time.deltaTime;

        if (time > timeLength) {
            // The callback gets the world position of the point 1.1 units along local forward.
            callback(transform.localToWorldMatrix.MultiplyPoint(Vector3.forward * 1.1f));
            gameObject.SetActive(false);
            return;
        }

        line.positionCount = 17;
        line.useWorldSpace = false;
        var rate = time / timeLength;
 
		// dir falls between -0.2 and 0.2, so each frame the radius is scaled by 0.8 to 1.2 and the
		// ring jitters.
		var dir = (1f - UnityEngine.Random.Range(0.8f, 1.2f));
		for (int i = 0; i < 16; i++) {
            var vec = new Vector3(
                Mathf.Cos(i * Mathf.PI * 2f / 16) * (1f - rate) * (1f - dir),
                Mathf.Sin(i * Mathf.PI * 2f / 16) * (1f - rate) * (1f - dir),
                rate) * 1.2f;
            line.SetPosition(i, vec);
        }
        // The 17th position repeats the first one to close the loop.
        line.SetPosition(16, line.GetPosition(0));
    }

    public void StartEffect(float timeLength, Action<Vector3> callback) {
        // Update uses line, timeLength and callback, which are set only here, so this must run
        // before Update.
        line = GetComponent<LineRenderer>();
        this.time = 0f;
        this.timeLength = timeLength;
        this.callback = callback;
        this.gameObject.SetActive(true);
    }
}
