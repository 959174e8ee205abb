/// <summary>
/// ムービーステータス.
/// </summary>
public enum MovieStatus
{
	/// <summary>
	/// A distinct type from MoivePlay.MovieStatus even though the members match; converting needs a
	/// cast.
	/// </summary>
	Play,
	Stop,
	Pause,
}
