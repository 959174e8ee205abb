/*
 * Draws a curved light tail behind the object with a LineRenderer. Update stores the object's
 * position in a 30-slot ring buffer. SetTail also runs just before rendering: it takes the
 * position ten slots back as the tail end, eases toward it, and clamps its distance between length
 * and maxLength. It then adds a small sine wobble and fills ten points of a quadratic Bezier from
 * the object to that end. Emission brightens as the tail stretches, and during emergency charge
 * the tail is shortened and drawn faint. Outside play mode the shared material is edited instead.
 */
using UnityEngine;
using ShootingEngine;

public class TailEffect : MonoBehaviour
{
	[SerializeField] Color color;
	[SerializeField] GameStatus status;
	[SerializeField] float length = 1f;
	[SerializeField] float maxLength = 3.5f;
	[SerializeField] bool flowBackward;

	public float Length { get { return length; } set { length = value; } }

	const int frames = 30;
	int tailEndIndex;
	/// <summary>
	/// Ring of recent positions; slot tailEndIndex holds the newest one.
	/// </summary>
	Vector3[] tailEnd = new Vector3[frames];
	LineRenderer line;
	Color recoverColor = new Color (1f, 1f, 1f, 0.15f);
	Vector3 prevEnd;
	
	void Awake ()
	{
		line = GetComponent<LineRenderer> ();

		for (int i = 0; i < frames; i++) {
			// Prefilled with a point length ahead along forward, so the tail has an end before
			// thirty frames of history exist.
			tailEnd [i] = transform.position + Length * transform.forward;
		}

		prevEnd = transform.position;
	}

	void Update ()
	{
		Vector3 start = transform.position;
		tailEndIndex++;
		tailEndIndex %= frames;
		tailEnd [tailEndIndex] = start;

		SetTail ();
	}

	public void OnWillRenderObject ()
	{
		SetTail ();
	}

	void SetTail ()
	{
		Vector3 start = transform.position;
		// Ten frames behind the newest entry; for example, index 3 reads slot (3 + 30 − 10) % 30 =
		// 23.
		Vector3 end = tailEnd [(tailEndIndex + frames - 10) % frames];
		// A still object would give a zero-length tail, so with flowBackward the end is pushed out
		// by 5% of maxLength along forward blended with world forward.
		if (flowBackward && end == start) {
			end = start + (transform.forward + Vector3.forward).normalized * this.maxLength * 0.05f;
		}
		// Moves a quarter of the way per call to soften jumps. Because SetTail runs both in Update
		// and before rendering, the easing can apply more than once a frame.
		end = Vector3.Lerp (prevEnd, end, 0.25f);

		float dist = Vector3.Distance (start, end);
		float maxLength = this.maxLength;
		if (Application.isPlaying && status != null && status.IsEmargencyCharge) {
			maxLength *= 0.4f;
		}

		if (dist > maxLength) {
			// Scales the offset back to exactly maxLength; for example, dist 5 with maxLength 3.5
			// keeps 70%.
			end = start + (end - start) * maxLength / dist;
		}
		if (dist < length) {
			Vector3 dir = (end - start).normalized;
			end = start + dir * length;
		}

		// Uses the unclamped dist, so a longer stretch wobbles both faster and wider (amplitude is
		// 5% of dist).
		end += transform.up * Mathf.Sin (Time.realtimeSinceStartup * Mathf.PI * 1f * dist) * dist * 0.05f;

		if (line == null) {
			line = GetComponent<LineRenderer> ();
		}
		line.positionCount = 10;
		int count = 0;
		// Ten points from t = 0 up to about 0.9, matching positionCount.
		for (float time = 0; time < 1f; time += 0.1f) {
			// The control point sits half of length out along the blend of up and forward, which
			// bows the tail.
			Vector3 pos = MathUtil.Bezier2D (start, start + (transform.up / 2f + transform.forward).normalized * length / 2f, end, time);

			line.SetPosition (count, pos);
			count++;
		}

		prevEnd = end;

		// 0 at length and 1 at maxLength, capped at 2. For example, length 1, maxLength 3.5 and
		// dist 2.25 give 0.5, so the emission colour is multiplied by 3.
		float scale = (dist - length) / (maxLength - length) * 1f;
		scale = Mathf.Min (scale, 2f);

		if (Application.isPlaying) {
			if (status != null && status.IsEmargencyCharge) {
				line.material.SetColor ("_Color", recoverColor);
			} else {
				line.material.SetColor ("_Color", Color.white);
				line.material.SetColor ("_EmissionColor", color * (2.5f + scale));
			}
		} else {
			line.sharedMaterial.SetColor ("_EmissionColor", color * (2.5f + scale));
		}
	}
}
