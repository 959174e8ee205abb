/// <summary>
/// Messages a timeline GameTaskMessageObject sends to the current game state task.
/// </summary>
public enum GameStateMessages
{
	BossTask_ChanceToNextFase,
	BossTask_StartPhase,
	BossTask_Controllable,
	ClearTask_MissionEnd,
}
