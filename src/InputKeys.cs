/// <summary>
/// Game actions; the value is the column of the key assignment table. Fire1 is 0 (treated as the
/// attack key) and None is last so that it stays inside the table.
/// </summary>
public enum InputKeys
{
	Fire1 = 0,
	ChangeWeapon,
	Boost,
	Pause,
	Submit,
	Cancel,
	Up,
	Down,
	Left,
	Right,
	None,
}
