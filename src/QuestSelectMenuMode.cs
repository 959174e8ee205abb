/// <summary>
/// クエスト選択メニューのモード.
/// </summary>
public enum QuestSelectMenuMode
{
	/// <summary>
	/// Values run 0 to 3 in declaration order; QuestSelect is the default.
	/// </summary>
	QuestSelect = 0,
	QuestConfirm,
	WeaponSelect,
	QuestStart,
};
