/// <summary>
/// ミッションクリア状態タスクのメッセージ.
/// </summary>
public enum MissionClearStateTaskMessages
{
	/// <summary>
	/// MissionEnd is 0, so a default message value reads as MissionEnd.
	/// </summary>
	MissionEnd = 0,
};
