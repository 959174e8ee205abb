/// <summary>
/// Text and voice language, in the order of the text table columns Language1..Language5 and of the
/// settings list.
/// </summary>
public enum Languages
{
	Japanese = 0,
	English,
	Chinese,
	OtherLanguage1,
	OtherLanguage2,
}
