namespace ShootingEngine
{
	/// <summary>
	/// アニメーションタイプ.
	/// </summary>
	public enum AnimTypes
	{
		/// <summary>
		/// None is 0 and is therefore the default animation type.
		/// </summary>
		None,
		TurnoverBegin,	//!<一時停止中に裏返しながら移動.
		TurnoverEnd,	//!<どんでん返しから終了点へ移動.
		EndFromBegin,	//!<どんでん返し無しで終了.
		Frighten,		//!<怯えていて表裏逆.
	};
}
