/// <summary>
/// Which question the "reset to default" dialog asks: settings, or the whole save data.
/// </summary>
public enum DefaultTextType
{
	Normal,
	SaveData,
}
