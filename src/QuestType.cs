/// <summary>
/// クエストの種類.
/// </summary>
public enum QuestType
{
    /// <summary>
    /// None is -1, so Count, the first real type, gets value 0.
    /// </summary>
    None = -1,
    Count,
    Time,
	Rescue,
	Endure,
    Combo,
    Move,
    Defense,
    Survival,
	Hit,
};
