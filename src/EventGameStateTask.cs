using UnityEngine;
using ShootingEngine;

/// <summary>
/// Cut-scene state: the player neither moves nor shoots and the HUD is hidden. Started with
/// param 1 (as MissionClear takes it) the scene may be skipped with Submit when the main
/// timeline later leaves the Event state: every time manager then jumps ahead by the same
/// number of frames, to the command that ends the event, skipping (ISkippable) the commands in
/// between. GetValue tells whether the skip is offered.
/// </summary>
public class EventGameStateTask : IGameStateTask
{
	bool skippable;
	/// <summary>Frame of the main timeline's next change to another state.</summary>
	int skipTo = -1;

	public void Start(GameStatus status, int param)
	{
		SetParam(status, param);
	}

	public void End(GameStatus status)
	{
		skippable = false;
	}

	public void Update(GameStatus status)
	{
		if (!skippable || status.IsPausing)
		{
			return;
		}
		if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Submit))
		{
			Skip();
		}
	}

	public void Message(GameStatus status, params object[] param)
	{

	}

	public bool IsControllable => false;

	public bool IsShottable => false;

	public bool IsUIVisible => false;

	public object GetValue(GameStatus status, int index)
	{
		// The index is ignored; the value tells whether the skip is offered.
		return skippable;
	}

	public void SetParam(GameStatus status, int param)
	{
		skippable = false;
		var tm = MainTimeManager;
		if (param != 1 || tm == null)
		{
			return;
		}
		skipTo = tm.FindCommandTime<GameStateObject>(tm.GetPlayingTime(), c => c.State != GameStates.Event);
		skippable = skipTo > tm.GetPlayingTime();
	}

	static TimeManager MainTimeManager
	{
		get { return UiUtil.FindComponent<TimeManager>("MissionCommon:EnemyTimeManager"); }
	}

	void Skip()
	{
		skippable = false;
		var main = MainTimeManager;
		int frames = skipTo - main.GetPlayingTime();
		if (frames <= 0)
		{
			return;
		}
		// The other timelines (NPCs, stage pieces) keep step with the main one.
		foreach (var tm in Object.FindObjectsOfType<TimeManager>())
		{
			if (tm != main)
			{
				tm.SetTime(tm.GetPlayingTime() + frames);
			}
		}
		main.SetTime(skipTo);
	}
}
