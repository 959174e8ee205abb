/// <summary>
/// Input device groups; the value is the row of the key assignment table (0 keyboard, 2 pad).
/// </summary>
public enum InputGroup
{
	Keyboard = 0,
	Mouse = 1,
	GamePad1 = 2,
}
