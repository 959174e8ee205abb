/*
 * Pulses this Image's alpha as |sin(time·π/interval)| and plays a sound each time a period of
 * interval seconds completes. With interval 1, alpha is 0 at 0 s, 1 at 0.5 s and back near 0 at 1
 * s.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class Blink : MonoBehaviour
{
	UnityEngine.UI.Image image;

	[SerializeField]
	float interval=1;

	float time;

	[SerializeField]
	int soundId = 20041;

	// Use this for initialization
	void Start()
	{
		time = 0;
		this.image = this.GetComponent<UnityEngine.UI.Image>();
	}

	// Update is called once per frame
	void Update()
	{
		time += Time.deltaTime;

		float a = Mathf.Abs(Mathf.Sin(time * Mathf.PI * 1f / interval));
		this.image.color = new Color(this.image.color.r, this.image.color.g, this.image.color.b, a);

		// Resetting to 0 keeps the wave phase and the sound aligned to each period; a soundId of 0
		// disables the sound.
		if (time > interval)
		{
			time = 0;

			if (soundId != 0)
			{
				SoundManager.Instance.Play(soundId);
			}
		}
	}
}
