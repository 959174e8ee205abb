/// <summary>
/// Title screen state shared with other scenes: whether the downloadable content is installed, as
/// last checked by SystemManager.ChackAddContent_Steam.
/// </summary>
public static class TitleController
{
	public static bool addContent;
}
