/// <summary>
/// One digit of a number display.
/// </summary>
public interface INumber
{
	long Value { get; set; }
	void Initialize(int digit, long value);
}
