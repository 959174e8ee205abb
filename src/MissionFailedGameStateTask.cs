/*
 * Handles a failed mission. Start notifies the IMissionFailedEvent listeners, then pauses through
 * Pauser. Every other hook does nothing, control and shooting stay off with the UI visible, and
 * GetValue always returns 0.
 */
using UnityEngine.EventSystems;

public class MissionFailedGameStateTask : IGameStateTask
{
	public void Start(GameStatus status, int param)
	{
		status.Execute<IMissionFailedEvent>((recieveTarget, y) => recieveTarget.OnMissionFailed());
		Pauser.Pause ();
		SetParam(status, param);
	}
	
	public void End(GameStatus status)
	{
	
	}
	
	public void Update(GameStatus status)
	{
	
	}
	
	public void Message(GameStatus status, params object[] param)
	{
	
	}

	public bool IsControllable => false;
	
	public bool IsShottable => false;
	
	public bool IsUIVisible => true;
	
	public object GetValue(GameStatus status, int index)
	{
		return 0.0f;
	}

	public void SetParam(GameStatus status, int param)
	{

	}
}
