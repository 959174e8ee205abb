/// <summary>
/// The default play state, with no logic of its own. Control, shooting and UI are all enabled,
/// every hook does nothing, and GetValue always returns 0.
/// </summary>
public class NormalGameStateTask : IGameStateTask
{
	public void Start(GameStatus status, int param)
	{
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

	public bool IsControllable => true;
	
	public bool IsShottable => true;
	
	public bool IsUIVisible => true;
	
	public object GetValue(GameStatus status, int index)
	{
		return 0.0f;
	}

	public void SetParam(GameStatus status, int param)
	{

	}
}
