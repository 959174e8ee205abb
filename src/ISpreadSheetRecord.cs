/// <summary>
/// A table row with its key.
/// </summary>
public interface ISpreadSheetRecord<K>
{
	K GetKey();
}
