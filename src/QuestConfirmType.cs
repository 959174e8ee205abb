/// <summary>
/// クエスト確認の種類.
/// </summary>
public enum QuestConfirmType
{
	/// <summary>
	/// WeaponChange is 0 and is therefore the default confirm type.
	/// </summary>
	WeaponChange = 0,
	QuestStart,
};
