/// <summary>
/// サウンド種別.
/// </summary>
public enum SoundTypes
{
	/// <summary>
	/// BGM is 0, so a default sound type reads as BGM.
	/// </summary>
	BGM,		///< BGM.
	Jingle,		///< ジングル.
	SE,			///< SE.
	SingleSE,	///< SE(一緒しか再生出来ないもの）.
	Voice,		///< ボイス.
};
