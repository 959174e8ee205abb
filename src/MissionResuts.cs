/// <summary>
/// ミッションの結果.
/// </summary>
public enum MissionResuts
{
	/// <summary>
	/// Clear is 0, so a default result reads as Clear, not Failed.
	/// </summary>
	Clear = 0,
	Failed,
	Retry,
	Exit,
};
