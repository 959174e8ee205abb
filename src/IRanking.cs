/// <summary>
/// Ranking service (SystemManager.RankingManager).
/// </summary>
public interface IRanking
{
	bool IsInitialize { get; }
	RankingErrorType RankingError { get; set; }
	void Initialize();
	bool SetScore(RankingType type, long score);
	/// <summary>
	/// startRank and range are unsigned, so a negative rank or count cannot be requested.
	/// </summary>
	void GetRangeOfRanks(RankingType type, uint startRank, uint range);
	void GetUserRanks(RankingType type);
	void GetFriendsRanks(RankingType type);
}
