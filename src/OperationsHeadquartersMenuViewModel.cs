/*
 * Drives the operations headquarters top menu. It builds the menu entries from the clear state and
 * an add-content check, moves a selection index in response to input events, and on confirm waits
 * for every panel's line animation to finish before switching the model's menu mode. State shared
 * with the panel views lives in the nested ViewReferenceData, and each change is broadcast through
 * Subject.Notify so listeners redraw. Open has to run before input is accepted. Update then checks
 * for a ranking error once per opening and for the all-missions achievement until it fires; either
 * one disables input while a general window is shown, and OnEventGeneralWindowReturn turns input
 * back on.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;


public class OperationsHeadquartersMenuViewModel : ViewModelBase
{
	[SerializeField]
	private ScrollList ScrollList;

	[SerializeField]
	private GameObject UpArrow;
	[SerializeField]
	private GameObject DownArrow;

	/// <summary>
	/// Set only after the congratulation window has been raised, which stops Update from calling
	/// the check again. Only Initialize clears it.
	/// </summary>
	private bool IsCheckAllMissionComplete;
	/// <summary>
	/// Cleared on each Open and set by the first check, so the ranking error is examined once per
	/// opening while input is live.
	/// </summary>
	private bool IsCheckRankingError;

	//ミッション情報 文字列
	[SerializeField]
	private int ViewListMax;
	/// <summary>
	/// Filled lazily with ViewListMax placeholder entries, so SelectedIndex can read a mission id
	/// before any real data arrives.
	/// </summary>
	private List<MissonInfomation> missionInfomationViewList;
	/// <summary>
	/// Saved from ScrollList.ViewTopIndex on confirm and passed to ListSetup on the next Open, so
	/// the list reopens scrolled where it was left. The SelectedIndex setter also shifts it when
	/// the index leaves its window.
	/// </summary>
	private int topIndex;

	private ViewReferenceData viewReferenceData;
	private int selectedIndex;
	private SelectedMission selectedMission;

	/// <summary>
	/// Counts panels that have reported the end of their animation through SetAnimeStop. Each wait
	/// coroutine resets it to zero before polling.
	/// </summary>
	private int LineAnimeCount = 0;


	public OperationsHeadquartersMenuViewModel(){
	}

	/// <summary>
	/// Visibility is switched only through the CanvasGroup alpha on this GameObject, so the object
	/// stays active and keeps receiving events while hidden. A CanvasGroup must be attached.
	/// </summary>
	protected override bool IsView {
		get {
			return isView;
		}
		set {
			if (value) {
				GetComponent<CanvasGroup>().alpha = 1.0f;
			} else {
				GetComponent<CanvasGroup>().alpha = 0.0f;
			}
			isView = value;
		}
	}

	/// <summary>
	/// The list holds exactly ViewListMax entries. SelectedIndex keeps its index inside
	/// 0..ViewListMax-1 for that reason.
	/// </summary>
	public List<MissonInfomation> MissionInfomationViewList {
		get {
			if (missionInfomationViewList == null) {
				missionInfomationViewList = new List<MissonInfomation> (ViewListMax);
				for (int i = 0; i < ViewListMax; i++) {
					missionInfomationViewList.Add (new MissonInfomation ());
				}
			}

			return missionInfomationViewList;
		}
		set {
		}
	}
	public int TopIndex {
		get {
			return topIndex;
		}
		set {
			topIndex = value;
		}
	}

	/// <summary>
	/// イベント
	/// </summary>
	public override void OnNotify (MenuEvent eventType, object data)
	{
		// Every input case acts only while both IsActive and IsInput are true, except cancel,
		// which needs only IsActive.
		switch (eventType) {
		case MenuEvent.OnEventFirst:
			Open ();
			break;

		case MenuEvent.OnEventOperationsHeadquartersMenuClose:
			Close ();
			break;

		// There is no lower-bound check here, because the SelectedMenuIndex setter wraps. With 8
		// entries, pressing up at 0 yields 7.
		case MenuEvent.OnInputDownUp:
			if (IsActive && IsInput) {
				ViewReference.SelectedMenuIndex -= 1;
				ScrollList.SetSelectedIndex (ViewReference.SelectedMenuIndex);
				Subject.Notify (MenuEvent.OnPropertyViewModelReferenceData, 0);
			}
			break;
		// Unlike OnInputDownUp, the held or repeated up input stops at the first entry instead of
		// wrapping, and sends nothing when already there.
		case MenuEvent.OnInputTriggerUp:
			if (IsActive && IsInput) {
				if (0 < ViewReference.SelectedMenuIndex) {
					ViewReference.SelectedMenuIndex -= 1;
					ScrollList.SetSelectedIndex (ViewReference.SelectedMenuIndex);
					Subject.Notify (MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
			}
			break;
		// Going past the last entry wraps to 0 through the SelectedMenuIndex setter.
		case MenuEvent.OnInputDownDown:
			if (IsActive && IsInput) {
				ViewReference.SelectedMenuIndex += 1;
				ScrollList.SetSelectedIndex (ViewReference.SelectedMenuIndex);
				Subject.Notify (MenuEvent.OnPropertyViewModelReferenceData, 0);
			}
			break;
		// Stops at Count - 1, so a held or repeated down input never wraps to the top.
		case MenuEvent.OnInputTriggerDown:
			if (IsActive && IsInput) {
				if (ViewReference.SelectedMenuIndex < ViewReference.MenuTitle.Count - 1) {
					ViewReference.SelectedMenuIndex += 1;
					ScrollList.SetSelectedIndex (ViewReference.SelectedMenuIndex);
					Subject.Notify (MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
			}
			break;
		case MenuEvent.OnInputDownEnter:
			if (IsActive && IsInput) {

				// Only entries in this list accept confirm. Any other menu value is ignored and
				// input stays live.
				if (ViewReference.SelectedMenu == OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.DifficultyHell
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.WeponSelect
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.GameSetting
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.SystemSetting
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.Ranking
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.Help
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.TitleBack
					|| ViewReference.SelectedMenu == OperationsHeadquartersMenu.QuestMenu) 
				{
					// IsEnter must be set before the notification below so panels redraw into
					// their enter or hide animation. IsInput is cleared so no further input moves
					// the cursor while the coroutine waits.
					ViewReference.IsEnter = true;
					IsInput = false;
					TopIndex = ScrollList.ViewTopIndex;
					// StartCoroutine runs WaitAnime up to its first yield right away, so
					// LineAnimeCount is reset before the notifications below make the panels start
					// animating and counting.
					StartCoroutine ("WaitAnime");

					Subject.Notify (MenuEvent.OnPropertyViewModelReferenceData, 0);
					Subject.Notify (MenuEvent.OnEventEnter, 0);

					if (ViewReference.SelectedMenu == OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst) {
						UISound.PlaySelectMissionVoice ();
					} else if (ViewReference.SelectedMenu == OperationsHeadquartersMenu.WeponSelect) {
						UISound.PlaySelectTwoWeaponsVoice ();
					}
				}
			}
			break;
		// Forwarded to other listeners even while IsInput is false, as long as the menu is active.
		case MenuEvent.OnInputDownCancel:
			if (IsActive) {
				Subject.Notify (MenuEvent.OnInputDownCancel, 0);
			}
			break;
		case MenuEvent.OnEventGeneralWindowReturn:
			// Input comes back only if this menu is visible and the model is still in TopMenu.
			// Otherwise the window's return leaves this menu inactive.
			if (IsView) {
				if (ModelObject.ViewModelReference.MenuMode == OperationsHeadquartersMenu.TopMenu) {
					IsActive = true;
					IsInput = true;
				}
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize ()
	{
		// Starts hidden and inactive. Open is what first makes it usable.
		IsActive = false;
		IsView = false;

		IsCheckAllMissionComplete = false;
		IsCheckRankingError = false;
	}

	/// <summary>
	/// メニューを開く
	/// </summary>
	protected override void Open ()
	{
		IsActive = true;
		IsView = true;
		IsInput = true;
		
		// IsEnter is cleared so panels that played the enter animation last time redraw normally.
		ViewReference.IsEnter = false;
		ViewReference.IsOpen = true;
		IsCheckRankingError = false;

		// The self-assignment runs the setter's wrap rule against the entry count from before the
		// rebuild below. If the value is already in range, nothing changes and no cursor event is
		// sent.
		ViewReference.SelectedMenuIndex = ViewReference.SelectedMenuIndex;

		// メニュー項目作成
		InitializeViewReference ();
		// Uses the saved TopIndex so the scroll position carries over between openings.
		ScrollList.ListSetup (TopIndex);
		Debug.Log ("OpeSelect TopIndex:" + TopIndex);

		// May turn IsActive and IsInput off again right after they were enabled above, if a
		// level-unlock window is raised.
		TrainingLevelOpen ();

		Subject.Notify (MenuEvent.OnEventMissionSelectMenuOpen, 0);
	}

	protected override void Close ()
	{
		IsView = false;
		IsActive = false;
		IsInput = false;

		ViewReference.IsOpen = false;

		// Lets listeners redraw from ViewReference with IsOpen now false, which panels use to
		// reset their animator state.
		Subject.Notify (MenuEvent.OnPropertyMissionViewReferenceData, 0);
		Subject.Notify (MenuEvent.OnEventMessageWindowClose, 0);
	}


	private void InitializeViewReference(){

		// Picks one of four entry lists. DifficultyHell appears only when ModelObject.IsClear is
		// true, and QuestMenu only when ChackAddContent_Steam returns true, giving 9, 8, 8 or 7
		// entries. MenuTitle and MenuType must list the same menus in the same order. Panels read
		// titles by position through Values.ToArray and types by index, while SelectedMenu and
		// WaitAnime map the index back through Keys.ToArray.
		if (ModelObject.IsClear) {
			if( SystemManager.Instance.ChackAddContent_Steam() ) {
				ViewReference.MenuTitle.Clear ();
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst, GetText ("OperationsHeadquartersMenu/MissionSelect"));
				ViewReference.MenuTitle.Add(OperationsHeadquartersMenu.DifficultyHell, GetText("OperationsHeadquartersMenu/DifficultyHell"));
				ViewReference.MenuTitle.Add(OperationsHeadquartersMenu.QuestMenu,GetText("OperationsHeadquartersMenu/Quest"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.WeponSelect, GetText ("OperationsHeadquartersMenu/WeponSelect"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Ranking, GetText ("OperationsHeadquartersMenu/Ranking"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.GameSetting, GetText ("OperationsHeadquartersMenu/GameSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.SystemSetting, GetText ("OperationsHeadquartersMenu/SystemSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Help, GetText ("OperationsHeadquartersMenu/Help"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.TitleBack, GetText ("OperationsHeadquartersMenu/TitleBack"));

				ViewReference.MenuType.Clear ();
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst);
				ViewReference.MenuType.Add(OperationsHeadquartersMenu.DifficultyHell);
				ViewReference.MenuType.Add(OperationsHeadquartersMenu.QuestMenu);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.WeponSelect);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Ranking);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.GameSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.SystemSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Help);
				ViewReference.MenuType.Add(OperationsHeadquartersMenu.TitleBack);
			} else {
				ViewReference.MenuTitle.Clear ();
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst, GetText ("OperationsHeadquartersMenu/MissionSelect"));
				ViewReference.MenuTitle.Add(OperationsHeadquartersMenu.DifficultyHell, GetText("OperationsHeadquartersMenu/DifficultyHell"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.WeponSelect, GetText ("OperationsHeadquartersMenu/WeponSelect"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Ranking, GetText ("OperationsHeadquartersMenu/Ranking"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.GameSetting, GetText ("OperationsHeadquartersMenu/GameSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.SystemSetting, GetText ("OperationsHeadquartersMenu/SystemSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Help, GetText ("OperationsHeadquartersMenu/Help"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.TitleBack, GetText ("OperationsHeadquartersMenu/TitleBack"));

				ViewReference.MenuType.Clear ();
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst);
				ViewReference.MenuType.Add(OperationsHeadquartersMenu.DifficultyHell);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.WeponSelect);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Ranking);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.GameSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.SystemSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Help);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.TitleBack);


			}

		} else {

			if( SystemManager.Instance.ChackAddContent_Steam() ) {
				ViewReference.MenuTitle.Clear ();
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst, GetText ("OperationsHeadquartersMenu/MissionSelect"));
				ViewReference.MenuTitle.Add(OperationsHeadquartersMenu.QuestMenu,GetText("OperationsHeadquartersMenu/Quest"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.WeponSelect, GetText ("OperationsHeadquartersMenu/WeponSelect"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Ranking, GetText ("OperationsHeadquartersMenu/Ranking"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.GameSetting, GetText ("OperationsHeadquartersMenu/GameSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.SystemSetting, GetText ("OperationsHeadquartersMenu/SystemSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Help, GetText ("OperationsHeadquartersMenu/Help"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.TitleBack, GetText ("OperationsHeadquartersMenu/TitleBack"));

				ViewReference.MenuType.Clear ();
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst);
				ViewReference.MenuType.Add(OperationsHeadquartersMenu.QuestMenu);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.WeponSelect);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Ranking);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.GameSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.SystemSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Help);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.TitleBack);
			} else {
				ViewReference.MenuTitle.Clear ();
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst, GetText ("OperationsHeadquartersMenu/MissionSelect"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.WeponSelect, GetText ("OperationsHeadquartersMenu/WeponSelect"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Ranking, GetText ("OperationsHeadquartersMenu/Ranking"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.GameSetting, GetText ("OperationsHeadquartersMenu/GameSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.SystemSetting, GetText ("OperationsHeadquartersMenu/SystemSetting"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.Help, GetText ("OperationsHeadquartersMenu/Help"));
				ViewReference.MenuTitle.Add (OperationsHeadquartersMenu.TitleBack, GetText ("OperationsHeadquartersMenu/TitleBack"));

				ViewReference.MenuType.Clear ();
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.WeponSelect);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Ranking);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.GameSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.SystemSetting);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.Help);
				ViewReference.MenuType.Add (OperationsHeadquartersMenu.TitleBack);
			}
		}
		// The setter copies the mission id of placeholder entry 0. ViewListMax must be at least 1,
		// or the clamp pushes the index to -1.
		SelectedIndex = 0;
		// Sizes the scroll list to the rebuilt entry count.
		ScrollList.SetListMax (ViewReference.MenuTitle.Count);

		Subject.Notify (MenuEvent.OnPropertyMissionViewReferenceData, 0);
	}

	protected override void Start ()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override void Update ()
	{
		// base.Update runs first. The ranking check then waits until the menu is both active and
		// accepting input.
		base.Update ();
		if (IsActive && IsInput) {
			if (!IsCheckRankingError) {
				CheckRankingError ();
			}
		}
		if (!IsCheckAllMissionComplete) {
			CheckAllMissionComplete ();
		}
	}



	/// <summary>
	/// Created lazily with this view model as Parent so its SelectedMenuIndex setter can send
	/// notifications.
	/// </summary>
	public ViewReferenceData ViewReference {
		get { 
			if (viewReferenceData == null) {
				viewReferenceData = new ViewReferenceData (this);
			}
			return viewReferenceData;
		}
	}

	/// <summary>
	/// Keeps the index inside the visible window 0..ViewListMax-1 and moves TopIndex by the
	/// overflow instead. With ViewListMax 5, setting 7 adds 3 to TopIndex and stores 4. Setting -2
	/// subtracts 2 from TopIndex and stores 0. TopIndex itself is not bounded here.
	/// </summary>
	public int SelectedIndex {
		get {
			return selectedIndex;
		}
		set { 
			if (value < 0) {
				TopIndex += value;
				value = 0;
			}
			if (ViewListMax <= value) {
				TopIndex += value - (ViewListMax - 1);
				value = ViewListMax - 1;
			}

			selectedIndex = value;
			// The mission id is taken from the view list entry at the clamped index, then
			// OnPropertyMissionIndex is sent.
			SelectedMission.MissionId = MissionInfomationViewList [selectedIndex].Id;
			Subject.Notify (MenuEvent.OnPropertyMissionIndex, 0);
		}
	}

	public SelectedMission SelectedMission {
		get {
			if (selectedMission == null) {
				selectedMission = new SelectedMission ();
			}
			return selectedMission;
		}
		set {
			selectedMission = value;
		}
	}

	/// <summary>
	/// Set by panels when their hide animation state is reached.
	/// </summary>
	public bool IsEnterAnimeEnd {
		get;
		internal set;
	}

	/// <summary>
	/// Each of these setters changes one field of SelectedMission and then sends
	/// OnPropertySelectedMission so views redraw.
	/// </summary>
	public void SetSelectedMissionMissionId(int value) {
		SelectedMission.MissionId = value;
		Subject.Notify (MenuEvent.OnPropertySelectedMission, 0);  
	}

	public void SetSelectedMissionMissionPeriod(Periods value) {
		SelectedMission.MissionPeriod = value;
		Subject.Notify (MenuEvent.OnPropertySelectedMission, 0);  
	}

	public void SetSelectedMissionMissionDifficulty(Difficulties value) {
		SelectedMission.MissionDifficulty = value;
		Subject.Notify (MenuEvent.OnPropertySelectedMission, 0);  
	}

	/// <summary>
	/// Opens the period and difficulty selectors and deactivates the mission select menu, in that
	/// order.
	/// </summary>
	public void MissionSelectEnter(){
		Subject.Notify (MenuEvent.OnEventPeriodSelectOpen, 0);  
		Subject.Notify (MenuEvent.OnEventDifficultySelectOpen, 0);  
		Subject.Notify (MenuEvent.OnEventMissionSelectMenuNoActive, 0);  
	}

	/// <summary>
	/// Closes first, then returns the model to TopMenu.
	/// </summary>
	public void MissionSelectCancel(){
		Close ();

		ModelObject.SetMenuMode (OperationsHeadquartersMenu.TopMenu);
	}

	public void MissionStartEnter(){
		// The mission number is one-based: SelectedIndex 0 gives StartMissionNo 1.
		ModelObject.ViewModelReference.StartMissionNo = SelectedIndex + 1;

		Subject.Notify (MenuEvent.OnEventMissionStartNoActive, 0);  
		Subject.Notify (MenuEvent.OnEventDifficultySelectActive, 0);  
	}

	public void MissionStartCancel(){
		// Refreshes mission views before handing focus back, then re-enables input on this menu.
		Subject.Notify (MenuEvent.OnPropertyMissionViewReferenceData, 0);  

		Subject.Notify (MenuEvent.OnEventMissionStartNoActive, 0);  
		Subject.Notify (MenuEvent.OnEventDifficultySelectActive, 0);  
		IsInput = true;
	}

	/// <summary>
	/// 全ミッションクリアチェック
	/// </summary>
	private void CheckAllMissionComplete(){
		// Fires only after SystemManager is initialized, while its IsAllComplete flag is still
		// false and the achievement is unlocked. Setting that flag at the end keeps the window
		// from showing again even after Initialize clears the local flag.
		if (SystemManager.Instance.IsInitialized
			&& SystemManager.Instance.IsAllComplete == false
			&& SystemManager.Instance.AchivementManager.IsAchievement (Achievements.AllMissionComplete)) {
			// 実績解除
			IsCheckAllMissionComplete = true;

			// Input stays off until the window returns through OnEventGeneralWindowReturn.
			IsActive = false;
			IsInput = false;
			GeneralWindowViewModel.Message message = new GeneralWindowViewModel.Message ();
			message.Text = GetText ("GeneralWindow/Congratulation");
			message.ImageId = "Image/congratulation";

			Subject.Notify (MenuEvent.OnEventGeneralWindowOpen, message);
			Subject.Notify (MenuEvent.OnEventEnter, 0);

			SystemManager.Instance.IsAllComplete = true;
		}
	}

	/// <summary>
	/// ランキングエラーチェック
	/// </summary>
	private void CheckRankingError(){
		// Marked as checked before reading, so a failing result is also not re-examined until the
		// next Open.
		IsCheckRankingError = true;
		RankingErrorType error = SystemManager.Instance.RankingManager.RankingError;
		// Any value other than SUCSESS disables input and shows the ranking error window without
		// an image.
		if (error != RankingErrorType.SUCSESS) {
			IsActive = false;
			IsInput = false;

			GeneralWindowViewModel.Message message = new GeneralWindowViewModel.Message ();
			message.Text = GetText ("GeneralWindow/RankingSetError");
			message.ImageId = null;
			Subject.Notify (MenuEvent.OnEventGeneralWindowOpen, message);
		}else{
			Debug.Log ("isAll:" + SystemManager.Instance.IsAllComplete + "[" + SystemManager.Instance.AchivementManager.IsAchievement (Achievements.AllMissionComplete));
		}
	}

	private void TrainingLevelOpen(){
		// Walks quest levels 1 through 5. Each level still marked brandNew and different from the
		// stored OpenLevel is recorded, saved, and announced with the displayed number i + 1. For
		// example, level 2 shows 3. Several levels can each raise a window in one call, and
		// OpenLevel keeps the last one.
		for (int i = 1; i < 6; i++ ) {
			if (Singleton<SaveData>.Instance.GetQuestLevelState (i) == SaveData.QuestLevelStates.brandNew
				&& Singleton<SaveData>.Instance.OpenLevel != i ) {
				Singleton<SaveData>.Instance.OpenLevel = i;
				Singleton<SaveData>.Instance.SaveUser ();
				IsActive = false;
				IsInput = false;
				string text = string.Format (GetText ("QuestMenu/OpenLevel"),i+1);

				GeneralWindowViewModel.Message message = new GeneralWindowViewModel.Message ();
				message.Text = text;
				message.ImageId = null;

				Subject.Notify (MenuEvent.OnEventGeneralWindowOpen, message);
				Subject.Notify (MenuEvent.OnEventEnter, 0);
			}
		}
	}



	private IEnumerator WaitAnime() {

		// The scroll arrows are hidden for the rest of the transition.
		UpArrow.SetActive (false);
		DownArrow.SetActive (false);

		// Sends the selected entry as a one-based number, so index 0 is sent as 1.
		Subject.Notify (MenuEvent.OnEventOperationsHeadquartersMenuEnter, ViewReference.SelectedMenuIndex + 1);
		LineAnimeCount = 0;

		// Polls once per frame until every entry has reported its animation end. The mode is then
		// looked up by position in MenuTitle's keys, so MenuTitle order decides the destination.
		while (true) {
			if (IsLineAnimeStopAll) {
				OperationsHeadquartersMenu[] key = ViewReference.MenuTitle.Keys.ToArray ();
				ModelObject.SetMenuMode( key[ViewReference.SelectedMenuIndex] );
				Debug.Log ("SetMenuMode:" + key[ViewReference.SelectedMenuIndex]);
				yield break;
			}
			yield return null;
		}
	}
	/// <summary>
	/// ステージセレクトへ行くアニメ終わり待ち用
	/// </summary>
	/// <returns>The animation quest.</returns>
	private IEnumerator WaitAnimeQuest() {

		// Same wait as WaitAnime, but it sends no enter event and always switches to QuestMenu.
		UpArrow.SetActive (false);
		DownArrow.SetActive (false);

		LineAnimeCount = 0;

		while (true) {
			if (IsLineAnimeStopAll) {
				ModelObject.SetMenuMode(OperationsHeadquartersMenu.QuestMenu);
				yield break;
			}
			yield return null;
		}
	}
	/// <summary>
	/// アニメが止める数設定
	/// </summary>
	public bool IsLineAnimeStopAll {
		get {
			// True once SetAnimeStop has been called at least as many times as there are entries.
			// With 8 entries, the eighth call ends the wait, and extra calls keep it true.
			if( ViewReference.MenuTitle.Count <= LineAnimeCount ) {
				return true;
			}
			return false;
		}
	} 
	/// <summary>
	/// アニメが止める処理
	/// </summary>
	public void SetAnimeStop() {
		// Called by each panel's WaitAnimationEnd coroutine after its hide state is reached.
		LineAnimeCount++;
	}

	/// <summary>
	/// Holds the menu state shared with the panel views: entry titles and types, the cursor index,
	/// and the open and enter flags they redraw from.
	/// </summary>
	public class ViewReferenceData
	{
		/// <summary>
		/// Used only to send OnEventMoveCursor through the owning view model's Subject.
		/// </summary>
		private OperationsHeadquartersMenuViewModel Parent;

		public Dictionary<OperationsHeadquartersMenu, string> menuTitle;
		private List<OperationsHeadquartersMenu> menuType;
		public int selectedMenuIndex;
		public bool IsOpen;
		public bool IsEnter;

		public List<String> operationsMenu;

		private ViewReferenceData ()
		{

		}

		public ViewReferenceData (OperationsHeadquartersMenuViewModel parent)
		{
			Parent = parent;
		}

		public Dictionary<OperationsHeadquartersMenu, string> MenuTitle {
			get {
				if (menuTitle == null) {
					menuTitle = new Dictionary<OperationsHeadquartersMenu, string> ();
				}
				return menuTitle;
			}
			set {
				menuTitle = value; 
			}
		}	
		public List<OperationsHeadquartersMenu> MenuType {
			get {
				if (menuType == null) {
					menuType = new List<OperationsHeadquartersMenu> ();
				}
				return menuType;
			}
			set {
				menuType = value; 
			}
		}	


		public int SelectedMenuIndex {
			get { 
				return selectedMenuIndex;
			}
			// Wraps one step in either direction. With 8 entries, -1 becomes 7 and 8 becomes 0.
			// OnEventMoveCursor is sent only when the stored value actually changes.
			set {
				if (value < 0) {
					value = MenuTitle.Count - 1;
				}
				if (MenuTitle.Count <= value) {
					value = 0;
				}

				if (selectedMenuIndex != value) {
					Parent.Subject.Notify (MenuEvent.OnEventMoveCursor, 0); 
				}

				selectedMenuIndex = value;
			}
		}

		public OperationsHeadquartersMenu SelectedMenu{
			get {
				// Returns OperationsHeadquartersMenuFirst while no entries exist. Otherwise it
				// returns the key at SelectedMenuIndex in dictionary key order.
				OperationsHeadquartersMenu[] key = MenuTitle.Keys.ToArray ();
				if( key.Length == 0 ) {
					return OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst;
				}
				return key [SelectedMenuIndex];
			}
		}

		public List<string> OperationsMenu {
			get {
				// Created lazily as an empty list.
				if (operationsMenu == null) {
					operationsMenu = new List<string> (0);
				}
				return operationsMenu;
			}
		}
	}

	public enum MissionMenuMode
	{
		MissionSelect,
		RankingSelect
	}
}
