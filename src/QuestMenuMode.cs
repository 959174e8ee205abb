/// <summary>
/// クエストメニューのモード.
/// </summary>
public enum QuestMenuMode
{
	/// <summary>
	/// RankSelect is 0 and is therefore the default mode.
	/// </summary>
	RankSelect = 0,
	QuestSelect,
};
