/// <summary>
/// レコードの種類.
/// </summary>
public enum RecordType
{
	/// <summary>
	/// None is 0, so a default record type reads as None.
	/// </summary>
	None = 0,	///<なし.
	Total,		///<全体.
	Mission,	///<ミッション.
};
