/// <summary>
/// Speaker of a voice line. The value is the face id shown by the call window and the name forms
/// the text key "VoiceName/&lt;name&gt;". Only None is named in the scripts; the speaker values come
/// from the timeline and table data as plain numbers.
/// </summary>
public enum FaceTypes
{
	None = 0,
}
