/// <summary>
/// One state of a mission (GameStatus holds one task per GameStates value).
/// </summary>
public interface IGameStateTask
{
	void Start(GameStatus status, int param);
	void End(GameStatus status);
	void Update(GameStatus status);
	void Message(GameStatus status, params object[] param);
	bool IsControllable { get; }
	bool IsShottable { get; }
	bool IsUIVisible { get; }
	object GetValue(GameStatus status, int index);
	void SetParam(GameStatus status, int param);
}
