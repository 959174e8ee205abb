namespace ShootingEngine
{
	/// <summary>
	/// 性別.
	/// </summary>
	public enum SexTypes
	{
		/// <summary>
		/// None is 0, so an unset field reads as None, not Man.
		/// </summary>
		None,	//!<無し.
		Man,	//!<男性.
		Woman,	//!<女性.
	};
}
