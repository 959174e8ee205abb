/// <summary>
/// A number display made of INumber digits.
/// </summary>
public interface INumberManager
{
	INumber[] DigitList { get; set; }
	int ViewDigit { get; set; }
}
