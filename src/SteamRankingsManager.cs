/*
 * Wraps the Steam leaderboard calls that find boards by name, upload scores and download ranking
 * rows for display. Each public request starts an asynchronous Steamworks call and binds its
 * handle to one of the CallResult fields created in OnEnable. The matching private handler later
 * stores a board handle, the score-changed flag or the downloaded rows. Callers read erroType,
 * IsScoreChangedFlag and _ContentData once the handler has run. FindError resets erroType and the
 * handlers may overwrite it. A lookup with RecordType.None must finish before any of the three
 * download methods, since they all read the Leaderboard handle it sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SteamRankingsManager : SingletonMonoBehaviour<SteamRankingsManager>
{
    /// <summary>
    /// Records which download was last requested, so the one shared download handler can apply the
    /// friend-only check.
    /// </summary>
    public enum RankingType
    {
        None = 0,
        Top100,
        MyRanking,
        Friend,
    }

	/// <summary>
	/// Board set by a RecordType.None lookup and read by every download method. A failed lookup
	/// resets it to a default handle.
	/// </summary>
	private Steamworks.SteamLeaderboard_t Leaderboard;
    private Steamworks.SteamLeaderboard_t Total_Leaderboard;
    private Steamworks.SteamLeaderboard_t Mission_Leaderboard;
	private Steamworks.SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
	
	// コールバックを呼んでもらうための作り
	Steamworks.CallResult<Steamworks.LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    /// <summary>
    /// Each record type has its own CallResult, so a Total lookup and a Mission lookup can be
    /// pending together without either result reaching the other's handler.
    /// </summary>
    Steamworks.CallResult<Steamworks.LeaderboardFindResult_t> OnLeaderboardFindResultTotalCallResult;
    Steamworks.CallResult<Steamworks.LeaderboardFindResult_t> OnLeaderboardFindResultMissionCallResult;
	/// <summary>
	/// All three ranking downloads share this CallResult, and the handler tells them apart through
	/// rankingType.
	/// </summary>
	Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t> OnLeaderboardDownloadedCallResult;
	Steamworks.CallResult<Steamworks.LeaderboardScoreUploaded_t> OnLeaderboardScoreUploadedCallResult;

    RankingType rankingType;

	private const int MaxTop100 = 100;
	/// <summary>
	/// With the around-user request the range is relative to the user's own row. So -49 to 50
	/// inclusive asks for 49 rows above the user, the user, and 50 below: 100 rows, the same size
	/// as the top list.
	/// </summary>
	private const int MinMyRanking = -49;
	private const int MaxMyRanking = 50;

    public bool isComplete = false;
    /// <summary>
    /// Cleared by FindLeaderboard and set only when an upload result arrives.
    /// </summary>
    public bool IsScoreChangedFlag = false;

    /// <summary>
    /// Shared error state. FindError resets it to SUCSESS, and lookups and downloads may then
    /// overwrite it.
    /// </summary>
    public RankingErrorType erroType = RankingErrorType.SUCSESS;

    private Steamworks.LeaderboardEntry_t leaderboardEntry;

	/// <summary>
	/// Details buffer of MaxTop100 ints, passed to GetDownloadedLeaderboardEntry and reused for
	/// every row.
	/// </summary>
	private int[] details = new int[MaxTop100];

	/// <summary>
	/// Rows of the most recent download, cleared at the start of each download handler.
	/// </summary>
	public List<ContentData> _ContentData = new List<ContentData> ();

    /// <summary>
    /// Exposes the Total board handle, for example to pass to SetScore.
    /// </summary>
    public Steamworks.SteamLeaderboard_t total_Leaderboardtal
    {
        get { return Total_Leaderboard; }
    }

    public Steamworks.SteamLeaderboard_t mission_Leaderboard
    {
        get { return Mission_Leaderboard; }
    }
    /// <summary>
    /// Errorの発生確認
    /// </summary>
    /// <param name="Count"></param>
    void FindError(int Count)
    {       
        // Resets to success first, then applies two checks in order. An offline persona state
        // gives NETWORK_ERROR, and a count of zero or less then overrides that with
        // GAME_RANKING_NOT_FOUND. For example, Count 0 while offline ends as not found. Callers
        // pass 1 to run only the network check.
        erroType = RankingErrorType.SUCSESS;
        var state = Steamworks.SteamFriends.GetPersonaState();
        switch (state)
        {
            case Steamworks.EPersonaState.k_EPersonaStateOffline:
                erroType = RankingErrorType.NETWORK_ERROR;
                break;
            default:
                break;
        }

        if (Count <= 0)
        {
            erroType = RankingErrorType.GAME_RANKING_NOT_FOUND;
        }
    }
	/// <summary>
	/// 有効化されたときの処理
	/// </summary>
	void OnEnable()
	{
		// Steam calls need an initialized SteamManager. Without it the return skips creating the
		// CallResults below.
		if (!SteamManager.Initialized)
		{
			return;
		}

        // A count of 1 passes the count check, so only the offline state can set an error here.
        FindError(1);

      
        //　コールバック格納
		OnLeaderboardFindResultCallResult = Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        OnLeaderboardFindResultTotalCallResult = Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.Create(OnLeaderboardFindResultTotal);
        OnLeaderboardFindResultMissionCallResult = Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.Create(OnLeaderboardFindResultMission);
        OnLeaderboardDownloadedCallResult = Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t>.Create(OnLeaderboardRankingsDownloaded);
        OnLeaderboardScoreUploadedCallResult = Steamworks.CallResult<Steamworks.LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);

     }

    /// <summary>
    /// スコアを送る
    /// </summary>
    /// <param name="score"></param>
    public void SetScore(Steamworks.SteamLeaderboard_t board,int score)
    {
        //ランキング登録
        Steamworks.SteamAPICall_t handle = Steamworks.SteamUserStats.UploadLeaderboardScore(board, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
        // The upload keeps the best score and sends no details (null, 0). Its result goes to
        // OnLeaderboardScoreUploaded.
        OnLeaderboardScoreUploadedCallResult.Set(handle);
    }
    /// <summary>
    /// ランキング登録のコールバック
    /// </summary>
    /// <param name="pCallback"></param>
    /// <param name="bIOFailure"></param>
	void OnLeaderboardScoreUploaded (Steamworks.LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
	{
        /// デバック出力
        Debug.Log("[" + Steamworks.LeaderboardScoreUploaded_t.k_iCallback + " - LeaderboardScoreUploaded] - " + pCallback.m_bSuccess + " -- " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_nScore + " -- " + pCallback.m_bScoreChanged + " -- " + pCallback.m_nGlobalRankNew + " -- " + pCallback.m_nGlobalRankPrevious);

        // スコアに変更があったか
      if (pCallback.m_bScoreChanged != 0)
        {
            // The flag follows m_bScoreChanged alone: any nonzero value sets it and zero clears
            // it.
            IsScoreChangedFlag = true;
        }else
        {
            IsScoreChangedFlag = false;
        }
	}

    /// <summary>
    /// スコアボードを検索する
    /// </summary>
    /// <param name="leaderboardName"></param>
    public void FindLeaderboard(string leaderboardName,RecordType recordType)
    {
        // Resetting erroType here keeps a not-found result from an earlier lookup from blocking
        // downloads for this board.
        FindError(1);
        IsScoreChangedFlag = false;
        Debug.Log(leaderboardName);
        // The handle is bound to exactly one CallResult, chosen by recordType. For any other
        // RecordType value it is left unbound and no handler runs.
        Steamworks.SteamAPICall_t handle = Steamworks.SteamUserStats.FindLeaderboard(leaderboardName);
        switch (recordType)
        {
            case RecordType.None:
                OnLeaderboardFindResultCallResult.Set(handle);
                break;
            case RecordType.Total:
                OnLeaderboardFindResultTotalCallResult.Set(handle);
                break;
            case RecordType.Mission:
                OnLeaderboardFindResultMissionCallResult.Set(handle);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// スコアボードの登録
    /// </summary>
    /// <param name="pCallback"></param>
    /// <param name="bIOFailure"></param>
    void OnLeaderboardFindResult(Steamworks.LeaderboardFindResult_t pCallback, bool bIOFailure)
	{     
		// On success the handle is stored. On failure the error is set and Leaderboard is reset,
		// so downloads do not read an earlier board's handle.
		if (pCallback.m_bLeaderboardFound != 0)
		{
            Debug.Log("Find Complete");
            Leaderboard = pCallback.m_hSteamLeaderboard;
		}
		else
		{
			Debug.Log("NotFindLeaderboard");
            erroType = RankingErrorType.GAME_RANKING_NOT_FOUND;
            Leaderboard = new Steamworks.SteamLeaderboard_t();
          
        }

       
    }
    /// <summary>
    /// Unlike the None handler, a failed lookup here leaves Total_Leaderboard holding its previous
    /// value. The Mission handler below behaves the same way.
    /// </summary>
    void OnLeaderboardFindResultTotal(Steamworks.LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            Debug.Log("Find Complete Total");
            Total_Leaderboard = pCallback.m_hSteamLeaderboard;

        }
        else
        {
            Debug.Log("NotFindLeaderboard");
            erroType = RankingErrorType.GAME_RANKING_NOT_FOUND;
        }
    }
    void OnLeaderboardFindResultMission(Steamworks.LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            Debug.Log("Find Complete Mission");
            Mission_Leaderboard = pCallback.m_hSteamLeaderboard;

        }
        else
        {
            Debug.Log("NotFindLeaderboard");
            erroType = RankingErrorType.GAME_RANKING_NOT_FOUND;
        }
    }

    /// <summary>
    /// TOP100のランキングを取得する
    /// </summary>
    public void GetTop100Ranking()
    {
        // rankingType is set before the request because the shared handler reads it when the
        // result arrives. This request asks for global ranks 1 through 100.
        rankingType = RankingType.Top100;
       
        Steamworks.SteamAPICall_t handle = Steamworks.SteamUserStats.DownloadLeaderboardEntries(Leaderboard, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, MaxTop100);
        OnLeaderboardDownloadedCallResult.Set(handle);
    }

    /// <summary>
    /// 自分の確認時の取得
    /// </summary>
    public void GetMyRanking()
    {
        rankingType = RankingType.MyRanking;

        // Requests the window around the user, using the relative range set by MinMyRanking and
        // MaxMyRanking.
        Steamworks.SteamAPICall_t handle = Steamworks.SteamUserStats.DownloadLeaderboardEntries(Leaderboard, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, MinMyRanking, MaxMyRanking);
        OnLeaderboardDownloadedCallResult.Set(handle);
    }

    /// <summary>
    /// 友人のランキングを取得
    /// </summary>
    public void GetFriendRaking()
    {
        // Friend results get an extra check in the handler: the user's own row must appear among
        // them.
        rankingType = RankingType.Friend;
        Steamworks.SteamAPICall_t handle = Steamworks.SteamUserStats.DownloadLeaderboardEntries(Leaderboard, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 1, MaxTop100);
        OnLeaderboardDownloadedCallResult.Set(handle);
    }

    /// <summary>
    /// ランキング取得後
    /// </summary>
    /// <param name="pCallback"></param>
    /// <param name="bIOFailure"></param>
    void OnLeaderboardRankingsDownloaded(Steamworks.LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
	{ 
        // Clearing first means a not-found error leaves the list empty instead of showing the
        // previous board's rows.
        _ContentData.Clear();
        if (erroType == RankingErrorType.GAME_RANKING_NOT_FOUND)
        {
            return;
        }
		// List
        _ContentData.Clear();

        // フレンドで使うもの
        List<string> idList = new List<string>();

        /// リストに登録してゆく
		// One row
		for (int iEntry = 0; iEntry < pCallback.m_cEntryCount; iEntry++)
		{
			// Each row is read into the leaderboardEntry field, so after the loop that field holds
			// the last row read, and IsUser compares against it.
			Steamworks.SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, iEntry, out leaderboardEntry, details, MaxTop100);
			
			ContentData contentData = new ContentData();
			contentData.rank = leaderboardEntry.m_nGlobalRank;
			// Looks up the display name for the row's Steam ID.
			contentData.PersonaName = Steamworks.SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
			contentData.HighScore = leaderboardEntry.m_nScore;
            // The ID is stored as a string, the same form the Friend check compares against.
            contentData.SteamID = leaderboardEntry.m_steamIDUser.ToString();
            idList.Add(contentData.SteamID);
            _ContentData.Add(contentData);
         
		}

        /// リストにデータがない時の処理
        FindError(_ContentData.Count);

        // FindError has just reset erroType, so an empty download becomes not found. For friends,
        // a list without the user's own ID is also treated as not found. For example, three friend
        // rows with no row for the user give GAME_RANKING_NOT_FOUND.
        switch (rankingType)
        {
            case RankingType.Friend:
                if(!idList.Contains(Steamworks.SteamUser.GetSteamID().ToString()))
                {
                    erroType = RankingErrorType.GAME_RANKING_NOT_FOUND;
                }

                break;
            default:
                break;
        }

    }

    /// <summary>
    ///     Returns true if the row the user is currently looking at is their row.
    /// </summary>
    /// <returns></returns>
    public bool IsUser()
    {
        // Compares the last row read by the download handler, not a row chosen by the caller.
        if (leaderboardEntry.m_steamIDUser == Steamworks.SteamUser.GetSteamID())
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// One ranking row as filled by the download handler: rank, display name, score and Steam ID
/// string.
/// </summary>
public class ContentData
{
	public int rank;
	public string PersonaName;
	public int HighScore;
    public string SteamID;
}
