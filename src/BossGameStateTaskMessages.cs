/// <summary>
/// Keys of the boss state task: value keys for GameStatus.GetGameStateTaskValue and message ids
/// (first message argument). They are ints because they are passed as the int index; the values
/// stay clear of the task's other keys (boss indexes, 1000 + index, 3000, 4000).
/// </summary>
public static class BossGameStateTaskMessages
{
	public const int LifePoint = 5000;
	public const int LifePointRate = 5001;
	public const int RenderingMode = 5002;

	public const int BossLifeChanged = 5100;
	public const int ChanceToNextFase = 5101;
	public const int StartPhase = 5102;
	public const int Controllable = 5103;
}
