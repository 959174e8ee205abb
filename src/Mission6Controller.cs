/*
 * Brings the mission 6 scene to states reached later in the mission, chosen by the current period.
 * Every animation goes through Open, which activates an Animator's object and sets a bool only if
 * it is still false, changing speed only at that moment. The middle period switches game status to
 * event 2 and shows the destroyed core. The boss period shows DestroyedMS and opens ten arm
 * animators one frame later.
 */
using UnityEngine;
using System.Collections;

public class Mission6Controller : MonoBehaviour {

	static System.Action kb;


	void Start()
	{
		switch(SingletonMonoBehaviour<CommonData>.Instance.Period)
		{
		case Periods.middle:
			// The game status switch comes before the destroyed state is shown.
			UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus").ChageGameStatus(GameStates.Event, 2);
			Mission6Controller.ShowDestroyedMS();
			break;
		case Periods.boss:
			UiUtil.Find("Mission6:DestroyedMS").SetActive(true);
			// The arms open one frame after DestroyedMS is activated, through CoroutineCommon.
			SingletonMonoBehaviour<CoroutineCommon>.Instance.CallWaitForOneFrame(() => {
				Mission6Controller.SkipM6_OpenArms();
			});
			break;
		}
	}

	public static void SkipM6_1stMSDrop () {
		// At speed 100 the opening runs a hundred times faster; for example, a 2 second clip
		// finishes in 0.02 s.
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004_0"), "Open", 100f);
		Mission6Controller.ShowDestroyedMS();
	}

	/// <summary>
	/// Opens the same ten arm animators at speed 100. The overload below takes the speed as a
	/// parameter, and OpenCoroutine does the same work and then yields one frame.
	/// </summary>
	public static void SkipM6_OpenArms () {
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (1)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (8)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (7)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (5)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (6)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (4)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (2)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (3)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (9)"), "Open", 100f);
	}

	/// <summary>
	/// The speed applies only to animators whose Open bool is still false; ones already open keep
	/// their earlier speed.
	/// </summary>
	public static void SkipM6_OpenArms (float speed) {
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (1)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (8)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (7)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (5)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (6)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (4)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (2)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (3)"), "Open", speed);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (9)"), "Open", speed);
	}

	/// <summary>
	/// Activates the object if needed, then sets the bool only when it is false, so repeat calls
	/// change neither the bool nor the speed.
	/// </summary>
	private static void Open (Animator animator, string paramName, float speed = 100f) {
		if (!animator.gameObject.activeSelf) {
			animator.gameObject.SetActive (true);
		}
		if(!animator.GetBool(paramName)) {
			animator.SetBool (paramName, true);
			// Nothing here resets the speed, so it stays at this value for later clips on the same
			// animator.
			animator.speed = speed;
		}
	}

	private static void ShowDestroyedMS()
	{
		// Opens the core at normal speed and shows the destroyed model and the upper panels. It
		// also turns off the core collider and the effects object, so the core no longer takes ray
		// hits.
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_001"), "OpenCore", 1f);
		UiUtil.Find("Mission6:DestroyedMS").SetActive(true);
		UiUtil.Find("Mission6:TimeManager/ENM011_001/CoreCollider").SetActive(false);
		UiUtil.Find("Mission6:TimeManager/ENM011_001/UpperPanels").SetActive(true);
		UiUtil.Find("Mission6:Effects").SetActive(false);
	}

	public static IEnumerator OpenCoroutine () {
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (1)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (8)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (7)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (5)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (6)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (4)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (2)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (3)"), "Open", 100f);
		Mission6Controller.Open(UiUtil.FindComponent<Animator>("Mission6:TimeManager/ENM011_004 (9)"), "Open", 100f);
		// A single yield, so a caller running this as a coroutine resumes on the next frame.
		yield return null;
	}
}
