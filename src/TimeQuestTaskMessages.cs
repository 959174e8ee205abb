/// <summary>
/// タイムクエストタスクのメッセージ.
/// </summary>
public enum TimeQuestTaskMessages
{
	/// <summary>
	/// Start 0, TimeQuestClear 1, End 2, following declaration order.
	/// </summary>
	Start = 0,
	TimeQuestClear,
	End,
};
