/// <summary>
/// クエストクリア状態タスクのメッセージ.
/// </summary>
public enum QuestClearStateTaskMessages
{
	/// <summary>
	/// QuestEnd is 0, so a default message value reads as QuestEnd.
	/// </summary>
	QuestEnd = 0,
	TimeQuestClear,
};
