/// <summary>
/// クエストの進行状況.
/// </summary>
public enum QuestProgress
{
	/// <summary>
	/// QuestClear is 0 and none is 1, so a default value reads as cleared.
	/// </summary>
	QuestClear = 0,
	none,
};
