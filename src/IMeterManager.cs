/// <summary>
/// Marks a view that shows volume meters.
/// </summary>
public interface IMeterManager
{
}
