/// <summary>
/// メニュー種類.
/// </summary>
public enum MenuType
{
	TargetInvalidFirst	= 0,	//!< 未対応メニュー.
	TargetFirst			= 1,	///< メニュー種類開始.
	Logo				= 1,	///< ロゴ.
	Title				= 2,	///< タイトル.
	OperationsHeadquarters	= 3,///< 作戦指令テント.
	Pause = 4,				///< ポーズ.
	/// <summary>
	/// Unlike MenuEvent, TargetLast here equals the last real member (Pause), so TargetTotal = 4
	/// counts Logo through Pause.
	/// </summary>
	TargetLast			= 4,	///< メニュー種類終了.
	TargetTotal			= TargetLast,
}
