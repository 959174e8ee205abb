/// <summary>
/// ランキングデータ.
/// </summary>
public struct RankingData
{
	/// <summary>
	/// As a struct, a default entry has Ranking 0, Score 0, and null Name and AccountId.
	/// </summary>
	public int Ranking;		///< 順位.
	public string Name;		///< 名前.
	public long Score;		///< スコア.
	public string AccountId;	///< アカウントID.
}
