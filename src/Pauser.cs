/// <summary>
/// The game's pause switch. Pausing does not stop time (Time.timeScale is left alone, so menus,
/// fades and scene changes started while paused still run, and the pause state may outlive the
/// mission scene until GameStatus resets it): the mission's own updates, state tasks and shot
/// coroutines test IsPausing and stand still while it is set.
/// </summary>
public static class Pauser
{
	public static bool IsPausing { get; set; }

	public static void Pause()
	{
		IsPausing = true;
	}

	public static void Resume()
	{
		IsPausing = false;
	}

	/// <summary>
	/// Back to the start state (not paused), used when a quest is restarted in place.
	/// </summary>
	public static void Init()
	{
		IsPausing = false;
	}
}
