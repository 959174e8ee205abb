/// <summary>
/// 作戦指令テントシーン用サブメニュー種類
/// </summary>
public enum OperationsHeadquartersSubMenu
{
	/// <summary>
	/// None is 0 and is therefore the default value of this type.
	/// </summary>
	None,
	KeyInputWindow,
};
