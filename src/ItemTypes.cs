/// <summary>
/// Item kinds; the value indexes ItemBox.items and the reward slots, and Armor/Weapon index
/// CommonData's four booty counters.
/// </summary>
public enum ItemTypes
{
	None = 0,
	Armor = 1,
	Weapon = 2,
	Recovery = 3,
	BigRecovery = 4,
}
