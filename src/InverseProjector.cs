using UnityEngine;

/// <summary>
/// Camera effect that inverts the picture within a distance band from the camera; Inverse sweeps
/// the edge of the effect from one distance to another over a time; it keeps the distances the
/// effect is drawn from.
/// </summary>
public class InverseProjector : MonoBehaviour
{
	[SerializeField]
	private float distanceMin;
	[SerializeField]
	private float distanceMax;

	private float startMin;
	private float startMax;
	private float sweepTime;
	private float sweepFrom;
	private float sweepTo;
	private float elapsed;

	public float DistanceMin { get { return distanceMin; } set { distanceMin = value; } }
	public float DistanceMax { get { return distanceMax; } set { distanceMax = value; } }

	/// <summary>Current distance of the sweeping edge.</summary>
	public float Distance { get; private set; }

	/// <summary>True while a sweep is running.</summary>
	public bool IsInverting { get; private set; }

	private void Awake()
	{
		startMin = distanceMin;
		startMax = distanceMax;
	}

	/// <summary>
	/// Sweeps the edge from distance <paramref name="from"/> to <paramref name="to"/> over
	/// <paramref name="time"/> seconds.
	/// </summary>
	public void Inverse(float time, float from, float to)
	{
		sweepTime = time;
		sweepFrom = from;
		sweepTo = to;
		elapsed = 0f;
		Distance = from;
		IsInverting = time > 0f;
		if (!IsInverting)
		{
			Distance = to;
		}
	}

	/// <summary>
	/// Stops any sweep and goes back to the distances the component started with.
	/// </summary>
	public void Init()
	{
		IsInverting = false;
		elapsed = 0f;
		Distance = 0f;
		distanceMin = startMin;
		distanceMax = startMax;
	}

	private void Update()
	{
		if (!IsInverting)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / sweepTime);
		Distance = Mathf.Lerp(sweepFrom, sweepTo, t);
		if (t >= 1f)
		{
			IsInverting = false;
		}
	}
}
