/// <summary>
/// Messages for ComboQuestStateTask.
/// </summary>
public enum ComboQuestTaskMessages
{
	AddCount,
	ComboCount,
	TimeStart,
}
