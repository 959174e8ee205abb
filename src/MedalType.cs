/// <summary>
/// Quest medals; exactly three, slots 0/1/2 of QuestInfo's arrays.
/// </summary>
public enum MedalType
{
	Normal,
	Weapon,
	Armor,
}
