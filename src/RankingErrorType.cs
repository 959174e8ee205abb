/// <summary>
/// ランキングのエラー種別.
/// </summary>
public enum RankingErrorType
{
	/// <summary>
	/// Zero means success; the values 1 through 8 each name a failure case.
	/// </summary>
	SUCSESS = 0,
	NETWORK_ERROR,
	RANKING_SET_ERROR,
	RANKING_GET_ERROR,
	RANKING_USER_RANK_GET_ERROR,
	OUT_OF_RANK_ERROR,
	NO_PSN_ACCOUNT_ERROR,
	GAME_RANKING_NOT_FOUND,
	AGE_UNDER_ERROR,
};
