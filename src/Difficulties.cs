/// <summary>
/// Difficulty. Easy..Hell are contiguous from 0 because the value doubles as a list position and
/// an array index (one medal slot per value); None is declared last so it indexes nothing real.
/// The names form text keys and leaderboard names, so there are no aliases.
/// </summary>
public enum Difficulties
{
	Easy = 0,
	Normal,
	Hard,
	Hardest,
	Inferno,
	Hell,
	None,
}
