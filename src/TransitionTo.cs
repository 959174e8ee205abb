/// <summary>
/// 遷移先.
/// </summary>
public enum TransitionTo
{
	/// <summary>
	/// Mission is 0 and is therefore the default transition target.
	/// </summary>
	Mission,	///< ミッション.
	MenuHeadquarter,///< メニュー（作戦指令テント).
	MenuResult,		///< メニュー（リザルト).
	Loading,		///< ロード中.
	Ending,			///< エンディングリザルト.
    QuestSelect,
};
