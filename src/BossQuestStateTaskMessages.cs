/// <summary>
/// Messages for BossQuestStateTask.
/// </summary>
public enum BossQuestStateTaskMessages
{
	BossEvent,
}
