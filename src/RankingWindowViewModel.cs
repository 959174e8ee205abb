/*
 * Drives the ranking window: opening it clears the list and starts a search, using the mission
 * number, difficulty and search type read from ModelObject.ViewModelReference. SearchStart
 * resolves the leaderboard through SteamRankingsManager and, on success, runs the Search
 * coroutine, which fills ViewReference.ListItem and raises IsRefresh so the next Update resizes
 * and redraws the ScrollList. IsSearching blocks list scrolling until a search ends, and Close
 * cancels a running search. A second set of coroutines waits on finish flags that the
 * OnRankingEvent callbacks set, then uploads the saved high score when it beats the score the
 * ranking reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired.UI.ControlMapper;
using System.Linq;
public class RankingWindowViewModel : ViewModelBase
{
	//Inspectorにて管理
	[SerializeField]
	private ScrollList ScrollList = null;

	private bool IsSearchingStarted = false;
	/// <summary>
	/// True from InitializeViewReference until a search path ends or SearchStop runs; while it is
	/// true, up and down input does not scroll the list.
	/// </summary>
	private bool IsSearching = false;
	/// <summary>
	/// Set when results are ready and cleared by Update, which rebuilds the scroll list once on the
	/// following frame.
	/// </summary>
	private bool IsRefresh = false;
	private bool IsRank = false;
	private bool IsUserRank = false;

	/// <summary>
	/// Set by OnRankingEventUserRank and polled by SearchMyRankingCoroutine; the coroutine clears
	/// it before its request so an earlier callback cannot end the wait early.
	/// </summary>
	private bool IsMyRankSearchFinish = false;
	/// <summary>
	/// Set by OnRankingEvent and polled by the list-fetching coroutines, which clear it before each
	/// request.
	/// </summary>
	private bool IsRankSearchFinish = false;

	/// <summary>
	/// Player score from the latest callback, or 0 when no player row came back; a save high score
	/// above it gets uploaded.
	/// </summary>
	private long RankingHighScore = 0;

	/// <summary>
	/// Last code stored by a callback; each coroutine resets it to SUCSESS before its request so an
	/// old error does not carry over.
	/// </summary>
	private RankingErrorType errorType = RankingErrorType.SUCSESS;

	/// <summary>
	/// Handle to the Search coroutine started by SearchStart, kept so SearchStop can cancel it.
	/// </summary>
	private Coroutine searchCoroutine = null;

	/// <summary>
	/// ビュークラスの参照
	/// </summary>
	private Animator windowAnimator = null;

	/// <summary>
	/// ランキングのビュー参照データ
	/// </summary>
	private RankingWindowViewModel.ViewReferenceData viewReference = null;

	/// <summary>
	/// ランキングリスト管理データ
	/// </summary>
	public class ListItemData
	{
		public long Score = 0;
		public string RankingText = string.Empty;
		public string NameText = string.Empty;
		public string AccountId = string.Empty;
		/// <summary>
		/// The rank arrives already converted to text; SearchMyRankingCoroutine parses it back to a
		/// number to center its window.
		/// </summary>
		public ListItemData( string rankingText, string nameText, long score, string accountId ) {
			RankingText = rankingText;
			NameText = nameText;
			Score = score;
			AccountId = accountId;
		}
	}

	/// <summary>
	/// ランキングのビュー参照データ
	/// </summary>
	public class ViewReferenceData
	{
		public RankingWindowViewModel.ListItemData UserRank = null;
		public List<RankingWindowViewModel.ListItemData> listItem = null;
		public string ActionText = string.Empty;
		public string InputText = string.Empty;
		public string DescriptionText = string.Empty;
		public string InfoText = string.Empty;
		public string DifficultyText = string.Empty;
		public string RankingTypeText = string.Empty;

		/// <summary>
		/// ランキングリスト管理データ
		/// </summary>
		public List<RankingWindowViewModel.ListItemData> ListItem
		{
			// Created on first access, so callers never receive null and can call Clear or Add
			// directly.
			get
			{
				if(null == listItem)
				{
					listItem = new List<RankingWindowViewModel.ListItemData>(0);
				}
				return listItem;
			}
		}

		public int ListItemCount
		{
			get { return ListItem.Count; }
		}
	}

	/// <summary>
	/// ランキング画面遷移時の開閉
	/// </summary>
	protected override bool IsView
	{
		get
		{
			return isView;
		}
		set
		{
			// Every assignment pushes the value to the Animator's IsOpen parameter, including the
			// false set in Initialize, so the window animates closed at startup.
			WindowAnimator.SetBool("IsOpen", value);
			isView = value;
		}
	}

	/// <summary>
	/// アニメーターへの参照
	/// </summary>
	private Animator WindowAnimator
	{
		get
		{
			if(null == windowAnimator)
			{
				// Looked up once and then cached; the Animator has to be on the same GameObject as
				// this view model.
				windowAnimator = GetComponent<Animator>();
			}
			return windowAnimator;
		}
	}

	/// <summary>
	/// スタート
	/// </summary>
	protected override void Start()
	{	
	}

	/// <summary>
	/// アップデート
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// The flag is cleared first so the rebuild runs once per finished search.
		if(IsRefresh)
		{
			IsRefresh = false;
			// The list length is set to the item count before the list is laid out from index 0,
			// and only then are the views notified.
			ScrollList.SetListMax(ViewReference.ListItem.Count);
			ScrollList.ListSetup(0);
			Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
		}
	}

	/// <summary>
	/// 遷移開始
	/// </summary>
	protected override void Open()
	{
		// The flags come first, then InitializeViewReference empties the list and starts the
		// search, so the first notification shows an empty list with the searching message.
		IsActive = true;
		IsView = true;
		IsInput = true;

		InitializeViewReference();
		ScrollList.ListSetup(0);
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);

		// The equipment window is told to close while the ranking window is shown; Close sends the
		// matching open event.
		Subject.Notify(MenuEvent.OnEventEquipmentWindowClose, 0);
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	protected override void Close()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;

		// A search cut short by closing is cancelled here; if results arrive after this, nothing
		// redraws the list.
		SearchStop();

		Subject.Notify(MenuEvent.OnEventEquipmentWindowOpen, 0);
	}
	
	/// <summary>
	/// 通知
	/// </summary>
	public override void OnNotify(MenuEvent eventType, object data)
	{
		switch(eventType)
		{

			case MenuEvent.OnEventRankingWindowMenuOpen :
				Open();		
				break;
			case MenuEvent.OnEventRankingWindowMenuClose :
				Close();		
				break;
			case MenuEvent.OnEventRankingWindowMenuActive :
				IsActive = true;
				IsInput = true;
				break;
			case MenuEvent.OnEventRankingWindowMenuNoActive :
				IsInput = false;
				IsActive = false;
				break;

			case MenuEvent.OnInputDownDown :
			case MenuEvent.OnInputTriggerDown :
				// Down moves the list's top index forward and up moves it back; both are ignored
				// while a search runs.
				if(IsActive && IsInput && !IsSearching)
				{
					ScrollList.ViewTopIndexInc();
				}
				break;
			case MenuEvent.OnInputDownUp :
			case MenuEvent.OnInputTriggerUp :
				if(IsActive && IsInput && !IsSearching)
				{
					ScrollList.ViewTopIndexDec();
				}
				break;
			case MenuEvent.OnInputDownEnter :
				// Enter and cancel both reopen the ranking select menu in search-type mode and
				// close this window, and differ only in the event raised. They are not blocked by
				// IsSearching, so leaving mid-search goes through Close and cancels the search.
				if(IsActive && IsInput)
				{
					Subject.Notify(MenuEvent.OnEventRankingSelectOpen, RankingSelectMenuViewModel.SearchMenuMode.SearchTypeSelect);
					Subject.Notify(MenuEvent.OnEventEnter, 0);
					Close();
				}
				break;
			case MenuEvent.OnInputDownCancel :
				if(IsActive && IsInput)
				{
					Subject.Notify(MenuEvent.OnEventRankingSelectOpen, RankingSelectMenuViewModel.SearchMenuMode.SearchTypeSelect);
					Subject.Notify(MenuEvent.OnEventCancel, 0);
					Close();
				}
				break;
			default :
				break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		// Assigning IsView here goes through the setter, so the Animator is set to closed as well.
		IsActive = false;
		IsView = false;
		IsInput = false;
		IsSearching = false;
		IsRefresh = false;
	}

	/// <summary>
	/// ビュー参照の初期化
	/// </summary>
	private void InitializeViewReference()
	{
		// The old results are cleared before searching so they do not show under the new
		// difficulty and type labels.
		ViewReference.ListItem.Clear();
		ScrollList.ListSetup(0);

		// IsSearching is set before SearchStart so scrolling is already blocked when the request
		// goes out.
		IsSearching = true;
		IsSearchingStarted = false;
		// The searching message stays until a search path replaces it with an error message or an
		// empty string.
		ViewReference.InfoText = GetText("Ranking/Search");
		ViewReference.DifficultyText = string.Empty ;
		ViewReference.RankingTypeText = string.Empty;
		SearchStart();
	}

	/// <summary>
	/// ランキング種別の取得
	/// </summary>
	public static RankingType GetRankingType(Difficulties difficuly, int mission_no )
	{
			// The difficulty picks a block of hundreds and the mission number is added to it, e.g.
			// Hard with mission 3 gives (RankingType)303. The cast does not check that a member
			// with that value exists, and a difficulty outside these six falls back to Easy_Total.
			switch(difficuly)
			{
				case Difficulties.Easy : return (RankingType)(100 + mission_no);
				case Difficulties.Normal : return (RankingType)(200 + mission_no);
				case Difficulties.Hard : return (RankingType)(300 + mission_no);
				case Difficulties.Hardest : return (RankingType)(400 + mission_no);
				case Difficulties.Inferno : return (RankingType)(500 + mission_no);
				case Difficulties.Hell : return (RankingType)(600 + mission_no);
			}
			
			return RankingType.Easy_Total; // 念のため。果てしなくデバッグ向きだが。
	}
	
	private void SearchStart()
	{
		// The search reads its parameters from the shared model at the moment the window opens.
		int mission_no = ModelObject.ViewModelReference.SearchMissionNo;
		Difficulties difficulty = ModelObject.ViewModelReference.SearchDifficulty;
		RankingType type = GetRankingType(difficulty,mission_no);
		
		// The text key is built from the enum name, e.g. Hard gives "Common/Difficulty/Hard".
		ViewReference.DifficultyText = GetText("Common/Difficulty/" + difficulty);
		if( ModelObject.ViewModelReference.SearchType == RankingSelectMenuViewModel.ViewReferenceData.SearchType.FrendsRanking)
		{
			ViewReference.RankingTypeText = GetText("Ranking/SearchType/FrendsRanking");
		}
		else if( ModelObject.ViewModelReference.SearchType == RankingSelectMenuViewModel.ViewReferenceData.SearchType.Top100)
		{
			// Top100 shares its value with First, and the enum prints "First", so its key is named here.
			ViewReference.RankingTypeText = GetText("Ranking/SearchType/Top100");
		}
		else
		{
			// Other search types use their enum name as the key suffix, e.g. MyRanking gives
			// "Ranking/SearchType/MyRanking".
			ViewReference.RankingTypeText = GetText("Ranking/SearchType/" + ModelObject.ViewModelReference.SearchType);
		}
		
		// The enum name of the ranking type is passed as the leaderboard name, and the outcome is
		// read from erroType right after the call returns.
		SteamRankingsManager.Instance.FindLeaderboard(type.ToString(), RecordType.None);
		
		// Only SUCSESS starts the Search coroutine; the two error codes show a message, and any
		// other code changes nothing.
		switch(SteamRankingsManager.Instance.erroType)
		{
			case RankingErrorType.NETWORK_ERROR :
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
			break;
			case RankingErrorType.GAME_RANKING_NOT_FOUND :
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
			break;
			case RankingErrorType.SUCSESS :
				searchCoroutine = StartCoroutine(Search());
			break;
		}
	}
	
	
	
	
	
	/// <summary>
	/// Waits half a second, requests the list for the chosen search type, waits another half
	/// second, then reads the manager's erroType and _ContentData. Both waits are fixed times, and
	/// no completion flag is checked.
	/// </summary>
	IEnumerator Search()
	{
		//------------------------
		//ランキングのリスト初期化
		//------------------------
		ViewReference.ListItem.Clear();
		yield return new WaitForSeconds(0.5f);
		
		// Top100 shares its value with First, so a Top100 search lands in the First case; a search
		// type with no case sends no request.
		switch (ModelObject.ViewModelReference.SearchType)
		{
			case RankingSelectMenuViewModel.ViewReferenceData.SearchType.First :
				SteamRankingsManager.Instance.GetTop100Ranking();
				break;

			case RankingSelectMenuViewModel.ViewReferenceData.SearchType.MyRanking :
				SteamRankingsManager.Instance.GetMyRanking();
				break;

			case RankingSelectMenuViewModel.ViewReferenceData.SearchType.FrendsRanking :
				SteamRankingsManager.Instance.GetFriendRaking();
				break;
		}
		yield return new WaitForSeconds(0.5f);
		
		switch(SteamRankingsManager.Instance.erroType)
		{
			case RankingErrorType.NETWORK_ERROR :
			case RankingErrorType.RANKING_GET_ERROR :
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;

			case RankingErrorType.GAME_RANKING_NOT_FOUND :
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			
			case RankingErrorType.SUCSESS :
				// Each entry is copied in the manager's order: the rank becomes text, and the high
				// score is cast to long.
				foreach(ContentData data in SteamRankingsManager.Instance._ContentData)
				{
					ViewReference.ListItem.Add(new RankingWindowViewModel.ListItemData( data.rank.ToString(), data.PersonaName , (long)data.HighScore, data.SteamID));
				}
				ViewReference.InfoText = string.Empty;
				// The manager is marked complete and IsRefresh is raised, so Update sizes the
				// scroll list to the new item count.
				SteamRankingsManager.Instance.isComplete = true;
				IsSearching = false;
				IsRefresh = true;
				break;
		}
	}	
	
	/// <summary>
	/// 検索のストップ
	/// </summary>
	private void SearchStop()
	{
		// Nothing is stopped once IsSearching is already false, so the handle of a finished search
		// is left in place.
		if(IsSearching)
		{
			IsSearching = false;
			if(null != searchCoroutine)
			{
				StopCoroutine(searchCoroutine);
				searchCoroutine = null;
			}
		}
	}

	/// <summary>
	/// ランキングの参照
	/// </summary>
	public RankingWindowViewModel.ViewReferenceData ViewReference
	{
		// Created on first access, so views and callbacks always get the same instance.
		get
		{
			if(null == viewReference)
			{
				viewReference = new RankingWindowViewModel.ViewReferenceData();
			}
			return viewReference;
		}
	}

	/// <summary>
	/// ランキング取得のコールバック(総合トップ１００)
	/// </summary>
	/// <param name="data">ランキングデータ</param>
	/// <param name="userRank">自分のランキングデータ</param>
	/// <param name="error_code">エラーコード</param>
	private void OnRankingEvent(RankingData [] data, RankingData[] userRank, RankingErrorType error_code)
	{
		// Clears the list and records completion and the error code before anything else, so a
		// waiting coroutine resumes even when no data came back.
		OnScreenLog.Add("OnRankingEvent");
		ViewReference.ListItem.Clear();
		IsRankSearchFinish = true;
		errorType = error_code;
		
		// ランキングデータが取得できなかった場合
		if (data == null || data.Length == 0)
		{
			// With no rows, the early return leaves InfoText, UserRank and RankingHighScore as
			// they were.
			return;
		}

		// 取得できた場合
		ViewReference.InfoText = string.Empty;
		ViewReference.UserRank = null;
		RankingHighScore = 0;


		OnScreenLog.Add("data.Length:" + data.Length);
		for (int i = 0; i < data.Length; i++)
		{
			// Rows with a null or empty name are dropped, so the list can be shorter than data and
			// the shown ranks can have gaps.
			if (data[i].Name != null && string.Empty != data[i].Name)
			{
				ViewReference.ListItem.Add(new RankingWindowViewModel.ListItemData( data[i].Ranking.ToString(), data[i].Name ?? "null_" + i, data[i].Score, data[i].AccountId));
			}
		}

		// 自分の順位が取得できていた場合
		if (userRank != null && 0 != userRank.Length)
		{
			// Only the first player row is used, and its score becomes the value the saved high
			// score is compared against.
			ViewReference.UserRank = new RankingWindowViewModel.ListItemData( userRank[0].Ranking.ToString() , userRank[0].Name ?? "null_", userRank[0].Score, userRank[0].AccountId);
			RankingHighScore = userRank[0].Score;
		}
		else
		{
			ViewReference.UserRank = null;
			RankingHighScore = 0;
 		}
 	}

	/// <summary>
	/// ランキング取得のコールバック(自分)
	/// </summary>
	/// <param name="data">ランキングデータ</param>
	/// <param name="userRank">自分のランキングデータ</param>
	/// <param name="error_code">エラーコード</param>
	private void OnRankingEventUserRank(RankingData [] data, RankingData[] userRank, RankingErrorType error_code)
	{
		// Records completion and the error code; a player row is accepted only with exactly one
		// entry and a SUCSESS code, and otherwise the player row and score are cleared.
		OnScreenLog.Add("OnRankingEventUserRank :  = " + error_code);
		IsMyRankSearchFinish = true;
		errorType = error_code;

		// 取得できた場合
		if (data.Length == 1 && error_code == RankingErrorType.SUCSESS)
		{
			ViewReference.UserRank = new RankingWindowViewModel.ListItemData( data[0].Ranking.ToString(), data[0].Name ?? "null_", data[0].Score, data[0].AccountId);
			RankingHighScore = data[0].Score;
		}
		// 取得できなかった場合
		else
		{
			ViewReference.UserRank = null;
			RankingHighScore = 0;
		}

	}

	/// <summary>
	/// ランキング取得のコールバック
	/// </summary>
	/// <param name="error_code">エラーコード</param>
	private void OnRankingEventErrorCode(RankingErrorType error_code)
	{
		// The manager's error is reset to SUCSESS before the message is chosen; a network error
		// also drops the player row and score.
		SystemManager.Instance.RankingManager.RankingError = RankingErrorType.SUCSESS;
		switch (error_code)
		{
			case RankingErrorType.RANKING_SET_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/RankingSetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				break;
			case RankingErrorType.RANKING_GET_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				break;
			case RankingErrorType.NETWORK_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				RankingHighScore = 0;
				ViewReference.UserRank = null;
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				break;
			case RankingErrorType.NO_PSN_ACCOUNT_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/NoAccountIdError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// ランキング検索のコルーチン(総合トップ１００)
	/// </summary>
	private IEnumerator SearchTop100Coroutine()
	{
		// Each search coroutine polls once per frame until SystemManager reports it is initialized
		// before sending any request.
		while(true)
		{
			if(SystemManager.Instance.IsInitialized)
			{
				break;
			}
			yield return null;
		}

		errorType = RankingErrorType.SUCSESS;

		int mission_no = ModelObject.ViewModelReference.SearchMissionNo;
		Difficulties difficulty = ModelObject.ViewModelReference.SearchDifficulty;
		RankingType type = GetRankingType(difficulty,mission_no);
		// The saved high score for the same difficulty and mission is read before the request and
		// compared with RankingHighScore afterward.
		long saveHighScore = Singleton<SaveData>.Instance.GetHighScore(difficulty,mission_no);

		// ランキングのリストを取得する
		IsMyRankSearchFinish = false;
		OnScreenLog.Add("SearchTop100Coroutine : 1 ");
		IsRankSearchFinish = false;
		// The request starts at rank 1; the loop below resumes once OnRankingEvent sets
		// IsRankSearchFinish.
		SystemManager.Instance.RankingManager.GetRangeOfRanks(type, 1, 100);

		while(true)
		{
			if(IsRankSearchFinish)
			{
				break;
			}
			yield return null;
		}

		// NO_PSN_ACCOUNT_ERROR, NETWORK_ERROR and AGE_UNDER_ERROR show a message and stop.
		// GAME_RANKING_NOT_FOUND still uploads a higher saved score before it stops. SUCSESS, like
		// any code not listed, falls through to the upload below.
		switch (errorType)
		{
			case RankingErrorType.NO_PSN_ACCOUNT_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/NoAccountIdError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.NETWORK_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.GAME_RANKING_NOT_FOUND:
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;

				if(RankingHighScore < saveHighScore)
				{
					SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
					Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				else
				{
					Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				yield break;

			case RankingErrorType.AGE_UNDER_ERROR :
				ViewReference.InfoText = GetText("GeneralWindow/UnderAge");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;

			case RankingErrorType.SUCSESS:
				break;
		}

		// The save is uploaded only when it is strictly higher, e.g. a ranking score of 1200 and a
		// saved 1500 send 1500; equal scores send nothing.
		if(RankingHighScore < saveHighScore)
		{
			SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
			Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
		}
		else
		{
			Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
		}

		// Views are notified with the new list; IsRefresh then makes Update resize the scroll list
		// on the next frame.
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
		IsSearching = false;
		IsRefresh = true;
	}

	/// <summary>
	/// ランキング検索用のコルーチン(自分)
	/// </summary>
	private IEnumerator SearchMyRankingCoroutine()
	{
		while(true)
		{
			if(SystemManager.Instance.IsInitialized)
			{
				break;
			}
			yield return null;
		}

		errorType = RankingErrorType.SUCSESS;
		int mission_no = ModelObject.ViewModelReference.SearchMissionNo;
		Difficulties difficulty = ModelObject.ViewModelReference.SearchDifficulty;
		RankingType type = GetRankingType(difficulty,mission_no);
		long saveHighScore = Singleton<SaveData>.Instance.GetHighScore(difficulty,mission_no);

		// 自分のランキングを取得する
		IsMyRankSearchFinish = false;
		// Asks for the player's own row; OnRankingEventUserRank sets IsMyRankSearchFinish and
		// stores UserRank.
		SystemManager.Instance.RankingManager.GetUserRanks(type);

		while(true)
		{
			if(IsMyRankSearchFinish)
			{
				break;
			}
			yield return null;
		}
		
		// OUT_OF_RANK_ERROR is handled like GAME_RANKING_NOT_FOUND: a higher saved score is still
		// uploaded, then the search stops.
		switch (errorType)
		{
			case RankingErrorType.NO_PSN_ACCOUNT_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/NoAccountIdError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.NETWORK_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.GAME_RANKING_NOT_FOUND:
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;

				if(RankingHighScore < saveHighScore)
				{
					SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
					Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				else
				{
					Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				yield break;
			case RankingErrorType.OUT_OF_RANK_ERROR:
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;

				if(RankingHighScore < saveHighScore)
				{
					SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
					Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				else
				{
					Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				yield break;

			case RankingErrorType.AGE_UNDER_ERROR :
				ViewReference.InfoText = GetText("GeneralWindow/UnderAge");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;

			case RankingErrorType.SUCSESS:
				break;
		}

		if(RankingHighScore < saveHighScore)
		{
			SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
			Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
		}
		else
		{
			Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
		}

		// 自分の順位を中心とした感じにする。
		IsRankSearchFinish = false;
		// IsRankSearchFinish is cleared just before this so the second wait is not ended by the
		// first callback. The window starts 50 ranks above the player, and UserRank must hold the
		// player's row from OnRankingEventUserRank. For rank 120 the start is 70; for rank 50 it
		// is 0, which the next check raises to 1. For rank 30 the unsigned subtraction wraps to a
		// huge value, which the 30000 check resets to 1, and any real rank above 30050 is also
		// reset to 1.
		uint rank_low = uint.Parse(ViewReference.UserRank.RankingText) - 50 ;
		if(rank_low <1) { rank_low = 1;}
		if(30000 < rank_low ) { rank_low = 1;}
		uint rank_range = 99;
		SystemManager.Instance.RankingManager.GetRangeOfRanks(type, rank_low, rank_range);
		
		while(true)
		{
			if(IsRankSearchFinish)
			{
				break;
			}
			yield return null;
		}
		
		// This second check handles fewer codes than the first; any other code falls through and
		// the list is shown.
		switch (errorType)
		{
			case RankingErrorType.NETWORK_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.GAME_RANKING_NOT_FOUND:
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.SUCSESS:
				break;
		}

		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
		IsSearching = false;
		IsRefresh = true;
	}

	/// <summary>
	/// ランキング検索用のコルーチン(フレンド)
	/// </summary>
	private IEnumerator SearchFrendsRankingCoroutine()
	{
		while(true)
		{
			if(SystemManager.Instance.IsInitialized)
			{
				break;
			}
			yield return null;
		}

		errorType = RankingErrorType.SUCSESS;

		int mission_no = ModelObject.ViewModelReference.SearchMissionNo;
		Difficulties difficulty = ModelObject.ViewModelReference.SearchDifficulty;
		RankingType type = GetRankingType(difficulty,mission_no);
		long saveHighScore = Singleton<SaveData>.Instance.GetHighScore(difficulty,mission_no);

		// フレンドランキングを取得する
		IsRankSearchFinish = false;
		// Asks for the friends' rows; OnRankingEvent fills the list and sets IsRankSearchFinish.
		SystemManager.Instance.RankingManager.GetFriendsRanks(type);

		while(true)
		{
			if(IsRankSearchFinish)
			{
				break;
			}
			yield return null;
		}
			
		// OUT_OF_RANK_ERROR and GAME_RANKING_NOT_FOUND both still upload a higher saved score; the
		// other listed errors only show a message.
		switch (errorType)
		{
			case RankingErrorType.NO_PSN_ACCOUNT_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/NoAccountIdError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.NETWORK_ERROR:
				ViewReference.InfoText = GetText("GeneralWindow/RankingGetError");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.GAME_RANKING_NOT_FOUND:
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;

				if(RankingHighScore < saveHighScore)
				{
					SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
					Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				else
				{
					Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				yield break;
			case RankingErrorType.AGE_UNDER_ERROR :
				ViewReference.InfoText = GetText("GeneralWindow/UnderAge");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;
				yield break;
			case RankingErrorType.OUT_OF_RANK_ERROR:
				ViewReference.InfoText = GetText("Ranking/NoRanking");
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				IsSearching = false;

				if(RankingHighScore < saveHighScore)
				{
					SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
					Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				else
				{
					Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
				}
				yield break;
			case RankingErrorType.SUCSESS:
				break;
		}

		if(RankingHighScore < saveHighScore)
		{
			SystemManager.Instance.RankingManager.SetScore(type, saveHighScore);
			Debug.Log("LocalUpper RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
		}
		else
		{
			Debug.Log("LocalDowner RankingHighScore:" + RankingHighScore + "[saveHighScore:" + saveHighScore);
		}

		// No notify is sent here, but Update sends one after it rebuilds the scroll list for
		// IsRefresh.
		IsSearching = false;
		IsRefresh = true;
	}
}
