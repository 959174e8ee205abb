/*
 * Runs a loading screen. When told to open, it builds shuffled lists of item tips and interlude
 * panels from the item information master and shows the panel through its CanvasGroup alpha. Each
 * frame it picks which tip and which interlude to show from the model's load progress value.
 * OnNotify handles open, close and progress-change events, and every change to the shared
 * ViewReference data is announced with Subject.Notify(OnPropertyViewModelReferenceData) so
 * listeners can re-read it. Update drives two animators the same way: it fires a Close trigger
 * once per entry, waits for the hide state, copies an entry's image and text, notifies, then fires
 * Open. Update expects the lists that InitializeViewReference builds during Open.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ロード画面ビューモデルクラス
/// </summary>
public class LoadingScreenViewModel : ViewModelBase
{
	// ゲームオブジェクト参照定義

	// 幕間演出アニメーター参照
	[SerializeField] Animator InterludeAnime = default;
	// アイテム解説演出アニメーター参照
	[SerializeField] Animator ItemInfomationAnime = default;

	// アニメーション情報保持
	AnimatorStateInfo stateInfo;
	// 表示データ参照
	ViewReferenceData viewReferenceData = null;


	/// <summary>
	/// ランダム取得する幕間情報数
	/// </summary>
    [SerializeField, Tooltip("ランダム取得する幕間情報数")]
	int InterludeTakeMax = 3;

	/// <summary>
	/// ランダム取得するアイテム情報数
	/// </summary>
    [SerializeField, Tooltip("ランダム取得するアイテム情報数")]
	int ItemTakeMax = 2;


	/// <summary>
	/// 処理表示フラグ
	/// </summary>
	/// <value><c>true</c> if is view; otherwise, <c>false</c>.</value>
	protected override bool IsView
	{
		// Visibility changes only the alpha, so the GameObject stays active and Update keeps
		// running while hidden; a CanvasGroup must be on the same GameObject.
		set
		{
            if (value)
            {
				// 表示する
				GetComponent<CanvasGroup>().alpha = 1.0f;
			}
			else
			{
				// 非表示にする
				GetComponent<CanvasGroup>().alpha = 0.0f;
            }
			isView = value;
		}
		get
		{
			return isView;
		}
	}

	/// <summary>
	/// 通知受信
	/// </summary>
	/// <param name="eventType">通知イベント種別</param>
	/// <param name="data">引数</param>
	public override void OnNotify(MenuEvent eventType, object data)
	{
		switch (eventType)
		{
			case MenuEvent.OnEventLoadingScreenOpen:
				// ロード画面表示処理
				Open();
				// Announces the data again after the panel is visible; InitializeViewReference
				// already sent one notification before IsView was set.
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				break;

			case MenuEvent.OnEventLoadingScreenClose:
				// ロード画面非表示処理
				Close();
				break;

			case MenuEvent.OnPropertyModelReferenceData:
				// データ読み込み状況変動
				ViewReference.Denominator = this.ModelObject.ViewModelReference.LoadFileDenominator;
				ViewReference.Molecule = this.ModelObject.ViewModelReference.LoadFileMolecule;
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				break;

			default:
				break;
		}
	}


	//----------------------------------
	// プライベートメンバー
	//----------------------------------

	/// <summary>
	/// ロード画面の表示
	/// </summary>
	protected override void Open()
	{
		// 表示データの設定
		this.InitializeViewReference();
		// 表示ステータスを「表示」にする
		this.IsView = true;
	}

	/// <summary>
	/// ロード画面の非表示
	/// </summary>
	protected override void Close()
	{
		// 表示ステータスを「非表示」にする
		this.IsView = false;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		// レイヤの初期化
		this.IsView = false;
	}

	/// <summary>
	/// データ検査
	/// </summary>
	protected override void Update()
    {
        base.Update();

        // In quest mode the tip index is not driven by progress, and the current entry is reshown
        // whenever the item animator is back in its hide state.
        if (!QuestSelectMenuViewModel.questFlag)
        {
            // Molecule is split at 25, 50 and 75: for example 60 gives index 2. At 100 or more no
            // branch matches and the previous index is kept.
            if (ModelObject.ViewModelReference.LoadFileMolecule < 25.0f)
            {
                ViewReference.ItemListIndex = 0;
            }
            else if (ModelObject.ViewModelReference.LoadFileMolecule >= 25.0f && ModelObject.ViewModelReference.LoadFileMolecule < 50.0f)
            {
                ViewReference.ItemListIndex = 1;
            }
            else if (ModelObject.ViewModelReference.LoadFileMolecule >= 50.0f && ModelObject.ViewModelReference.LoadFileMolecule < 75.0f)
            {
                ViewReference.ItemListIndex = 2;
            }
            else if (ModelObject.ViewModelReference.LoadFileMolecule >= 75.0f && ModelObject.ViewModelReference.LoadFileMolecule < 100.0f)
            {
                ViewReference.ItemListIndex = 3;
            }

            // one marks that this entry has already fired its Close trigger. Entries start false,
            // so each one closes the panel only once per list build, when progress first reaches
            // its band.
            if (!ViewReference.ItemInfomationList[ViewReference.ItemListIndex].one)
            {
                ViewReference.ItemInfomationList[ViewReference.ItemListIndex].one = true;
                ItemInfomationAnime.SetTrigger("Close");
            }

            // Checked on layer 0 every frame, so this block runs again on each frame the animator
            // stays in the hide state.
            stateInfo = ItemInfomationAnime.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.IsName("LoadingScreenItemInfoHide"))
            {
                // The index is advanced and wrapped before copying, so the entry shown is the one
                // after the band's. For example, at progress 30 with 2 entries, index 1 becomes 2,
                // wraps to 0, and entry 0 is shown. The next frame's band step sets the index
                // again.
                ViewReference.ItemListIndex++;

                // 最大値超えたら0に戻す
                if (ViewReference.ItemInfomationList.Count <= ViewReference.ItemListIndex)
                {
                    ViewReference.ItemListIndex = 0;
                }

                ViewReference.ItemImageID = ViewReference.ItemInfomationList[ViewReference.ItemListIndex].ItemImageID;
                ViewReference.ItemInformationText = ViewReference.ItemInfomationList[ViewReference.ItemListIndex].ItemInformationText;
                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                // Notify comes before the Open trigger so the new text and image are already in
                // place as the panel animates in.
                ItemInfomationAnime.SetTrigger("Open");
            }
        }
        else
        {
            stateInfo = ItemInfomationAnime.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.IsName("LoadingScreenItemInfoHide"))
            {
                // Quest mode keeps ItemListIndex as set during initialization (0), so the same
                // entry is copied each time.
                ViewReference.ItemImageID = ViewReference.ItemInfomationList[ViewReference.ItemListIndex].ItemImageID;
                ViewReference.ItemInformationText = ViewReference.ItemInfomationList[ViewReference.ItemListIndex].ItemInformationText;
                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                ItemInfomationAnime.SetTrigger("Open");
            }
        }

        // The interlude index comes from progress only for 2 or 3 entries; any other count leaves
        // the index unchanged.
        switch (ViewReference.InterludeList.Count)
        {
            case 2:
                // Two entries split at 50: progress 40 gives index 0.
                if (ModelObject.ViewModelReference.LoadFileMolecule < 50.0f)
                {
                    ViewReference.InterludeListIndex = 0;
                }
                else
                {
                    ViewReference.InterludeListIndex = 1;
                }
                break;
            case 3:
                // Three entries split at 33 and 66: progress 40 gives index 1. At 100 or more the
                // previous index is kept.
                if (ModelObject.ViewModelReference.LoadFileMolecule < 33.0f)
                {
                    ViewReference.InterludeListIndex = 0;
                }
                else if ((ModelObject.ViewModelReference.LoadFileMolecule >= 33.0f) && (ModelObject.ViewModelReference.LoadFileMolecule < 66.0f))
                {
                    ViewReference.InterludeListIndex = 1;
                }
                else if ((ModelObject.ViewModelReference.LoadFileMolecule >= 66.0f) && (ModelObject.ViewModelReference.LoadFileMolecule < 100.0f))
                {
                    ViewReference.InterludeListIndex = 2;
                }
                break;
        }

        // Same one-shot Close pattern as the item tips, using the interlude entry's flag.
        if (!ViewReference.InterludeList[ViewReference.InterludeListIndex].one)
        {
            ViewReference.InterludeList[ViewReference.InterludeListIndex].one = true;
            InterludeAnime.SetTrigger("Close");
        }

        stateInfo = InterludeAnime.GetCurrentAnimatorStateInfo(0);
        // The count check keeps the copy inside the list.
        if (stateInfo.IsName("LoadingScreenInterludeHide") && ViewReference.InterludeList.Count > ViewReference.InterludeListIndex)
        {
            // This replaces the mission description and image that InitializeViewReference put
            // into the interlude fields.
            ViewReference.InterludeImageID = ViewReference.InterludeList[ViewReference.InterludeListIndex].ItemImageID;
            ViewReference.InterludeTitle = ViewReference.InterludeList[ViewReference.InterludeListIndex].ItemInformationName;
            ViewReference.InterludeDescription = ViewReference.InterludeList[ViewReference.InterludeListIndex].ItemInformationText;
            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
            InterludeAnime.SetTrigger("Open");
        }
	}

	/// <summary>
	/// 表示データ参照
	/// </summary>
	/// <value>The view reference.</value>
	public ViewReferenceData ViewReference
	{
		get
		{
			// 表示データ参照がnullだったらインスタンス生成
			if (viewReferenceData == null)
			{
				// Created on first access, so callers never see null.
				viewReferenceData = new ViewReferenceData();
			}
			return viewReferenceData;
		}
	}

	/// <summary>
	/// 表示データ初期化
	/// </summary>
	void InitializeViewReference()
	{
        // アイテム解説情報リスト初期化
        if (ViewReference.ItemInfomationList == null)
        {
            ViewReference.ItemInfomationList = new List<ViewReferenceData.ItemInfomation>();
        }
        // The list is reused and cleared, so each Open starts with fresh entries whose flag is
        // false.
        ViewReference.ItemInfomationList.Clear();

        // Tip records come from IDs in [min, max); quest mode starts at 1003, which leaves IDs
        // 1000 to 1002 out of the pool.
        int min = 1000;
        int max = 2000;
        if (!QuestSelectMenuViewModel.questFlag)
        {
            min = 1000;
            max = 2000;
        }
        else
        {
            min = 1003;
            max = 2000;
        }

        if (QuestSelectMenuViewModel.questFlag)
        {
            // Non-empty quest advice becomes the only tip, with a fixed image and an empty name,
            // in place of the random records.
            if (QuestSelectMenuViewModel.questData.Advice != string.Empty)
            {
                ViewReference.ItemInfomationList.Add(new ViewReferenceData.ItemInfomation()
                {
                    ItemImageID = "TrainingImage/Advice",
                    ItemInformationName = string.Empty,
                    ItemInformationText = QuestSelectMenuViewModel.questData.Advice,
                });
            }
            else
            {
                // Ordering by a new Guid per record shuffles the matches; Take yields at most
                // ItemTakeMax entries, or fewer if the range holds fewer records.
                foreach (ItemInformationMasterRecord record in ModelObject.ItemInformationMaster.Where(a => min <= a.ID && a.ID < max).OrderBy(i => Guid.NewGuid()).Take(ItemTakeMax))
                {
                    ViewReference.ItemInfomationList.Add(new ViewReferenceData.ItemInfomation()
                    {
                        ItemImageID = record.ItemImageID,
                        ItemInformationName = GetText(record.ItemNameID),
                        ItemInformationText = GetText(record.ItemTextID),
                        one = false
                    });
                }
            }
        }
        else
        {
            foreach (ItemInformationMasterRecord record in ModelObject.ItemInformationMaster.Where(a => min <= a.ID && a.ID < max).OrderBy(i => Guid.NewGuid()).Take(ItemTakeMax))
            {
                ViewReference.ItemInfomationList.Add(new ViewReferenceData.ItemInfomation()
                {
                    ItemImageID = record.ItemImageID,
                    ItemInformationName = GetText(record.ItemNameID),
                    ItemInformationText = GetText(record.ItemTextID),
                    one = false
                });
            }
        }

        // Shows the first entry at once; this needs at least one entry in the list.
        ViewReference.ItemListIndex = 0;
        ViewReference.ItemImageID = ViewReference.ItemInfomationList[ViewReference.ItemListIndex].ItemImageID;
        ViewReference.ItemInformationText = ViewReference.ItemInfomationList[ViewReference.ItemListIndex].ItemInformationText;

        // インターリュード情報リスト初期化
        if (ViewReference.InterludeList == null)
        {
            ViewReference.InterludeList = new List<ViewReferenceData.ItemInfomation>();
        }
        ViewReference.InterludeList.Clear();

        // Appended below to image IDs for control layouts.
        const string pcStr = "Steam";


        // 始まりの幕間のセットアップ
        // キーコンフィグボタン情報を表示するか否か

        ItemInformationMasterRecord tmp;

        // 始まりを再生したか
        if (!Singleton<SaveData>.Instance.OpeningHasPlayed)
        {
            // Until the opening has played, record 200001 is the first interlude; after that, one
            // random record from 200000 to 299999 is used. SingleOrDefault after Take(1) gives
            // null when that range is empty.
            tmp = ModelObject.ItemInformationMaster.Find(200001);
        }
        else
        {
            tmp = ModelObject.ItemInformationMaster.Where(a => 200000 <= a.ID && a.ID < 300000).OrderBy(i => Guid.NewGuid()).Take(1).SingleOrDefault();
        }

        // Without a record, the interlude list holds only the entries from the 100000 range.
        if (tmp != null)
        {
            // Only this entry's text goes through FormatInputKeyText; the other entries use
            // GetText alone.
            string tip = FormatInputKeyText(GetText(tmp.ItemTextID));
            string imageId = tmp.ItemImageID;
            // A language-specific image replaces the default only when that language is selected
            // and its ID is non-empty; all other cases keep ItemImageID.
            if (Singleton<SaveData>.Instance.TextLanguage == Languages.Japanese && tmp.JapaneseImageID != string.Empty)
            {
                imageId = tmp.JapaneseImageID;
            }
            else if (Singleton<SaveData>.Instance.TextLanguage == Languages.Chinese && tmp.ChineseImageID != string.Empty)
            {
                imageId = tmp.ChineseImageID;
            }

            // For example, an ID starting with Rules/Controls gets Steam appended to its end.
            if (imageId.StartsWith("Rules/Controls"))
            {
                imageId += pcStr;
            }

            ViewReference.InterludeList.Add(new ViewReferenceData.ItemInfomation()
            {
                ItemImageID = imageId,
                ItemInformationName = GetText(tmp.ItemNameID),
                ItemInformationText = tip,
            });
        }

        // Fills the rest of the list up to InterludeTakeMax. With the default of 3 this adds up to
        // 2 records, which gives Update's three-entry case when the first record was found.
        foreach (ItemInformationMasterRecord record in ModelObject.ItemInformationMaster.Where(a => 100000 <= a.ID && a.ID < 200000).OrderBy(i => Guid.NewGuid()).Take(InterludeTakeMax - 1))
        {
            ViewReference.InterludeList.Add(new ViewReferenceData.ItemInfomation()
            {
                ItemImageID = record.ItemImageID,
                ItemInformationName = GetText(record.ItemNameID),
                ItemInformationText = GetText(record.ItemTextID),
                one = false,
            });
        }


        // Starts the view with the model's current progress, the same copy OnNotify makes on a
        // progress event.
        ViewReference.Denominator = this.ModelObject.ViewModelReference.LoadFileDenominator;
        ViewReference.Molecule = this.ModelObject.ViewModelReference.LoadFileMolecule;

        // MissionNo is read as 1-based: mission 3 reads entry 2, and zero or below falls back to
        // entry 0. Update overwrites these fields once an interlude entry is copied.
        if (0 < this.ModelObject.ViewModelReference.MissionNo)
        {
            ViewReference.InterludeDescription = GetText(this.ModelObject.MissionInformationMaster[this.ModelObject.ViewModelReference.MissionNo - 1].DescriptionTextID);
            ViewReference.InterludeImageID = this.ModelObject.MissionInformationMaster[this.ModelObject.ViewModelReference.MissionNo - 1].StageImageID;
        }
        else
        {
            ViewReference.InterludeDescription = GetText(this.ModelObject.MissionInformationMaster[0].DescriptionTextID);
            ViewReference.InterludeImageID = this.ModelObject.MissionInformationMaster[0].StageImageID;
        }

        // Logs CommonData's start mission number and current mission number for debugging.
        Debug.Log("LoadingScene.StartMissionNo[" + SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo.ToString() + ":" + SingletonMonoBehaviour<CommonData>.Instance.MissionNo.ToString());

		// 各表示物の更新通知を送信
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
	}

	/// <summary>
	/// 表示データクラス
	/// </summary>
	public class ViewReferenceData
	{
		/// <summary>
		/// 分母
		/// </summary>
		public float Denominator;

		/// <summary>
		/// 分子
		/// </summary>
		public float Molecule;

		/// <summary>
		/// 題名
		/// </summary>
		public string InterludeTitle;

		/// <summary>
		/// 説明文
		/// </summary>
		public string InterludeDescription;

		/// <summary>
		/// 画像ID
		/// </summary>
		public string InterludeImageID;

        /// <summary>
        /// 表示リスト
        /// </summary>
        public List<ItemInfomation> InterludeList;

        /// <summary>
        /// 表示インデックス
        /// </summary>
        public int InterludeListIndex;

        /// <summary>
        /// アイテム解説情報リスト
        /// </summary>
        public List<ItemInfomation> ItemInfomationList;

        /// <summary>
        /// アイテムリストインデックス
        /// </summary>
        public int ItemListIndex;

        /// <summary>
        /// アイテム画像ID
        /// </summary>
        public string ItemImageID;

        /// <summary>
        /// アイテム解説テキスト
        /// </summary>
        public string ItemInformationText;

        /// <summary>
        /// アイテム解説情報
        /// </summary>
        public class ItemInfomation
        {
            /// <summary>
            /// アイテム画像ID
            /// </summary>
            public string ItemImageID;

            /// <summary>
            /// アイテム名
            /// </summary>
            public string ItemInformationName;

            /// <summary>
            /// アイテム解説テキスト
            /// </summary>
            public string ItemInformationText;

            /// <summary>
            /// ワンフレだけの判定
            /// </summary>
            public bool one;
        }
    }
}
