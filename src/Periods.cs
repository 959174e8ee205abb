/// <summary>
/// 期間種別.
/// </summary>
public enum Periods
{
	/// <summary>
	/// none is last (4) rather than 0, so a default value reads as begining.
	/// </summary>
	begining,	///< 開始.
	middle,		///< 中間.
	boss,		///< ボス.
	missionClear,	///< ミッションクリア.
	none,
};
