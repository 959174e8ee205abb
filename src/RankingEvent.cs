/// <summary>
/// ランキング取得イベント.
/// </summary>
public delegate void RankingEvent(RankingData[] rankingData, RankingData[] userData, RankingErrorType error_code);

/// <summary>
/// ランキングエラーイベント.
/// </summary>
public delegate void RankingEventError(RankingErrorType error_code);
