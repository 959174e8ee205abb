/// <summary>
/// テキストの種別.
/// </summary>
public enum TextTypes
{
	/// <summary>
	/// Opening is 0 and is therefore the default text type.
	/// </summary>
	Opening,	///< オープニング.
	Ending,		///< エンディング.
};
