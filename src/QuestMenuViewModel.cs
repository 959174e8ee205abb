/*
 * Drives the quest rank selection menu. On open, it rebuilds six rank entries from hard-coded
 * QuestMenu data and localized texts. It counts visible and cleared quests per rank from the quest
 * master, promotes ranks from locked to brandNew in SaveData, and lists only ranks whose previous
 * rank is not locked. Up and down input moves SelectedQuestMenuIndex with wraparound, keeps
 * ScrollList in step and notifies the views; Enter stores the rank in the static selectIndex, so
 * the next Open returns to it. Opening also checks whether all clear and medal marks are earned,
 * to award weapon 7002 once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト情報
/// </summary>
public class QuestInfomation
{
	/// <summary>
	/// クエストのID
	/// </summary>
	public int Id;
	/// <summary>
	/// クエスト難易度
	/// </summary>
	public int Rank;
	/// <summary>
	/// クエストのタイトル名
	/// </summary>
	public string QuestTitle;
	/// <summary>
	/// クエストの説明
	/// </summary>
	public string Description;
	/// <summary>
	/// クエストの解放状態
	/// </summary>
	public SaveData.QuestLevelStates State;
	/// <summary>
	/// クエストを開けたときに入手できる武器のID
	/// </summary>
	public int GetWeaponID;
	/// <summary>
	/// クエストを開けたときに入手できる武器の名前
	/// </summary>
	public string GetWeaponText;
	/// <summary>
	/// 解放条件　帯
	/// </summary>
	public bool ReleaseCheckMark01;
	/// <summary>
	/// 解放条件　レベル
	/// </summary>
	public bool ReleaseCheckMark02;
	/// <summary>
	/// 解放条件　帯解放に必要なものの説明
	/// </summary>
	public string ReleaseText01;
	/// <summary>
	/// 解放条件　レベル解放に必要なものの説明
	/// </summary>
	public string ReleaseText02;
}
/// <summary>
/// Seed data for one rank; QuestMenuTitle holds a text key that is run through GetText when the
/// entry is built.
/// </summary>
public struct QuestMenu
{
	public int Id;
	/// <summary>
	/// クエスト難易度
	/// </summary>
	public int Rank;
	/// <summary>
	/// クエストのタイトル名
	/// </summary>
	public string QuestMenuTitle;
	/// <summary>
	/// クエストの解放状態
	/// </summary>
	public SaveData.QuestLevelStates State;
	/// <summary>
	/// クエストを開けたときに入手できる武器のID
	/// </summary>
	public int GetWeaponID;

	public QuestMenu(int id, int rank, string title, SaveData.QuestLevelStates state, int getWeaponID)
	{
		this.Id = id;
		this.Rank = rank;
		this.QuestMenuTitle = title;
		this.State = state;
		this.GetWeaponID = getWeaponID;
	}
}
/// <summary>
/// クエスト選択メニューの情報
/// </summary>
public class QuestMenuViewModel :ViewModelBase
{
	#region インスペクタ設定
	/// <summary>
	/// GeneralMenuListのスクロールリスト
	/// </summary>
	[SerializeField]
	private ScrollList ScrollList;
	/// <summary>
	/// 表示を上に動かすやつ
	/// </summary>
	[SerializeField]
	private GameObject UpArrow;
	/// <summary>
	/// ↑と同じ
	/// </summary>
	[SerializeField]
	private GameObject DownArrow;
	/// <summary>
	/// Used only in Open to switch the header to the training text.
	/// </summary>
	[SerializeField]
	private HeaderPanelViewModel headerPanelViewModel;
	/// <summary>
	/// 一度に表示する最大値
	/// </summary>
	[SerializeField]
	private int viewListMax;
	#endregion インスペクタ設定

	#region 静的参照
	/// <summary>
	/// 元のページに戻る用の数値を作る
	/// </summary>
	public static int selectIndex = -1;
	/// <summary>
	/// クエストの難易度かクエスト名のページに戻る
	/// </summary>
	public static int oldSelectIndex = -1;
	#endregion 静的参照

	#region メンバ変数
	/// <summary>
	/// クエスト毎の情報
	/// </summary>
	private List<QuestInfomation> questInfomationViewList;
	/// <summary>
	/// 表示するリストの一番上の値
	/// </summary>
	private int topIndex;
	/// <summary>
	/// クエストのメニューデータ
	/// </summary>
	private QuestMenu[] questMenuData;
	/// <summary>
	/// 現在選択されているクエスト
	/// </summary>
	private int selectedIndex;
	/// <summary>
	/// 各Viewで参照するクエストメニュー
	/// </summary>
	private ViewReferenceData viewReferenceData;
	#endregion メンバ変数

	#region ViewReference
	/// <summary>
	/// 各Viewで参照するクエストメニューの情報
	/// </summary>
	public class ViewReferenceData
	{
		#region Member
		/// <summary>
		/// 親オブジェクト
		/// </summary>
		private QuestMenuViewModel Parent;

		/// <summary>
		/// 選択された情報のID
		/// </summary>
		public int Id;
		/// <summary>
		/// 選択された情報の難易度
		/// </summary>
		public int Rank;
		/// <summary>
		/// 選択された情報のステージ数
		/// </summary>
		public int Stage;
		/// <summary>
		/// 現在開いているメニュー　難易度選択OR詳細選択
		/// </summary>
		private QuestMenuMode menuMode;
		/// <summary>
		/// クエストのリスト
		/// </summary>
		public List<QuestInfomation> questInfomationList;
		/// <summary>
		/// 選択されているリストのIndex
		/// </summary>
		private int selectedQuestMenuIndex;
		/// <summary>
		/// クリアしているか
		/// </summary>
		public bool IsClear;
		/// <summary>
		/// レベル達成度とランク達成度
		/// </summary>
		public string[] ProgressText = new string[2];
		#endregion Member

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private ViewReferenceData() { }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name='parent'></param>
		public ViewReferenceData(QuestMenuViewModel parent)
		{
			// The parent is kept so SelectedQuestMenuIndex can raise events through the view
			// model's Subject.
			Parent = parent;
		}
		/// <summary>
		/// 現在開いているメニュー　難易度選択OR詳細選択
		/// </summary>
		public QuestMenuMode MenuMode
		{
			get
			{
				return menuMode;
			}
			set
			{
				menuMode = value;
			}
		}
		/// <summary>
		/// クエストのリスト
		/// </summary>
		public List<QuestInfomation> QuestInfomationList
		{
			get
			{
				if (questInfomationList == null)
				{
					// Created empty on first use, so views never read a null list.
					questInfomationList = new List<QuestInfomation>(0);
				}
				return questInfomationList;
			}
		}
		/// <summary>
		/// 選択されているリストのIndex
		/// </summary>
		public int SelectedQuestMenuIndex
		{
			get
			{
				return selectedQuestMenuIndex;
			}
			set
			{
				// Wraps around: with 4 entries, -1 becomes 3 and 4 becomes 0. With an empty list,
				// -1 turns into Count - 1 = -1 and is stored as-is.
				if (value < 0)
				{
					value = QuestInfomationList.Count - 1;
				}

				if (QuestInfomationList.Count <= value)
				{
					value = 0;
				}

				if (selectedQuestMenuIndex != value)
				{
					// Raised only when the index actually changes, and before the new value is
					// stored.
					Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
				}

				selectedQuestMenuIndex = value;
			}
		}

		/// <summary>
		/// カーソルのIndexを参照して、難易度の詳細画面で参照したい情報に変更する
		/// </summary>
		public bool IsEnter
		{
			get;	
			internal set;
		}

		/// <summary>
		/// クエストを選択した時に開く
		/// </summary>
		public bool IsOpen
		{
			// Set true by Open and false by Close.
			get;	
			internal set;
		}
	}
	#endregion　ViewReference

	#region プロパティ
	/// <summary>
	/// 表示フラグ
	/// </summary>
	protected sealed override bool IsView
	{
		get
		{
			return isView;
		}
		set
		{
			// Hides by alpha rather than deactivating the GameObject, so the object needs a
			// CanvasGroup component.
			if(value == true)
				GetComponent<CanvasGroup>().alpha = 1.0f;
			else
				GetComponent<CanvasGroup>().alpha = 0.0f;

			isView = value;
		}
	}
	/// <summary>
	/// 表示するリストの最大値
	/// </summary>
	public int ViewListMax
	{
		get { return this.viewListMax; }
		set { this.viewListMax = value; }
	}
	/// <summary>
	/// 表示するクエストのリスト
	/// </summary>
	public List<QuestInfomation> QuestInfomationViewList
	{
		get
		{
			if(this.questInfomationViewList == null)
			{
				// Filled on first access with ViewListMax blank entries; changing ViewListMax
				// later does not resize it.
				this.questInfomationViewList = new List<QuestInfomation>(this.ViewListMax);
				for(int i = 0; i < this.ViewListMax; i++)
				{
					this.questInfomationViewList.Add(new QuestInfomation());
				}
			}

			return this.questInfomationViewList;
		}
		// Assignments are discarded, so the list can't be replaced from outside.
		set { }
	}
	/// <summary>
	/// 表示するリストの最上段リストが何番目か
	/// </summary>
	public int TopIndex
	{
		get { return this.topIndex; }
		set { this.topIndex = value; }
	}

	/// <summary>
	/// テキスト更新処理
	/// </summary>
	/// <param name="index">インデックス</param>
	private void SetQuestInfomationViewList(int index)
	{
		if(index < 0)
		{
			index = 0;
		}

		if(this.ViewReference.QuestInfomationList.Count <= index)
		{
			index = this.ViewReference.QuestInfomationList.Count - 1;
		}
	}

	/// <summary>
	/// クローズ時のテキスト
	/// </summary>
	public string ClosedText
	{
		get
		{
			// QuestRankTextView shows this for locked ranks.
			return this.GetText("QuestMenu/ClosedLevel");
		}
	}

	/// <summary>
	/// クエストのデータを初期化する
	/// </summary>
	private void InitializeQuestInfomationList()
	{
		// Format strings: QuestRankProgressImageView fills slot 0 with a one-based rank number and
		// shows slot 1 as-is.
		ViewReference.ProgressText[0] = this.GetText("QuestMenu/LevelClearGage");
		ViewReference.ProgressText[1] = this.GetText("QuestMenu/CompleatClearGage");

		// データを整理
		questMenuData = new QuestMenu[]
			{
				new QuestMenu(1001,0,"QuestMenu/Level1",Singleton<SaveData>.Instance.GetQuestLevelState(0),1002),
				new QuestMenu(2001,1,"QuestMenu/Level2",Singleton<SaveData>.Instance.GetQuestLevelState(1),8004),
				new QuestMenu(3001,2,"QuestMenu/Level3",Singleton<SaveData>.Instance.GetQuestLevelState(2),8006),
				new QuestMenu(4001,3,"QuestMenu/Level4",Singleton<SaveData>.Instance.GetQuestLevelState(3),8007),
				new QuestMenu(5001,4,"QuestMenu/Level5",Singleton<SaveData>.Instance.GetQuestLevelState(4),8008),
				new QuestMenu(6001,5,"QuestMenu/Level6",Singleton<SaveData>.Instance.GetQuestLevelState(5),8009),
			};
		// Cleared first because this runs on every Open and on OnEventQuestMenuReturn; otherwise
		// entries would pile up.
		ViewReference.QuestInfomationList.Clear();

		//解放条件初期化
		List<QuestInfomation> totalQuestInfomationList = new List<QuestInfomation>();
		// Receive one count per finished rank: the first counts visible quests, the second counts
		// quests that are both visible and cleared.
		List<int> rankNormalClearCount = new List<int>();
		List<int> rankBossClearCount = new List<int>();
		int normalCunt = 0;
		int bossCunt = 0;
		int oldRank = 0;

		//クリア数を取得
		foreach (QuestInformationMasterRecord cMasterData in ModelObject.QuestInformationMaster)
		{
			QuestInfo info = new QuestInfo();
			info.Id = cMasterData.ID;
			info.Rank = cMasterData.Rank;
			info.IsView = cMasterData.IsView;
			info.IsClear = Singleton<SaveData>.Instance.IsQuestCleared(cMasterData.ID);

			// Counts are appended only when the rank changes, so the master must be grouped by
			// rank, and the last rank's totals are never appended. For ranks 0,0,1 with both
			// rank-0 quests visible and one cleared, the first rank-1 record appends 2 and 1. If
			// the first record's rank isn't 0, a 0/0 pair is appended first.
			if (info.Rank != oldRank)
			{
				rankNormalClearCount.Add(normalCunt);
				rankBossClearCount.Add(bossCunt);
				normalCunt = 0;
				bossCunt = 0;
			}
			oldRank = info.Rank;


			if (info.IsView)
				normalCunt++;
			if (info.IsClear && info.IsView)
				bossCunt++;
		}

		foreach (QuestMenu data in questMenuData)
		{
			QuestInfomation questInfomation = new QuestInfomation();
			questInfomation.Id                  = data.Id                   ;
			questInfomation.Rank                = data.Rank                 ;
			// Text keys derive from the title key: "QuestMenu/Level2" also yields
			// "QuestMenu/Level2_Description" and the two "_ReleaseConditionsNN" keys.
			questInfomation.QuestTitle          = GetText(data.QuestMenuTitle);
			questInfomation.Description         = GetText(data.QuestMenuTitle + "_Description");
			questInfomation.ReleaseText01       = GetText(data.QuestMenuTitle + "_ReleaseConditions01");
			questInfomation.ReleaseText02       = GetText(data.QuestMenuTitle + "_ReleaseConditions02");
			questInfomation.State               = data.State                ;
			questInfomation.GetWeaponID         = data.GetWeaponID          ;
			// The weapon name key embeds the ID, e.g. "Weapon/8004/Name".
			questInfomation.GetWeaponText       = GetText("QuestMenu/GetWeapon")+GetText("Weapon/" + data.GetWeaponID + "/Name");

			// Only the first-rank entry is listed unconditionally; later ones are decided in the
			// loop below.
			if (questInfomation.Rank == questMenuData[0].Rank)
			{
				ViewReference.QuestInfomationList.Add(questInfomation);
			}
			totalQuestInfomationList.Add(questInfomation);
		}

		// Entry i is judged by rank i-1's counts. The count lists must therefore hold at least
		// five items, meaning the master must contain ranks 0 through 5; otherwise the indexing
		// throws.
		for (int i = 1; i < totalQuestInfomationList.Count; i++)
		{
			totalQuestInfomationList[i].ReleaseCheckMark01 = false;
			totalQuestInfomationList[i].ReleaseCheckMark02 = false;

			// Mark 01 depends on mission 6 of a difficulty: Easy for entry 1, Normal for entries
			// 2–3, Hard for entries 4–5.
			switch (i)
			{
			case 1:
				if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Easy, 6))
				{
					totalQuestInfomationList[i].ReleaseCheckMark01 = true;
				}
				break;
			case 2:
			case 3:
				if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Normal, 6))
				{
					totalQuestInfomationList[i].ReleaseCheckMark01 = true;
				}
				break;
			case 4:
			case 5:
				if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hard, 6))
				{
					totalQuestInfomationList[i].ReleaseCheckMark01 = true;
				}
				break;
			}

			// When every visible quest of the previous rank is cleared, mark 02 is set. If the
			// matching mission is also cleared, a still-locked rank becomes brandNew. Example: 10
			// of 10 cleared in rank 0 plus Easy mission 6 unlocks rank 1. Ranks already past
			// locked are not touched.
			if (rankBossClearCount[i - 1] == rankNormalClearCount[i - 1])
			{
				totalQuestInfomationList[i].ReleaseCheckMark02 = true;

				switch (i)
				{
				case 1:
					if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Easy, 6))
					{
						if (Singleton<SaveData>.Instance.GetQuestLevelState(totalQuestInfomationList[i].Rank) == SaveData.QuestLevelStates.locked)
						{
							Singleton<SaveData>.Instance.SetQuestLevelState(totalQuestInfomationList[i].Rank, SaveData.QuestLevelStates.brandNew);
						}
					}
					break;
				case 2:
				case 3:
					if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Normal, 6))
					{
						if (Singleton<SaveData>.Instance.GetQuestLevelState(totalQuestInfomationList[i].Rank) == SaveData.QuestLevelStates.locked)
						{
							Singleton<SaveData>.Instance.SetQuestLevelState(totalQuestInfomationList[i].Rank, SaveData.QuestLevelStates.brandNew);
						}
					}
					break;
				case 4:
				case 5:
					if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hard, 6))
					{
						if (Singleton<SaveData>.Instance.GetQuestLevelState(totalQuestInfomationList[i].Rank) == SaveData.QuestLevelStates.locked)
						{
							Singleton<SaveData>.Instance.SetQuestLevelState(totalQuestInfomationList[i].Rank, SaveData.QuestLevelStates.brandNew);
						}
					}
					break;
				}
			}

			// This checks rank i-1's state, which iteration i-1 may have just unlocked, so unlocks
			// cascade in one pass. The first still-locked rank after an open one is listed too.
			// With ranks 0–1 open and 2 locked, entries 0, 1 and 2 are listed but 3 is not.
			if (Singleton<SaveData>.Instance.GetQuestLevelState(totalQuestInfomationList[i-1].Rank) != SaveData.QuestLevelStates.locked)
			{
				ViewReference.QuestInfomationList.Add(totalQuestInfomationList[i]);
			}
		}
	}

	public bool IsEnterAnimeEnd { get; internal set; }

	#endregion プロパティ

	#region メソッド
	/// <summary>
	/// プロパティメニューを開く
	/// </summary>
	protected sealed override void Open()
	{
		IsActive = true;
		IsView = true;
		IsInput = true;
		
		headerPanelViewModel.SetHeaderText_Training();

		ViewReference.IsOpen = true;
		// The list must be rebuilt before the index is set, because the SelectedQuestMenuIndex
		// setter clamps against its Count.
		InitializeViewReference();
		// A stored selectIndex wins; otherwise the TopIndex saved by the last Close is used.
		if(selectIndex != -1)
		{
			ViewReference.SelectedQuestMenuIndex = selectIndex;
			this.ScrollList.ListSetup(selectIndex);
			SetQuestInfomationViewList(selectIndex);
		}
		else
		{
			ViewReference.SelectedQuestMenuIndex = TopIndex;
			this.ScrollList.ListSetup(TopIndex);
			SetQuestInfomationViewList(TopIndex);
		}

		// Both scroll arrows start hidden on every Open.
		UpArrow.SetActive(false);
		DownArrow.SetActive(false);

		return;
	}

	/// <summary>
	/// プロパティメニューを閉じる
	/// </summary>
	protected sealed override void Close()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;

		ViewReference.IsOpen = false;
		// Saves the scroll position, which the next Open reuses when selectIndex is still -1.
		TopIndex = this.ScrollList.ViewTopIndex;

		return;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected sealed override void Initialize()
	{
		IsActive = false;
		IsView = false;
	}

	#region ViewReference
	/// <summary>
	/// ViewReferenceの項目を初期化する
	/// </summary>
	private void InitializeViewReference()
	{
		if(-1 == selectIndex)
		{
			// Runs only before any rank was entered; it reads slot 0 of QuestInfomationViewList,
			// so ViewListMax must be at least 1.
			SelectedIndex = 0;
		}

		InitializeQuestInfomationList();

		// The scroll list length follows the number of listed ranks, which varies with unlock
		// progress.
		ScrollList.SetListMax(ViewReference.QuestInfomationList.Count);

		Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
	}

	/// <summary>
	/// QuestMissionMenuIndex
	/// プロパティ
	/// </summary>
	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		set
		{
			// Clamps to 0..ViewListMax-1 and moves TopIndex by the overflow. With ViewListMax 5
			// and TopIndex 0, setting 6 gives TopIndex 2 and index 4. Setting -2 gives TopIndex
			// -2, with no lower bound, and index 0.
			if(value < 0)
			{
				TopIndex = TopIndex + value;
				value = 0;
			}
			if(ViewListMax <= value)
			{
				TopIndex = TopIndex + (value - (ViewListMax - 1));
				value = ViewListMax - 1;
			}
			selectedIndex = value;
			ViewReference.Id = QuestInfomationViewList[selectedIndex].Id;
			ViewReference.Rank = QuestInfomationViewList[selectedIndex].Rank;
			Subject.Notify(MenuEvent.OnPropertyMissionIndex, 0);
		}
	}
	/// <summary>
	/// ViewReference
	/// </summary>
	public ViewReferenceData ViewReference
	{
		get
		{
			if (viewReferenceData == null)
			{
				// Created lazily with this view model as parent, so it exists before any view or
				// Open reads it.
				viewReferenceData = new ViewReferenceData(this);
			}
			return viewReferenceData;
		}
	}
	#endregion ViewReference
	#region Notify
	/// <summary>
	/// 通知
	/// </summary>
	/// <param name="eventType">イベントタイプ</param>
	/// <param name="data">データ</param>
	public sealed override void OnNotify(MenuEvent eventType, object data )
	{
		switch ( eventType )
		{
		#region 開閉
		case MenuEvent.OnEventQuestMenuOpen:
			Open();
			// Runs after Open has rebuilt the list and may open a reward window that disables
			// input.
			TrainingCompleat();
			Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			break;
		case MenuEvent.OnEventQuestMenuClose:
			Close();
			break;
		case MenuEvent.OnEventQuestMenuReturn:
			// Rebuilds the entries and save states without touching the selection or open state.
			InitializeQuestInfomationList();
			break;
		case MenuEvent.OnEventQuestMenuActive:
			// Returning to active always resets the mode to rank selection.
			ViewReference.MenuMode = QuestMenuMode.RankSelect;
			IsActive = true;
			IsInput = true;
			break;
		case MenuEvent.OnEventQuestMenuNoActive:
			IsActive = false;
			IsInput = false;
			break;
		#endregion
			
		#region 移動
		case MenuEvent.OnInputDownUp:
		case MenuEvent.OnInputTriggerUp:
			if(IsActive && IsInput)
			{
				// The setter applies wraparound; ScrollList and the views are updated with the
				// wrapped value.
				ViewReference.SelectedQuestMenuIndex --;
				ScrollList.SetSelectedIndex(ViewReference.SelectedQuestMenuIndex);
				SetQuestInfomationViewList(ViewReference.SelectedQuestMenuIndex);
				Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;
		case MenuEvent.OnInputDownDown:
		case MenuEvent.OnInputTriggerDown:
			if(IsActive && IsInput)
			{
				ViewReference.SelectedQuestMenuIndex ++;
				ScrollList.SetSelectedIndex(ViewReference.SelectedQuestMenuIndex);
				SetQuestInfomationViewList(ViewReference.SelectedQuestMenuIndex);
				Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;
		case MenuEvent.OnInputDownEnter:
			if(IsActive && IsInput)
			{
				//ロックされていたら弾く
				if (Singleton<SaveData>.Instance.GetQuestLevelState(ViewReference.QuestInfomationList[ViewReference.SelectedQuestMenuIndex].Rank) == SaveData.QuestLevelStates.locked)
				{
					return;
				}
				ViewReference.MenuMode = QuestMenuMode.QuestSelect;
				// Static, so the chosen rank survives Close and is restored on the next Open.
				selectIndex = ViewReference.SelectedQuestMenuIndex;
				Close();
				Subject.Notify(MenuEvent.OnEventQuestSelectMenuOpen, ViewReference.MenuMode );
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0 );
				Subject.Notify(MenuEvent.OnEventEnter, 0 );
			}
			break;
		case MenuEvent.OnInputDownCancel:
			if(IsActive && IsInput)
			{
				Close();
				// Cancel leaves selectIndex as it is, so reopening still lands on the last entered
				// rank.
				ModelObject.SetMenuMode( OperationsHeadquartersMenu.TopMenu );
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0 );
				Subject.Notify(MenuEvent.OnEventCancel, 0 );
			}
			break;
		#endregion

		case MenuEvent.OnEventGeneralWindowReturn:
				// Re-enables input after a general window, such as the reward message, has been
				// dismissed.
				IsActive = true;
				IsInput = true;
			break;
		}
	}

	private void TrainingLevelOpen()
	{
		foreach (QuestInfomation list in ViewReference.QuestInfomationList)
		{
			if (list.Rank == 0)
			{
				return;
			}
			//ロックから解除状態で未開放なら通知
			if (Singleton<SaveData>.Instance.GetQuestLevelState(list.Rank) == SaveData.QuestLevelStates.brandNew)
			{
				// OpenLevel records the rank last announced and is saved at once, so the same
				// brandNew rank isn't announced twice.
				if (Singleton<SaveData>.Instance.OpenLevel != list.Rank)
				{
					Singleton<SaveData>.Instance.OpenLevel = list.Rank;
					Singleton<SaveData>.Instance.SaveUser();
					IsActive = false;
					IsInput = false;
					// The message shows a one-based rank: Rank 2 appears as 3.
					string str = string.Format(GetText("QuestMenu/OpenLevel"), list.Rank + 1);
					GeneralWindowViewModel.Message message = new GeneralWindowViewModel.Message() { Text = str, ImageId = null };
					Subject.Notify(MenuEvent.OnEventGeneralWindowOpen, message);
					Subject.Notify(MenuEvent.OnEventEnter, 0);

				}
			}
		}
	}
	/// <summary>
	/// クエストランクを全てクリアしたら通知
	/// </summary>
	private void TrainingCompleat()
	{
		// Counts one mark each for clear, weapon medal and armor medal over every master record.
		int count = 0;

		//クリア数を取得
		foreach (QuestInformationMasterRecord cMasterData in ModelObject.QuestInformationMaster)
		{
			QuestInfo info = new QuestInfo();
			info.IsClear = Singleton<SaveData>.Instance.IsQuestCleared(cMasterData.ID);
			info.IsWeaponMedal = Singleton<SaveData>.Instance.IsWeaponMedalCleared(cMasterData.ID);
			info.IsArmorMedal = Singleton<SaveData>.Instance.IsAromrMedalCleared(cMasterData.ID);
			if (info.IsClear)
				count++;
			if (info.IsWeaponMedal)
				count++;
			if (info.IsArmorMedal)
				count++;
		}

		// Requires exactly 180, the same total the Complete progress bar uses as its denominator.
		if (count == 180)
		{
			// Once weapon 7002 is no longer Locked, the reward and message are skipped, so they
			// happen only once.
			if (Singleton<SaveData>.Instance.GetWeaponState(7002) != SaveData.WeaponStates.Locked)
			{
				return;
			}
			// Input stays off until OnEventGeneralWindowReturn turns it back on.
			IsActive = false;
			IsInput = false;
			string str = string.Format(GetText("GeneralWindow/TrainingCompleat"), GetText("Weapon/" + 7002 + "/Name"));
			Singleton<SaveData>.Instance.GiveWeapon(7002);
			// Saves immediately after granting, so the weapon persists even if the menu is left
			// right away.
			Singleton<SaveData>.Instance.SaveUser();
			GeneralWindowViewModel.Message message = new GeneralWindowViewModel.Message() { Text = str, ImageId = null };
			Subject.Notify(MenuEvent.OnEventGeneralWindowOpen, message);
			Subject.Notify(MenuEvent.OnEventEnter, 0);
		}
	}
	#endregion	
	#endregion メソッド
}
