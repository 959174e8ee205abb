/// <summary>
/// One player action state; Update returns the action to switch to.
/// </summary>
public interface IPlayerAction
{
	void Start(GameStatus status, Player player);
	void End(GameStatus status, Player player);
	PlayerAction Update(GameStatus status, Player player);
}
