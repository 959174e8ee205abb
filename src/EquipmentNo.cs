/// <summary>
/// Equipment slot, one-based (views index their lists with value - 1).
/// </summary>
public enum EquipmentNo
{
	TargetInvalidFirst = 0,
	EquipmentFirst = 1,
	Equipment2 = 2,
}
