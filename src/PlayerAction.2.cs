/// <summary>
/// プレイヤーの行動.
/// </summary>
public enum PlayerAction
{
	/// <summary>
	/// Normal is 0 and is therefore the value of an unassigned field.
	/// </summary>
	Normal,        //!< 通常状態.
	SelectWeapon,  //!< 武器選択中
	Boost,         //!< 加速中
	OutOfScreen,   //!< 画面外にいる
	Die,           //!< 撃墜された
	MissionClear   //!< ミッションクリア.
};

/* vim:set et ts=4 sts=4 fdm=marker: */
