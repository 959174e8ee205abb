/// <summary>
/// 速度の種別.
/// </summary>
public enum SpeedType
{
	/// <summary>
	/// Normal is 0 and is therefore the default speed type.
	/// </summary>
	Normal,		///< 標準速度.
	Slow,		///< 遅い速度.
};
