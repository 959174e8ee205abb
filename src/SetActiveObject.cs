/*
 * Timeline command that finds a GameObject by path through UiUtil.Find and sets its active state,
 * ignoring the call if nothing is found. Skip calls the same code, so the state is also applied
 * when the timeline is skipped past.
 */
using UnityEngine;

public class SetActiveObject : ShootingEngine.CommandObject, ShootingEngine.ISkippable
{
	[SerializeField] string target;
	[SerializeField] bool active;

	public string Target {
		get { return target; }
		set { target = value; }
	}

	public bool Active {
		get { return active; }
		set { active = value; }
	}

	public override void Do (ShootingEngine.TimeManager tm, ShootingEngine.TimeLineObject tlo, int time)
	{
		GameObject go = UiUtil.Find(target);
		if (go != null) go.SetActive (active);
	}

	public void Skip (ShootingEngine.TimeManager tm, ShootingEngine.TimeLineObject tlo, int time)
	{
		Do (tm, tlo, time);
	}
}
