using UnityEngine;

/// <summary>
/// A timer that respects the game pause: once StartFlag is set, EndFlag turns true after WaitTime
/// seconds of game time during which Pauser was not pausing.
/// </summary>
public class PauseTween : MonoBehaviour
{
	private float waitTime;
	private float elapsed;
	private bool started;
	private bool ended;

	public float WaitTime { set { waitTime = value; } }

	/// <summary>
	/// Setting true (re)starts the count from zero; false stops it.
	/// </summary>
	public bool StartFlag
	{
		set
		{
			started = value;
			elapsed = 0f;
			ended = false;
		}
	}

	public bool EndFlag { get { return ended; } }

	public void Initialized()
	{
		started = false;
		elapsed = 0f;
		ended = false;
	}

	private void Update()
	{
		if (!started || ended || Pauser.IsPausing)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= waitTime)
		{
			ended = true;
		}
	}
}
