/// <summary>
/// Messages for DefenseQuestStateTask.
/// </summary>
public enum DefenseQuestTaskMessages
{
	RemoveCount,
	TimeStart,
}
