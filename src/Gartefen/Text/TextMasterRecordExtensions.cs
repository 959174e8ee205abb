namespace Gartefen.Text
{
	public static class TextMasterRecordExtensions
	{
		/// <summary>
		/// The record's text in a language: Japanese, English, Chinese, OtherLanguage1 and
		/// OtherLanguage2 are the columns Language1..Language5 (as in ViewModelBase.GetText).
		/// </summary>
		public static string GetText(this TextMasterRecord record, Languages language)
		{
			switch (language)
			{
				case Languages.Japanese: return record.Language1;
				case Languages.English: return record.Language2;
				case Languages.Chinese: return record.Language3;
				case Languages.OtherLanguage1: return record.Language4;
				case Languages.OtherLanguage2: return record.Language5;
			}
			return "NoData";
		}
	}
}
