/// <summary>
/// Mission states, in the order of GameStatus's task array.
/// </summary>
public enum GameStates
{
	Normal = 0,
	ShootUp = 1,
	Mission1Boss = 2,
	MissonClear = 3,
	MissonFailed = 4,
	Event = 5,
}
