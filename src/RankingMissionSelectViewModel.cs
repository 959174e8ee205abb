/*
 * Builds and drives the mission list of a ranking menu. Open fills ViewReference with localized
 * texts and with a mission list built from the model's master records and the save data, sets up
 * the scroll list and notifies listeners. OnNotify turns up and down input into moves of
 * SelectedMissionMenuIndex, which wraps around and is mirrored to the scroll list and to the title
 * and description fields. Enter stores the chosen entry's stage as the search number and raises
 * the events that open the ranking. Cancel either closes this menu or, in RankingSelect mode,
 * returns to MissionSelect mode. Most changes are followed by Subject.Notify so that the views
 * reading ViewReference refresh.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 操作本部ミッション選択ビューモデル
/// </summary>
public class RankingMissionSelectViewModel : ViewModelBase {

    /// <summary>
    /// Receives the list length in InitializeViewReference, the starting top row in Open and the
    /// selected index after each cursor move; its ViewTopIndex is read back in Close.
    /// </summary>
    [SerializeField] private ScrollList ScrollList = null;

    /// <summary>
    /// Both arrows are only switched off here, in Close.
    /// </summary>
    [SerializeField] private GameObject UpArrow = null;
    [SerializeField] private GameObject DownArrow = null;

    /// <summary>
    /// Size of MissionInfomationViewList and the upper bound that SelectedIndex is clamped to.
    /// </summary>
    [SerializeField] private int viewListMax;


    /// <summary>
    /// Created on first access as ViewListMax default entries; SelectedIndex copies its fields from
    /// this list.
    /// </summary>
    private List<MissonInfomation> missionInfomationViewList;

    /// <summary>
    /// First visible row. Close saves it from ScrollList.ViewTopIndex and Open passes it back to
    /// ListSetup, so reopening keeps the scroll position; SelectedIndex also shifts it when it
    /// clamps.
    /// </summary>
    private int topIndex;
    #region 型定義

    /// <summary>
    /// 操作本部で使うビューデータ
    /// </summary>
    public class ViewReferenceData {
        /// <summary>
        /// The SelectedMissionMenuIndex setter sends its cursor-move event through this owner's
        /// Subject.
        /// </summary>
        private RankingMissionSelectViewModel Parent;

        #region 表示関係
        public int Id;

        public int Stage;

        /// <summary>
        /// 期間のタイトルテキスト
        /// </summary>
        public string PeriodTitle;

        /// <summary>
        /// 難易度のタイトルテキスト
        /// </summary>
        public string DifficultyTitle;

        /// <summary>
        /// 警告のタイトルテキスト
        /// </summary>
        public string WarningTitle;

        /// <summary>
        /// One text per difficulty, filled in InitializeViewReference in the order Easy, Normal,
        /// Hard, Hardest, Inferno, Hell.
        /// </summary>
        public string[] DifficultyText = new string[6];

        public string MissionStart;

        public string MissionTitle;

        public string MissionDescription;

        public string ImageID;

        #endregion

        #region メニューモード切り替え

        private MissionMenuMode menuMode;

        /// <summary>
        /// メニューモードを取得、設定するプロパティ
        /// </summary>
        public MissionMenuMode MenuMode {
            get {
                return menuMode;
            }
            set {
                menuMode = value;
            }
        }

        #endregion

        /// <summary>
        /// ミッション開始準備が可能かどうか
        /// </summary>
        public bool IsMissionStartReady;

        /// <summary>
        /// 進入中フラグ
        /// </summary>
        public bool IsEnter{ get; internal set; }

        /// <summary>
        /// メニュー出現フラグ
        /// </summary>
        public bool IsOpen { get; internal set; }

        #region ミッションリスト
        /// <summary>
        /// Read through MissionInfomationList, which replaces a null list with an empty one on
        /// first access.
        /// </summary>
        public List<MissonInfomation> missionInfomationList;


        /// <summary>
        /// ミッションリストを取得するプロパティ
        /// </summary>
        public List<MissonInfomation> MissionInfomationList {
            get {
                if (missionInfomationList == null) {
                    missionInfomationList = new List<MissonInfomation>(0);
                }
                return missionInfomationList;
            }
        }

        private int selectedMissionMenuIndex;

        /// <summary>
        /// ミッションの選択中番号
        /// </summary>
        public int SelectedMissionMenuIndex {
            get {
                return selectedMissionMenuIndex;
            }
            set {
                // Out-of-range values wrap around: with 5 entries, -1 becomes 4 and 5 becomes 0.
                // With an empty list, a decrement from 0 leaves -1.
                if (value < 0)
                {
                    value = MissionInfomationList.Count - 1;
                }
                if (MissionInfomationList.Count <= value)
                {
                    value = 0;
                }

                // The event is sent only when the index actually changes. In a one-entry list,
                // moving up wraps back to 0, and no event is sent.
                if (selectedMissionMenuIndex != (value))
                {
                    Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                }

                selectedMissionMenuIndex = value;
            }
        }
        #endregion

        #region 初期化処理およびデフォルトコンストラクタの非推奨化

        /// <summary>
        /// Instances have to be made with a parent, because the SelectedMissionMenuIndex setter
        /// uses Parent.
        /// </summary>
        private ViewReferenceData() { }

        public ViewReferenceData(RankingMissionSelectViewModel parent) {
            Parent = parent;
        }

        #endregion

    }

    /// <summary>
    /// ミッションメニューのモード
    /// </summary>
    public enum MissionMenuMode {

        /// <summary>
        /// ミッション選択
        /// </summary>
        MissionSelect,
        /// <summary>
        /// ランキング画面
        /// </summary>
        RankingSelect
    }

    #endregion

    #region バックフィールド


    #endregion

    #region プロパティ表示メソッド

    /// <summary>
    /// Viewを使う
    /// </summary>
    protected override bool IsView {
        get {
            return isView;
        }
        set {
            // Hides by making the CanvasGroup transparent while the object stays active; every set
            // looks up the CanvasGroup on this object.
            if(value) {
                GetComponent<CanvasGroup>().alpha = 1f;
            }
            else {
                GetComponent<CanvasGroup>().alpha = 0f;
            }
            isView = value;
        }
    }
    public int ViewListMax {
        get {
            return viewListMax;
        }
        set {
            viewListMax = value;
        }
    }
    public List<MissonInfomation> MissionInfomationViewList {
        get {
            if (missionInfomationViewList == null) {
                missionInfomationViewList = new List<MissonInfomation>(ViewListMax);
                for (int i = 0; i < ViewListMax; i++) {
                    missionInfomationViewList.Add(new MissonInfomation());
                }
            }
            return missionInfomationViewList;
        }
        set {
        }
    }
    #endregion

    #region メソッド

    /// <summary>
    /// Copies the title and description of one mission-list entry into ViewReference, clamping the
    /// index first. For example, 7 on a 5-entry list uses entry 4. After Open the list holds at
    /// least the total entry, so the clamp cannot go below 0.
    /// </summary>
    private void SetMissionInfomationViewList(int index) {

        if (index < 0) {
            index = 0;
        }
        if (ViewReference.MissionInfomationList.Count <= index) {
            index = ViewReference.MissionInfomationList.Count - 1;
        }

        ViewReference.MissionTitle = ViewReference.MissionInfomationList[index].MissionTitle;
        ViewReference.MissionDescription = ViewReference.MissionInfomationList[index].MissionDescription;
    }

    /// <summary>
    /// ミッションリストを作る（ビューリファレンスの）
    /// </summary>
    private void InitializeMissionInfomationList() {
        // Rebuilt on every Open, so the entries and their clear flags follow the current save
        // data.
        ViewReference.MissionInfomationList.Clear();

        foreach (var record in ModelObject.MissionInformationMaster) {
            MissonInfomation missionInfomation = new MissonInfomation();
            missionInfomation.Id = record.ID;
            missionInfomation.Stage = record.Stage;
            missionInfomation.MissionTitle = GetText(record.TitleTextID);
            missionInfomation.MissionDescription = GetText(record.DescriptionTextID);
            missionInfomation.ImageID = record.StageImageID;

            # region いずれか一つでもミッションをクリアしてたらIsCleard をTrueにする処理
            // A stage counts as cleared when it is cleared on any of the six difficulties.
            if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Easy, record.Stage) ||
                Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Normal, record.Stage) ||
                Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hard, record.Stage) ||
                Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hardest, record.Stage) ||
                Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Inferno, record.Stage) ||
                Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hell, record.Stage)) {
                missionInfomation.IsCleared = true;
            }

            else
            {
                missionInfomation.IsCleared = false;
            }
            #endregion

            // Stage 1 is always added; any later record is added only if the last added entry is
            // cleared. For example, with stages 1 and 2 cleared and 3 not, stages 1, 2 and 3 are
            // listed and the rest are skipped. The first record has to be stage 1, since Last()
            // throws on an empty list.
            if (missionInfomation.Stage == 1)
            {
                ViewReference.MissionInfomationList.Add(missionInfomation);
            }
            else
            {
                if(ViewReference.MissionInfomationList.Last().IsCleared)
                {
                    ViewReference.MissionInfomationList.Add(missionInfomation);
                }
            }
        }

        // A total entry with Id and Stage 0 is inserted at index 0, shifting every mission one row
        // down; Enter on it passes 0 as the search number.
        MissonInfomation origin = new MissonInfomation();
        origin.Id = 0;
        origin.Stage = 0;
        origin.MissionTitle = GetText("Ranking/MissionTotal");
        origin.MissionDescription = string.Empty;
        origin.ImageID = string.Empty;

        ViewReference.MissionInfomationList.Insert(0, origin);
    }
    #endregion

    #region 受け取ったイベントタイプに対するインプット毎処理メソッド
    /// <summary>
    /// イベントリスナ
    /// </summary>
    /// <param name="eventType"></param>
    /// <param name="data"></param>
    public override void OnNotify(MenuEvent eventType, object data) {
        switch (eventType) {
            case MenuEvent.OnEventRankingMissionSelectMenuOpen:
                Open();
                // Listeners refresh only after Open has rebuilt ViewReference.
                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                break;
            case MenuEvent.OnEventRankingMissionSelectMenuClose:
                Close();
                break;

            // Active時はIsInputはTrue

            case MenuEvent.OnEventRankingMissionSelectMenuActive:
                IsActive = true;
                IsInput = true;
                break;

            #region 上下キー入力

            // ミッション選択

            case MenuEvent.OnInputDownUp:
            case MenuEvent.OnInputTriggerUp:
                // Cursor moves need the menu to be both active and accepting input, and they act
                // only in MissionSelect mode; in RankingSelect mode up and down do nothing.
                if(IsActive && IsInput) {
                    switch (ViewReference.MenuMode)
                    {
                        case MissionMenuMode.MissionSelect:
                            // The decrement goes through the wrapping setter, so moving up from
                            // row 0 lands on the last row before the scroll list and texts are
                            // updated.
                            ViewReference.SelectedMissionMenuIndex--;
                            ScrollList.SetSelectedIndex(ViewReference.SelectedMissionMenuIndex);
                            SetMissionInfomationViewList(ViewReference.SelectedMissionMenuIndex);
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                            break;
                    }
                }
                break;
            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:
                if(IsActive && IsInput) {
                    switch (ViewReference.MenuMode)
                    {
                        case MissionMenuMode.MissionSelect:
                            // Through the same setter, moving down from the last row lands on row
                            // 0.
                            ViewReference.SelectedMissionMenuIndex++;
                            ScrollList.SetSelectedIndex(ViewReference.SelectedMissionMenuIndex);
                            SetMissionInfomationViewList(ViewReference.SelectedMissionMenuIndex);
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                            break;
                    }
                }
                break;
            #endregion

            case MenuEvent.OnInputDownEnter:
                if (IsActive && IsInput)
                {
                    switch (ViewReference.MenuMode)
                    {
                        case MissionMenuMode.MissionSelect:
                            // Further keys are ignored until something sets IsInput again, such as
                            // the Active event, Open or one of the cancel helpers.
                            IsInput = false;
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);

                            // The selected row's stage becomes the search number. Row 0, the total
                            // entry, gives 0, and row 2 gives the stage of the second listed
                            // mission.
                            ModelObject.ViewModelReference.SearchMissionNo = ViewReference.MissionInfomationList[ViewReference.SelectedMissionMenuIndex].Stage;
                            Subject.Notify(MenuEvent.OnEventRankingSelectOpen, 0);
                            Subject.Notify(MenuEvent.OnEventEnter, 0);
                            break;
                        case MissionMenuMode.RankingSelect:
                            break;
                    }

                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                }
                break;
            case MenuEvent.OnInputDownCancel:
                if(IsActive && IsInput) {
                    switch (ViewReference.MenuMode)
                    {
                        case MissionMenuMode.MissionSelect:
                            // Closes this menu and returns the model to its top menu before the
                            // cancel event goes out.
                            MissionSelectCancel();
                            Subject.Notify(MenuEvent.OnEventCancel, 0);
                            break;
                        case MissionMenuMode.RankingSelect:
                            // In ranking mode, cancel only closes the ranking window and goes back
                            // to mission selection; this menu stays open.
                            ViewReference.MenuMode = MissionMenuMode.MissionSelect;
                            Subject.Notify(MenuEvent.OnEventRankingWindowMenuClose, 0);
                            Subject.Notify(MenuEvent.OnEventCancel, 0);
                            break;
                    }

                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                }
                break;
        }
    }
    #endregion

    #region メニューマネージャーベースから継承したメソッド

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize() {

        if(!IsInitialize) { // 要素の初期化

        }

        // Starts inactive and hidden whether or not IsInitialize is set; only Open makes it
        // visible.
        IsActive = false;
        IsView = false;
    }

    /// <summary>
    /// メニュー出現
    /// </summary>
    protected override void Open() {
        IsActive = true;
        IsView = true;
        IsInput = true;

        // Set first because the panel views clear every row while IsOpen is false.
        ViewReference.IsOpen = true;

        // Resets SelectedIndex, rebuilds the mission list and sets the scroll list's length, so it
        // has to run before ListSetup and SetMissionInfomationViewList.
        InitializeViewReference();

        ScrollList.ListSetup(TopIndex);
        Debug.Log("RankingSelect TopIndex:" + TopIndex);

        // SelectedMissionMenuIndex is not reset, so the cursor stays on the row chosen before the
        // last close; only this title and description lookup is clamped if the list has become
        // shorter.
        SetMissionInfomationViewList(ViewReference.SelectedMissionMenuIndex);
        Subject.Notify(MenuEvent.OnEventMissionSelectMenuOpen, 0);
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    protected override void Close() {
        IsView = false;
        IsActive = false;
        IsInput = false;

        ViewReference.IsOpen = false;

        UpArrow.SetActive(false);
        DownArrow.SetActive(false);
        // Kept so that the next Open can restore the scroll position.
        TopIndex = ScrollList.ViewTopIndex;

        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
    }

    /// <summary>
    /// ビューモデルリファレンスの初期化
    /// </summary>
    private void InitializeViewReference()
    {

        // ビューのセットアップ

        ViewReference.PeriodTitle = GetText("MissionInformation/PeriodSelect/PeriodTitle");
        ViewReference.DifficultyTitle = GetText("MissionInformation/PeriodSelect/DifficultyTitle");
        ViewReference.WarningTitle = GetText("MissionInformation/PeriodSelect/WarningTitle");
        ViewReference.MissionStart = GetText("MissionInformation/PeriodSelect/MissionStart");

        ViewReference.DifficultyText[0] = GetText("Common/Difficulty/Easy");
        ViewReference.DifficultyText[1] = GetText("Common/Difficulty/Normal");
        ViewReference.DifficultyText[2] = GetText("Common/Difficulty/Hard");
        ViewReference.DifficultyText[3] = GetText("Common/Difficulty/Hardest");
        ViewReference.DifficultyText[4] = GetText("Common/Difficulty/Inferno");
        ViewReference.DifficultyText[5] = GetText("Common/Difficulty/Hell");

        ViewReference.IsMissionStartReady = false;

        // Copies the first entry of MissionInfomationViewList into Id, Stage, texts and image and
        // sends OnPropertyMissionIndex. ViewListMax has to be at least 1 here.
        SelectedIndex = 0;

        // ミッションリストの初期化
        InitializeMissionInfomationList();
        // The length includes the total entry at index 0.
        ScrollList.SetListMax(ViewReference.MissionInfomationList.Count);
        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
    }

    /// <summary>
    /// 最初にやる処理
    /// </summary>
    protected override void Start() {

    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update() {
        base.Update();
    }
    #endregion

    #region フィールド
    private ViewReferenceData viewReferenceData;
    private int selectedIndex;

    private SelectedMission selectedMission;

    /// <summary>
    /// 操作本部ビュー用データを取得するプロパティ
    /// </summary>
    public ViewReferenceData ViewReference {
        get {
            if(viewReferenceData == null) {
                viewReferenceData = new ViewReferenceData(this);

            }
            return viewReferenceData;
        }
    }
    /// <summary>
    /// ミッションメニューの選択中番号
    /// </summary>
    public int SelectedIndex {
        get {
            return selectedIndex;
        }
        set {
            // Values outside 0 to ViewListMax-1 are clamped and the excess moves into TopIndex.
            // For example, with ViewListMax 5 and TopIndex 0, setting 6 gives TopIndex 2 and index
            // 4, and setting -2 then gives TopIndex 0 and index 0.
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
            // Fields come from MissionInfomationViewList, not from MissionInfomationList.
            SelectedMission.MissionId = MissionInfomationViewList[selectedIndex].Id;
            ViewReference.Id = MissionInfomationViewList[selectedIndex].Id;
            ViewReference.Stage = MissionInfomationViewList[selectedIndex].Stage;
            ViewReference.MissionTitle = MissionInfomationViewList[selectedIndex].MissionTitle;
            ViewReference.MissionDescription = MissionInfomationViewList[selectedIndex].MissionDescription;
            ViewReference.ImageID = MissionInfomationViewList[selectedIndex].ImageID;
            Subject.Notify(MenuEvent.OnPropertyMissionIndex, 0);
        }
    }
    /// <summary>
    /// SelectedMissionを取得、設定するプロパティ
    /// </summary>
    public SelectedMission SelectedMission {
        get {
            if(selectedMission == null) {
                selectedMission = new SelectedMission();
            }
            return selectedMission;
        }
        set {
            selectedMission = value;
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
    /// 進入完了フラグ
    /// </summary>
    public bool IsEnterAnimeEnd { get; internal set; }

    #endregion

    #region プロパティ設定メソッド

    /// <summary>
    /// Each of these three setters writes one SelectedMission field and then sends
    /// OnPropertySelectedMission.
    /// </summary>
    public void SetSelectedMissionMissionId(int value) {
        SelectedMission.MissionId = value;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
    }

    public void SetSelectedMissionMissionPeriod(Periods value) {
        SelectedMission.MissionPeriod = value;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
    }
    public void SetSelectedMissionMissionDifficulty(Difficulties value) {
        SelectedMission.MissionDifficulty = value;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
    }

    #endregion

    #region 以下、メニューの動作用メソッド

    /// <summary>
    /// ミッション選択のEnter
    /// </summary>
    public void MissionSelectEnter() {
        // Opens period and difficulty selection, then deactivates mission selection.
        Subject.Notify(MenuEvent.OnEventPeriodSelectOpen, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectOpen, 0);
        Subject.Notify(MenuEvent.OnEventMissionSelectMenuNoActive, 0);
    }

    /// <summary>
    ///  ミッション選択のキャンセル
    /// </summary>
    public void MissionSelectCancel()
    {
        // Close saves the scroll position before the model switches to its top menu.
        Close();
        ModelObject.SetMenuMode(OperationsHeadquartersMenu.TopMenu);
    }

    /// <summary>
    /// 期間選択のEnter
    /// </summary>
    public void PeriodSelectEnter() {
        Subject.Notify(MenuEvent.OnEventDifficultySelectActive, 0);
        Subject.Notify(MenuEvent.OnEventPeriodSelectNoActive, 0);
    }
    /// <summary>
    /// 期間選択のキャンセル
    /// </summary>
    public void PeriodSelectCancel() {
        Subject.Notify(MenuEvent.OnEventPeriodSelectClose, 0);
        Subject.Notify(MenuEvent.OnEventMissionSelectMenuActive, 0);
        // Activity and input are set here directly, as well as through the Active event.
        IsActive = true;
        IsInput = true;
    }

    /// <summary>
    /// 難易度選択のEnter
    /// </summary>
    public void DifficultySelectEnter() {
        // Marks the mission as ready to start and then moves focus to the start step.
        ViewReference.IsMissionStartReady = true;
        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectNoActive, 0);
        Subject.Notify(MenuEvent.OnEventMissionStartActive, 0);
    }

    /// <summary>
    /// 難易度選択のキャンセル
    /// </summary>
    public void DifficultySelectCancel() {
        IsInput = true;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
        Subject.Notify(MenuEvent.OnEventPeriodSelectActive, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectNoActive, 0);
    }

    public void MissionStartEnter() {
        // StartMissionNo counts from 1: SelectedIndex 0 gives 1.
        ModelObject.ViewModelReference.StartMissionNo = SelectedIndex + 1;

        ViewReference.IsMissionStartReady = true;
        Subject.Notify(MenuEvent.OnEventMissionStartNoActive, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectActive, 0);
    }

    public void MissionStartCancel() {
        // Clearing the ready flag and notifying lets the views drop the start state before
        // difficulty selection becomes active again.
        ViewReference.IsMissionStartReady = false;

        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);

        Subject.Notify(MenuEvent.OnEventMissionStartNoActive, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectActive, 0);

        IsInput = true;

    }

    #endregion
}
