/// <summary>
/// What an enemy shot aims at (a column of the enemy shot table).
/// </summary>
public enum EnemyShotAim
{
	Player,
	Camera,
	None,
	Zero,
	Fix,
}
