/// <summary>
/// クエストの状態
/// </summary>
public enum QuestStates
{
	CountQuest = 0,
	TimeQuest,
	RescueQuest,
	BossQuest,
    DefenseQuest,
    EndureQuest,
    MoveQuest,
    ComboQuest,
	/// <summary>
	/// The outcome states follow the eight quest kinds, as 8 and 9.
	/// </summary>
	QuestClear,
	QuestFailed,
};
