/// <summary>
/// ショット位置
/// </summary>
public enum ShotPointType
{
	/// <summary>
	/// These are not flags: Left | Right is 0 | 1 = 1, which is Right. Both is its own value, 3.
	/// </summary>
	Left,
	Right,
	Head,
	Both,   //!<両方.
};
