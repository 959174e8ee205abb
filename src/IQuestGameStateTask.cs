/// <summary>
/// One state of a quest (QuestGameStatus holds one task per QuestStates value).
/// </summary>
public interface IQuestGameStateTask
{
	void Awake(QuestGameStatus status, int param);
	void Start(QuestGameStatus status, int param);
	void End(QuestGameStatus status);
	void Update(QuestGameStatus status);
	void Message(QuestGameStatus status, params object[] param);
	bool IsControllable { get; }
	bool IsShottable { get; }
	bool IsUIVisible { get; }
	object GetValue(QuestGameStatus status, int index);
	void SetParam(QuestGameStatus status, int param);
}
