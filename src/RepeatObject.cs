/*
 * Timeline item that loops local time over the range From to GetTo(), repeated a given number of
 * times.
 */
using UnityEngine;

public class RepeatObject : ShootingEngine.TimeObject
{
	[SerializeField]
	int from;
	[SerializeField]
	int to;
	[SerializeField]
	float repeatTimes = 1.0f;

	public override int TimeLength {
		get {
			// The length is repeatTimes times the range, minus one. For example, 10 to 40 repeated
			// twice gives (int)(2 * 30) - 1 = 59. The setter divides by the range without adding
			// that one back.
			return (int)(repeatTimes * (GetTo () - From)) - 1;
		}
		set {
			repeatTimes = (float)value / (GetTo () - From);
		}
	}

	public int From {
		get {
			return from;
		}
		set {
			from = value;
		}
	}

	public int To {
		get {
			return to;
		}
		set {
			to = value;
		}
	}

	public float RepeatTimes {
		get {
			return repeatTimes;
		}
		set {
			repeatTimes = value;
		}
	}

	public int GetRepeadtLocalTime (int localTime)
	{
		int len = GetTo () - From;
		// Wraps a local time into the range. With StartTime 100, From 10 and GetTo() 40, a local
		// time of 135 gives 35 % 30 + 10 = 15.
		int t = (localTime - StartTime) % len;
		return From + t;
	}

	public int GetTo() {
		int to = To;
		// A To of 0 means the range ends at the frame just before this item starts.
		if (to == 0) {
			to = StartTime - 1;
		}
		return to;
	}

}
