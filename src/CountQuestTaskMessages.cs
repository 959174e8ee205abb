/// <summary>
/// Messages for CountQuestStateTask.
/// </summary>
public enum CountQuestTaskMessages
{
	AddCount,
	TimeStart,
	OneShotCount,
	FastShooting,
	End,
}
