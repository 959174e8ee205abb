using System;
using System.Collections;

/// <summary>
/// Shared coroutine host for code that has no component of its own to run one on.
/// </summary>
public class CoroutineCommon : SingletonMonoBehaviour<CoroutineCommon>
{
	/// <summary>
	/// Calls the action on the next frame (after the Start methods of objects made this frame).
	/// </summary>
	public void CallWaitForOneFrame(Action action)
	{
		StartCoroutine(WaitForOneFrame(action));
	}

	private IEnumerator WaitForOneFrame(Action action)
	{
		yield return null;
		if (action != null)
		{
			action();
		}
	}
}
