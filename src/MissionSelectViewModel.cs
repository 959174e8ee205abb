/*
 * Runs a mission-select menu with three nested choices (mission, difficulty, period) and a final
 * confirm step, all driven by menu events that arrive through OnNotify. Open rebuilds the mission
 * list from ModelObject.MissionInformationMaster and the save data, then builds the difficulty and
 * period text dictionaries, whose sizes bound the cursor properties in ViewReferenceData. Up and
 * down input moves the cursor of the current MenuMode, Enter steps forward and Cancel steps back;
 * the last Enter writes the choice into ModelObject.ViewModelReference and calls SetMissionData.
 * GameDifficultyMode is set before each Open and decides whether Hell clears or the other clears
 * count, whether the difficulty step is shown, and which medal backgrounds appear. After most
 * changes the class sends OnPropertyViewModelReferenceData so listeners can redraw from
 * ViewReference.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Rewired;

/// <summary>
/// ミッションセレクトビューモデル
/// </summary>
public class MissionSelectViewModel : ViewModelBase
{
    /// <summary>
    /// Scrolling list widget. On open its length comes from the rebuilt mission list, its cursor
    /// follows SelectedMissionMenuIndex, and Close saves its ViewTopIndex into TopIndex so the next
    /// ListSetup restores the scroll position.
    /// </summary>
    [SerializeField]
    private ScrollList ScrollList;
    /// <summary>
    /// Scroll indicators that this class only switches off, in Close.
    /// </summary>
    [SerializeField]
    private GameObject UpArrow;
    [SerializeField]
    private GameObject DownArrow;
    /// <summary>
    /// 表示するリストの最大数
    /// </summary>
    [SerializeField]
    private int ViewListMax;
    /// <summary>
    /// Driven only from the IsView setter, which sends GoOpen or GoClose depending on whether layer
    /// 0 is currently in the InformationWindowHide state.
    /// </summary>
    [SerializeField, Tooltip("インフォメーションウインドウAnimator")]
    private Animator InformationWindowAnimator;

    /// <summary>
    /// ミッションインフォメーションリスト
    /// </summary>
    private List<MissonInfomation> missionInfomationViewList;
    /// <summary>
    /// Index of the first visible row. It survives Close and Open and is shifted by SelectedIndex
    /// when that cursor runs past either edge of the window.
    /// </summary>
    private int topIndex;
    /// <summary>
    /// Cursor row inside the visible window. The SelectedIndex setter keeps it within
    /// 0..ViewListMax-1.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// Created on first read through SelectedMission.
    /// </summary>
    private SelectedMission selectedMission;

    public MissionSelectViewModel()
        : base()
    {

    }
    /// <summary>
    /// Shows or hides the menu by CanvasGroup alpha and animates the information window. The
    /// component needs a CanvasGroup on the same GameObject.
    /// </summary>
    protected override bool IsView
    {
        get
        {
            return isView;
        }
        set
        {
            if (value == true)
            {
                this.GetComponent<CanvasGroup>().alpha = 1;
                // Open is triggered only from the hide state, so setting true on a window that is
                // already shown does not restart its open animation.
                if (InformationWindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("InformationWindowHide"))
                {
                    InformationWindowAnimator.SetTrigger("GoOpen");
                    // Clears a GoClose that is still pending from an earlier hide, so the animator
                    // does not receive both triggers at once.
                    InformationWindowAnimator.ResetTrigger("GoClose");
                }
            }
            else
            {
                this.GetComponent<CanvasGroup>().alpha = 0;
                // Close is triggered only when the window is not already in the hide state, which
                // keeps repeated hides from queuing GoClose.
                if (!InformationWindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("InformationWindowHide"))
                {
                    InformationWindowAnimator.SetTrigger("GoClose");
                    InformationWindowAnimator.ResetTrigger("GoOpen");
                }
            }
            
            // Stored after the visuals are updated; the getter only returns this field.
            isView = value;
        }
    }
    /// <summary>
    /// ゲームモード
    /// Nomal:通常/DifficultyHell:EX
    /// </summary>
    private GameMode GameDifficultyMode
    {
        // Set by the two open events before Open runs. Open rebuilds the mission, difficulty and
        // period lists, and each of them reads this value.
        get;
        set;
    }
    public List<MissonInfomation> MissionInfomationViewList
    {
        get
        {
            // Built on first read with ViewListMax default entries, so SelectedIndex can index any
            // row from 0 to ViewListMax-1.
            if (missionInfomationViewList == null)
            {
                missionInfomationViewList = new List<MissonInfomation>(ViewListMax);
                for (var i = 0; i < ViewListMax; ++i)
                {
                    missionInfomationViewList.Add(new MissonInfomation());
                }
            }
            return missionInfomationViewList;
        }
        set
        {

        }
    }
    /// <summary>
    /// ディスプレイリストトップIndex
    /// </summary>
    public int TopIndex
    {
        // Plain storage. SelectedIndex adds the overflow to it, and Close writes the list widget's
        // top row into it.
        get
        {
            return topIndex;
        }
        set
        {
            topIndex = value;
        }
    }
    /// <summary>
    /// ミッションインフォメーションビューリスト作成
    /// </summary>
    /// <param name="index"></param>
    private void SetMissionInfomationViewList(int index)
    {
        // Clamps rather than wraps. With 3 missions, index 5 becomes 2 and index -1 becomes 0. If
        // the list is empty, index ends at -1, and the list indexer rejects that value.
        if (index < 0)
        {
            index = 0;
        }
        if (ViewReference.MissionInfomationList.Count <= index)
        {
            index = ViewReference.MissionInfomationList.Count - 1;
        }
        // Copies the chosen entry's title, image, description and stage into ViewReference for the
        // information panel.
        ViewReference.MissionTitle = ViewReference.MissionInfomationList[index].MissionTitle;
        ViewReference.ImageID = ViewReference.MissionInfomationList[index].ImageID;
        ViewReference.MissionDescription = ViewReference.MissionInfomationList[index].MissionDescription;

        // Stage is set before InitMedal because InitMedal reads ViewReference.Stage to look up
        // clears for each difficulty.
        ViewReference.Stage = ViewReference.MissionInfomationList[index].Stage;
        InitMedal();
    }
    /// <summary>
    /// ミッションインフォメーションリスト作成
    /// </summary>
    private void InitializeMissionInfomationList()
    {
        // Rebuilt from scratch on every Open, in master order, so newly saved clears can unlock
        // further missions.
        ViewReference.MissionInfomationList.Clear();
        foreach (var missionInformation in ModelObject.MissionInformationMaster)
        {
            // Each master record is converted to a display entry with localized title and
            // description. Whether the entry is kept is decided at the end of the loop.
            MissonInfomation missonInfomation = new MissonInfomation();
            missonInfomation.Id = missionInformation.ID;
            missonInfomation.Stage = missionInformation.Stage;

            missonInfomation.MissionTitle = GetText(missionInformation.TitleTextID);
            missonInfomation.MissionDescription = GetText(missionInformation.DescriptionTextID);
            missonInfomation.ImageID = missionInformation.StageImageID;
            //ハードモードではない
            if (GameDifficultyMode != GameMode.DifficultyHell)
            {
                //難易度いずれかをクリア以上しているか確認
                if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Easy, missionInformation.Stage) ||
                    Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Normal, missionInformation.Stage) ||
                    Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hard, missionInformation.Stage) ||
                    Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hardest, missionInformation.Stage) ||
                    Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Inferno, missionInformation.Stage))
                {
                    // In normal mode, a clear on any one of Easy, Normal, Hard, Hardest or Inferno
                    // marks the stage as cleared. Hell clears are not counted here.
                    missonInfomation.IsCleared = true;
                }
                else
                {
                    missonInfomation.IsCleared = false;
                }

            }
            //ハードモード
            else
            {
                // In EX mode only a Hell clear counts, so a stage cleared on every other
                // difficulty still reads as uncleared.
                if (Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Hell, missionInformation.Stage))
                {
                    missonInfomation.IsCleared = true;
                }
                else
                {
                    missonInfomation.IsCleared = false;
                }
            }

            //最初のリスト追加
            if (missonInfomation.Stage == 1)
            {
                // Stage 1 entries are always shown.
                ViewReference.MissionInfomationList.Add(missonInfomation);
            }
            //そうでなくて前回リストがクリアしているならば追加
            else if (ViewReference.MissionInfomationList.Last().IsCleared)
            {
                // A later stage is added only if the most recently added entry is cleared, so the
                // list ends at the first uncleared stage. For stages 1 to 6 with 1 and 2 cleared,
                // the list holds 1, 2 and 3, and 4 to 6 are skipped because 3 stays last.
                // Elsewhere the mission number is taken as list position plus one.
                ViewReference.MissionInfomationList.Add(missonInfomation);
            }

        }
    }
    /// <summary>
    /// 難易度テキスト作成
    /// </summary>
    private void InitializeDifficultyText()
    {
        // Entries are added in ascending enum order. The difficulty cursor setter uses Count as
        // the upper bound on the enum value, so the selectable difficulties are the first Count
        // values.
        ViewReference.DifficultyText.Clear();
        var difficultieses = System.Enum.GetValues(typeof(Difficulties));
        foreach (var diff in difficultieses)
        {
            switch ((Difficulties)diff)
            {
                case Difficulties.Easy:
                case Difficulties.Normal:
                case Difficulties.Hard:
                    // The text key is built from the enum member name.
                    ViewReference.DifficultyText.Add((Difficulties)diff, GetText("Common/Difficulty/" + ((Difficulties)diff).ToString()));
                    break;

                case Difficulties.Hardest:
                case Difficulties.Inferno:
                    // The enum value one below the current one must be cleared on stage 6. Hardest
                    // therefore needs the value before it, and Inferno needs Hardest.
                    if (Singleton<SaveData>.Instance.IsMissionCleared(((Difficulties)diff)-1, 6))
                    {
                        ViewReference.DifficultyText.Add((Difficulties)diff, GetText("Common/Difficulty/" + ((Difficulties)diff).ToString()));
                    }
                    break;

                // Hell never gets an entry, so it can never be chosen with the difficulty cursor.
                case Difficulties.Hell:
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// ピリオドテキスト作成
    /// </summary>
    private void InitializePeriodText()
    {
        // Lists the periods the player may start from, which depend on the selected mission and
        // difficulty. The caller must update those cursors before calling this.
        ViewReference.PeriodText.Clear();
        Periods progress;
        if (GameDifficultyMode != GameMode.DifficultyHell)
        {
            // The mission number is the list cursor plus one. Normal mode reads the progress saved
            // for the selected difficulty.
            progress = Singleton<SaveData>.Instance.GetProgress(ViewReference.SelectDifficultyMenuIndex, ViewReference.SelectedMissionMenuIndex + 1);
            Debug.Log("Mission:" + (ViewReference.SelectedMissionMenuIndex + 1) + "Difficulty:" + ViewReference.SelectDifficultyMenuIndex + " ClearPeriod : " + progress.ToString());
        }
        else
        {
            // EX mode always reads the progress saved for Hell.
            progress = Singleton<SaveData>.Instance.GetProgress(Difficulties.Hell, ViewReference.SelectedMissionMenuIndex + 1);
            Debug.Log("Mission:" + (ViewReference.SelectedMissionMenuIndex + 1) + "Difficulty:" + Difficulties.Hell + " ClearPeriod : " + progress.ToString());
        }
        // A fully cleared mission is offered up to the boss period, not beyond it.
        if (progress == Periods.missionClear)
        {
            progress = Periods.boss;
        }
        // With no saved progress, at least the first period is offered.
        if (progress == Periods.none)
        {
            progress = Periods.begining;
        }
        // Adds keys 0 through progress inclusive. For example, a progress value of 2 gives three
        // choices. The period cursor depends on key i matching enum value i.
        for (int i = 0; i <= (int)progress; ++i)
        {
            ViewReference.PeriodText.Add((Periods)i, GetText("Common/Period/" + ((Periods)i).ToString()));
        }
    }
    /// <summary>
    /// メニューイベント
    /// </summary>
    /// <param name="eventType"></param>
    public override void OnNotify(MenuEvent eventType, object data)
    {
            // Input cases act only while IsActive and IsInput are both true, so a closed menu, or
            // one that has started a mission, ignores them.
            switch (eventType)
            {
                //メニュー開く
                case MenuEvent.OnEventMissionSelectMenuOpen:
                    // The mode must be set before Open, because the lists that Open rebuilds
                    // depend on it.
                    GameDifficultyMode = GameMode.Nomal;
                    Open();
                    //ミッションインフォメーション作成するイベント
                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    break;
                //エキストラミッションメニュー開く
                case MenuEvent.OnEventExMissionSelectMenuOpen:
                    // EX entry point. It is the same as the normal open except that Hell clears
                    // and Hell progress are used.
                    GameDifficultyMode = GameMode.DifficultyHell;
                    Open();
                    //ミッションインフォメーション作成するイベント
                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    break;
                //メニュー閉じる
                case MenuEvent.OnEventMissionSelectMenuClose:
                    // Hides the menu and saves the scroll position. MenuMode is left unchanged.
                    Close();
                    break;
                // Up input decrements the cursor of the current step, and the setters wrap -1
                // around to the last entry.
                case MenuEvent.OnInputDownUp:
                case MenuEvent.OnInputTriggerUp:
                    //アクティブかつ入力可能
                    if (IsActive && IsInput)
                    {
                        switch (ViewReference.MenuMode)
                        {
                            case MissionSelectViewModel.MissionMenuMode.MissionSelect:
                                // Wraps at the top. With 4 missions, stepping up from 0 gives -1,
                                // which the setter turns into 3.
                                ViewReference.SelectedMissionMenuIndex--;
                                ScrollList.SetSelectedIndex(ViewReference.SelectedMissionMenuIndex);
                                // Refreshes the information panel and medals for the newly
                                // selected stage.
                                SetMissionInfomationViewList(ViewReference.SelectedMissionMenuIndex);
                                //ミッションインフォメーション作成するイベント
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                                // The mission setter sends no cursor event, so it is sent here.
                                // The period and difficulty setters send their own when the value
                                // changes.
                                Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.PeriodSelect:
                                ViewReference.SelectedPeriodMenuIndex--;
                                //ミッションインフォメーション作成するイベント
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.DifficultySelect:
                                // Periods depend on difficulty, so the period list is rebuilt
                                // right after the difficulty changes.
                                ViewReference.SelectDifficultyMenuIndex--;
                                InitializePeriodText();
                                // Self-assignment re-runs the period setter against the rebuilt
                                // list. For example, a cursor on a period beyond the new range
                                // wraps to begining.
                                ViewReference.SelectedPeriodMenuIndex = ViewReference.SelectedPeriodMenuIndex;
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Down input increments the cursor, and the setters wrap past the last entry back
                // to 0.
                case MenuEvent.OnInputDownDown:
                case MenuEvent.OnInputTriggerDown:
                    if (IsActive && IsInput)
                    {
                        switch (ViewReference.MenuMode)
                        {
                            case MissionSelectViewModel.MissionMenuMode.MissionSelect:
                                ViewReference.SelectedMissionMenuIndex++;
                                ScrollList.SetSelectedIndex(ViewReference.SelectedMissionMenuIndex);
                                SetMissionInfomationViewList(ViewReference.SelectedMissionMenuIndex);
                                Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                                // Repeats the medal refresh already done inside
                                // SetMissionInfomationViewList.
                                InitMedal();
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.PeriodSelect:
                                // Steps to the next period, wrapping past the last unlocked one
                                // back to begining.
                                ViewReference.SelectedPeriodMenuIndex++;
                                //ミッションインフォメーション作成するイベント
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.DifficultySelect:

                                // Steps to the next unlocked difficulty, wrapping to Easy past the
                                // last one.
                                ViewReference.SelectDifficultyMenuIndex++;
                                InitializePeriodText();
                                ViewReference.SelectedPeriodMenuIndex = ViewReference.SelectedPeriodMenuIndex;
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Enter moves MissionSelect to DifficultySelect, then to PeriodSelect, then to
                // MissionStart. The last Enter launches the mission.
                case MenuEvent.OnInputDownEnter:
                    if (IsActive && IsInput)
                    {
                        switch (ViewReference.MenuMode)
                        {
                            //MissionSelectからDifficultySelect(EXはPeriodSelect)
                            case MissionSelectViewModel.MissionMenuMode.MissionSelect:

                                // Normal mode goes on to difficulty selection. EX mode skips
                                // straight to periods, because its difficulty is fixed to Hell at
                                // launch.
                                if (GameDifficultyMode == GameMode.Nomal)
                                {
                                    Subject.Notify(MenuEvent.OnEventPeriodSelectOpen, 0);
                                    ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.DifficultySelect;
                                }
                                else
                                {
                                    Subject.Notify(MenuEvent.OnEventExPeriodSelectOpen, 0);
                                    ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.PeriodSelect;
                                }
                                // Rebuilds both text lists for the mission just chosen, since
                                // unlocked difficulties and reached periods can differ per stage.
                                InitializeDifficultyText();
                                InitializePeriodText();
                                // Self-assignments re-check the kept cursors against the rebuilt
                                // lists, so a cursor outside the new range wraps to the first
                                // entry.
                                ViewReference.SelectDifficultyMenuIndex = ViewReference.SelectDifficultyMenuIndex;
                                ViewReference.SelectedPeriodMenuIndex = ViewReference.SelectedPeriodMenuIndex;
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                                //決定音再生
                                Subject.Notify(MenuEvent.OnEventEnter, 0);
                                // SOUND
                                UISound.PlaySelectDifficultyVoice();
                                break;
                            case MissionSelectViewModel.MissionMenuMode.DifficultySelect:
                                // Keeps both cursors and re-checks them against the current lists.
                                ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.PeriodSelect;
                                ViewReference.SelectDifficultyMenuIndex = ViewReference.SelectDifficultyMenuIndex;
                                ViewReference.SelectedPeriodMenuIndex = ViewReference.SelectedPeriodMenuIndex;
                                //決定音再生
                                Subject.Notify(MenuEvent.OnEventEnter, 0);
                                break;
                            //PeriodSelectからMissionStart
                            case MissionSelectViewModel.MissionMenuMode.PeriodSelect:
                                // A confirm step only; nothing is launched until the next Enter.
                                ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.MissionStart;
                                //決定音再生
                                Subject.Notify(MenuEvent.OnEventEnter, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.MissionStart:
                                //通常状態
                                if (GameDifficultyMode == GameMode.Nomal)
                                {
                                    // The mission number is list position plus one. The chosen
                                    // period is stored as both the start period and the current
                                    // period.
                                    ModelObject.ViewModelReference.StartMissionNo = ViewReference.SelectedMissionMenuIndex + 1;
                                    ModelObject.ViewModelReference.MissionNo = ModelObject.ViewModelReference.StartMissionNo;
                                    ModelObject.ViewModelReference.Difficulty = ViewReference.SelectDifficultyMenuIndex;
                                    ModelObject.ViewModelReference.StartPeriod = ViewReference.SelectedPeriodMenuIndex;
                                    ModelObject.ViewModelReference.Period = ViewReference.SelectedPeriodMenuIndex;
                                }
                                //ハードモード状態
                                else
                                {
                                    ModelObject.ViewModelReference.StartMissionNo = ViewReference.SelectedMissionMenuIndex + 1;
                                    ModelObject.ViewModelReference.MissionNo = ModelObject.ViewModelReference.StartMissionNo;
                                    // The value of the inner assignment is Difficulties.Hell
                                    // itself, so the model receives Hell. This holds even though
                                    // Hell has no DifficultyText entry and the cursor setter may
                                    // wrap the stored cursor.
                                    ModelObject.ViewModelReference.Difficulty = ViewReference.SelectDifficultyMenuIndex = Difficulties.Hell;
                                    ModelObject.ViewModelReference.StartPeriod = ViewReference.SelectedPeriodMenuIndex;
                                    ModelObject.ViewModelReference.Period = ViewReference.SelectedPeriodMenuIndex;
                                }
                                Debug.Log("StartMissionNo:" + ModelObject.ViewModelReference.StartMissionNo);
                                //決定音再生
                                Subject.Notify(MenuEvent.OnEventEnter, 0);
                                // Called only after every field of ModelObject.ViewModelReference
                                // has been written.
                                ModelObject.SetMissionData();
                                // Deactivating blocks all further input cases until the next Open.
                                IsActive = false;
                                break;

                            default:
                                break;
                        }
                        // A single refresh covers every Enter step, including the launch.
                        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
                    break;
                // Cancel walks back one step. From the mission list it leaves the menu.
                case MenuEvent.OnInputDownCancel:
                    if (IsActive && IsInput)
                    {
                        switch (ViewReference.MenuMode)
                        {
                            case MissionSelectViewModel.MissionMenuMode.MissionSelect:
                                // Closes the menu and hands control back to the top menu.
                                MissionSelectCancel();
                                //取り消し音再生
                                Subject.Notify(MenuEvent.OnEventCancel, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.DifficultySelect:
                                // Returns to the mission list and closes the period/difficulty
                                // panel.
                                ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.MissionSelect;
                                Subject.Notify(MenuEvent.OnEventPeriodSelectClose, 0);
                                //取り消し音再生
                                Subject.Notify(MenuEvent.OnEventCancel, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.PeriodSelect:
                                // Normal mode returns to difficulty selection. EX mode skipped
                                // that step, so it goes back to the mission list and closes the EX
                                // period panel.
                                if (GameDifficultyMode == GameMode.Nomal)
                                {
                                    ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.DifficultySelect;
                                }
                                else
                                {
                                    Subject.Notify(MenuEvent.OnEventExPeriodSelectClose, 0);
                                    ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.MissionSelect;
                                }
                                //取り消し音再生
                                Subject.Notify(MenuEvent.OnEventCancel, 0);
                                break;
                            case MissionSelectViewModel.MissionMenuMode.MissionStart:
                                // Leaves the confirm step without changing any cursor.
                                ViewReference.MenuMode = MissionSelectViewModel.MissionMenuMode.PeriodSelect;
                                //取り消し音再生
                                Subject.Notify(MenuEvent.OnEventCancel, 0);
                                break;

                            default:
                                break;
                        }
                        // A single refresh covers every Cancel step.
                        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
                    break;

                default:
                    break;
                
            }
    }
    /// <summary>
    /// イニシャライズ
    /// </summary>
    protected override void Initialize()
    {
        // The menu starts hidden and inactive. Hiding sends GoClose unless the window animator is
        // already in its hide state.
        IsActive = false;
        IsView = false;
    }
    /// <summary>
    /// オープン
    /// </summary>
    protected override void Open()
    {
        // Open enables the menu, rebuilds all lists, restores the scroll position and then fills
        // the information panel. The panel step reads the lists built before it.
        IsActive = true;
        IsView = true;
        IsInput = true;
        ViewReference.IsOpen = true;
        
        InitializeViewReference();

        // Restores the top row saved by the previous Close.
        ScrollList.ListSetup(TopIndex);
        Debug.Log("MissionSelect TopIndex:" + TopIndex);
        // Self-assignment re-clamps the mission cursor against the rebuilt mission list, which may
        // be shorter than when the menu was last closed, before the info panel reads it.
        ViewReference.SelectedMissionMenuIndex = ViewReference.SelectedMissionMenuIndex;
        SetMissionInfomationViewList(ViewReference.SelectedMissionMenuIndex);
        // Announces the open after the data is ready.
        Subject.Notify(MenuEvent.OnEventMissionSelectMenuOpen, 0);
        
    }
    /// <summary>
    /// クローズ
    /// </summary>
    protected override void Close()
    {
        IsView = false;
        IsActive = false;
        IsInput = false;
        ViewReference.IsOpen = false;
        // Saves the scroll position so the next Open can restore it.
        TopIndex = ScrollList.ViewTopIndex;
        UpArrow.SetActive(false);
        DownArrow.SetActive(false);
        // Sends the same data refresh as InitializeViewReference, after the flags and arrows
        // change.
        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
    }
    private void InitializeViewReference()
    {
        // Localized headings for the period/difficulty panel.
        ViewReference.PeriodTitle = GetText("MissionInformation/PeriodSelect/PeriodTitle");
        ViewReference.DifficultyTitle = GetText("MissionInformation/PeriodSelect/DifficultyTitle");
        ViewReference.WarningTitle = GetText("MissionInformation/PeriodSelect/WarningTitle");
        ViewReference.MissionStart = GetText("MissionInformation/PeriodSelect/MissionStart");
        // The start-ready flag is cleared on each open.
        ViewReference.IsMissionStartReady = false;
        // Going through the setter copies row 0 of MissionInfomationViewList into SelectedMission
        // and ViewReference. Open later overwrites the title, image, description and stage with
        // SetMissionInfomationViewList.
        SelectedIndex = 0;
        // The mission list is built before the texts. The scroll list length below depends on its
        // final count.
        InitializeMissionInfomationList();
        InitializeDifficultyText();
        InitializePeriodText();
        // The cursors are reset after the texts are built, so the setters check begining and Easy
        // against the new counts.
        ViewReference.SelectedPeriodMenuIndex = Periods.begining;
        ViewReference.SelectDifficultyMenuIndex = Difficulties.Easy;
        // Tells the list widget how many rows exist.
        ScrollList.SetListMax(ViewReference.MissionInfomationList.Count);
        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
    }
    /// <summary>
    /// アップデート
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
    }
    //--プロパティ--
    //--ViewReference---
    private ViewReferenceData viewReferenceData;
    /// <summary>
    /// Created on first read with this view model as parent, so its setters can send events through
    /// Parent.Subject.
    /// </summary>
    public ViewReferenceData ViewReference
    {
        get
        {
            if (viewReferenceData == null)
            {
                viewReferenceData = new ViewReferenceData(this);
            }
            return viewReferenceData;
        }
    }
    
    /// <summary>
    /// Holds everything the mission-select views display, together with the three cursors. Its
    /// cursor setters wrap out-of-range values using the current list and dictionary sizes.
    /// </summary>
    public class ViewReferenceData
    {
        /// <summary>
        /// Used only to reach the parent's Subject for cursor-move events.
        /// </summary>
        private MissionSelectViewModel Parent;
        public int Id;
        public int Stage;
        public string PeriodTitle;
        public string DifficultyTitle;
        public string WarningTitle;
        public string MissionStart;
        public Dictionary<Difficulties, string> difficultyText;
        public Dictionary<Periods, string> periodText;
        public string MissionTitle;
        public string MissionDescription;
        public string ImageID;


        //難易度クリア状況
        public bool[] IsClearDifficulty = new bool[System.Enum.GetValues(typeof(Difficulties)).Length];

        /// <summary>
        /// Defaults to MissionSelect, the enum's first member.
        /// </summary>
        MissionSelectViewModel.MissionMenuMode menuMode;

        /// <summary>
        /// Set by DifficultySelectEnter and MissionStartEnter, and cleared on open and by
        /// MissionStartCancel.
        /// </summary>
        public bool IsMissionStartReady;


        public List<MissonInfomation> missionInfomationList;

        /// <summary>
        /// Backing fields for the wrapping cursor properties below. The difficulty and period
        /// setters compare against these fields before storing.
        /// </summary>
        int selectedMissionMenuIndex;
        Periods selectedPeriodMenuIndex;
        Difficulties selectDifficultyMenuIndex;


        /// <summary>
        /// Private, so an instance can only be built with a parent.
        /// </summary>
        private ViewReferenceData()
        {
        }
        public ViewReferenceData(MissionSelectViewModel parent)
        {
            this.Parent = parent;
        }
        /// <summary>
        /// Created on first read. Its Count is the exclusive upper bound for
        /// SelectDifficultyMenuIndex.
        /// </summary>
        public Dictionary<Difficulties, string> DifficultyText
        {
            get
            {
                if (difficultyText == null)
                {
                    difficultyText = new Dictionary<Difficulties, string>();
                }
                return difficultyText;
            }
        }
        /// <summary>
        /// Created on first read. Its Count is the exclusive upper bound for
        /// SelectedPeriodMenuIndex.
        /// </summary>
        public Dictionary<Periods, string> PeriodText
        {
            get
            {
                if (periodText == null)
                {
                    periodText = new Dictionary<Periods, string>();
                }
                return periodText;
            }
        }
        public MissionSelectViewModel.MissionMenuMode MenuMode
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
        /// Created empty on first read. Its Count bounds SelectedMissionMenuIndex.
        /// </summary>
        public List<MissonInfomation> MissionInfomationList
        {
            get
            {
                if (missionInfomationList == null)
                {
                    missionInfomationList = new List<MissonInfomation>(0);
                }
                return missionInfomationList;
            }
        }

        public bool IsEnter
        {
            get;
            internal set;
        }
        public bool IsOpen
        {
            get;
            internal set;
        }

        /// <summary>
        /// Wraps in both directions: with 4 missions, -1 becomes 3 and 4 becomes 0. Any negative
        /// value goes to the last entry. On an empty list, -1 is stored. This setter sends no
        /// cursor event.
        /// </summary>
        public int SelectedMissionMenuIndex
        {
            get
            {
                return selectedMissionMenuIndex;
            }
            set
            {
                if (value < 0)
                {
                    value = MissionInfomationList.Count - 1;
                }
                if (MissionInfomationList.Count <= value)
                {
                    value = 0;
                }
                selectedMissionMenuIndex = value;
            }
        }
        public Periods SelectedPeriodMenuIndex
        {
            get
            {
                return selectedPeriodMenuIndex;
            }
            set
            {
                // A negative value wraps to the last period, relying on period keys running from 0
                // to Count-1.
                if (value < 0)
                {
                    value = (Periods)(PeriodText.Count - 1);
                }
                if (PeriodText.Count <= (int)value)
                {
                    value = Periods.begining;
                }
                // A cursor-move event is sent only when the value actually changes, so
                // self-assignments that keep the value stay silent.
                if (selectedPeriodMenuIndex != value)
                {
                    Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                }
                selectedPeriodMenuIndex = value;
            }
        }
        public Difficulties SelectDifficultyMenuIndex
        {
            get
            {
                return selectDifficultyMenuIndex;
            }
            set
            {
                // Same wrapping as the period cursor. A value past the unlocked range falls back
                // to Easy.
                if (value < 0)
                {
                    value = (Difficulties)(DifficultyText.Count - 1);
                }
                if (DifficultyText.Count <= (int)value)
                {
                    value = Difficulties.Easy;
                }
                if (selectDifficultyMenuIndex != value)
                {
                    Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                }
                selectDifficultyMenuIndex = value;
            }
        }
    }
    //---ビューレフ-終わり

    //--SelectedMission--
    public int SelectedIndex
    {
        get
        {
            return selectedIndex;
        }
        // Cursor inside a window of ViewListMax rows. An overflow past either edge scrolls
        // TopIndex instead. With ViewListMax 5 and TopIndex 2, setting 6 makes TopIndex 4 and the
        // cursor 4, and setting -1 makes TopIndex 1 and the cursor 0. TopIndex itself is not
        // bounded here.
        set
        {

            if (value < 0)
            {
                TopIndex += value;
                value = 0;
            }
            if (ViewListMax <= value)
            {
                TopIndex += value - (ViewListMax - 1);
                value = ViewListMax - 1;
            }
            selectedIndex = value;
            // The row's data comes from MissionInfomationViewList, not from
            // ViewReference.MissionInfomationList.
            SelectedMission.MissionId = MissionInfomationViewList[selectedIndex].Id;

            ViewReference.Id = MissionInfomationViewList[selectedIndex].Id;
            ViewReference.Stage = MissionInfomationViewList[selectedIndex].Stage;
            ViewReference.MissionTitle = MissionInfomationViewList[selectedIndex].MissionTitle;
            ViewReference.MissionDescription = MissionInfomationViewList[selectedIndex].MissionDescription;
            ViewReference.ImageID = MissionInfomationViewList[selectedIndex].ImageID;
            // Called after Stage is set, because the medals are looked up by ViewReference.Stage.
            InitMedal();
            //ミッションインフォメーション作成するイベント通知
            Subject.Notify(MenuEvent.OnPropertyMissionIndex, 0);
        }
    }

    
    /// <summary>
    /// メダルの色割り当てクリアしてたら変更
    /// </summary>
    private void InitMedal()
    {
        // Entry i holds whether the difficulty with enum value i was cleared on the current stage.
        // The array has one slot per enum member.
        for (int i = 0; i < ViewReference.IsClearDifficulty.Length; ++i)
        {
            ViewReference.IsClearDifficulty[i] = Singleton<SaveData>.Instance.IsMissionCleared((Difficulties)i, ViewReference.Stage);
        }
        // Normal mode shows the five non-Hell medal backgrounds and hides Hell's. EX mode does the
        // reverse.
        if (GameDifficultyMode != GameMode.DifficultyHell)
        {
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageEasy").gameObject.SetActive(true);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageNormal").gameObject.SetActive(true);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageHard").gameObject.SetActive(true);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageHardest").gameObject.SetActive(true);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageInferno").gameObject.SetActive(true);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageHell").gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageEasy").gameObject.SetActive(false);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageNormal").gameObject.SetActive(false);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageHard").gameObject.SetActive(false);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageHardest").gameObject.SetActive(false);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageInferno").gameObject.SetActive(false);
            this.gameObject.transform.Find("InformationWindow/Panel/MissionImage/MedalPanel/BGImageHell").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 選択中ミッション
    /// </summary>
    public SelectedMission SelectedMission
    {
        // Created on first read, so setters and SelectedIndex can write into it without a null
        // check.
        get
        {
            if (selectedMission == null)
            {
                selectedMission = new SelectedMission();
            }
            return selectedMission;
        }
        set
        {
            selectedMission = value;
        }
    }

    /// <summary>
    /// Each of these setters writes one field and then sends OnPropertySelectedMission so listeners
    /// can redraw.
    /// </summary>
    public void SetSelectedMissionMissionId(int value)
    {
        SelectedMission.MissionId = value;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
    }

    public void SetSelectedMissionMissionPeriod(Periods value)
    {
        SelectedMission.MissionPeriod = value;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
    }

    public void SetSelectedMissionMissionDifficulty(Difficulties value)
    {
        SelectedMission.MissionDifficulty = value;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
    }
    //終わり
    //--プロパティ終わり--

    //--State処理-
    public void MissionSelectEnter()
    {
        // Sends only panel events and changes no state of its own.
        Subject.Notify(MenuEvent.OnEventPeriodSelectOpen, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectOpen, 0);
        Subject.Notify(MenuEvent.OnEventMissionSelectMenuNoActive, 0);
    }
    public void MissionSelectCancel()
    {
        // Close runs first so the scroll position is saved before the top menu takes over.
        Close();
        ModelObject.SetMenuMode(OperationsHeadquartersMenu.TopMenu);
    }

    public void PeriodSelectEnter()
    {
        Subject.Notify(MenuEvent.OnEventDifficultySelectActive, 0);
        Subject.Notify(MenuEvent.OnEventPeriodSelectNoActive, 0);
    }

    public void PeriodSelectCancel()
    {
        Subject.Notify(MenuEvent.OnEventPeriodSelectClose, 0);
        Subject.Notify(MenuEvent.OnEventMissionSelectMenuActive, 0);
        // Re-enables input on the mission list after the period panel closes.
        IsActive = true;
        IsInput = true;
    }

    public void DifficultySelectEnter()
    {
        // Marks the mission as ready to start and publishes the change before moving focus to the
        // start button.
        ViewReference.IsMissionStartReady = true;
        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectNoActive, 0);
        Subject.Notify(MenuEvent.OnEventMissionStartActive, 0);

    }

    public void DifficultySelectCancel()
    {
        IsInput = true;
        Subject.Notify(MenuEvent.OnPropertySelectedMission, 0);
        Subject.Notify(MenuEvent.OnEventPeriodSelectActive, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectNoActive, 0);
    }

    public void MissionStartEnter()
    {
        // Uses SelectedIndex, the row inside the visible window, plus one. The Enter handler in
        // OnNotify uses SelectedMissionMenuIndex plus one instead.
        ModelObject.ViewModelReference.StartMissionNo = SelectedIndex + 1;
        ViewReference.IsMissionStartReady = true;
        Subject.Notify(MenuEvent.OnEventMissionStartNoActive, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectActive, 0);

    }

    public void MissionStartCancel()
    {
        // Clears the ready flag and publishes it before returning focus to difficulty selection.
        ViewReference.IsMissionStartReady = false;
        Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
        Subject.Notify(MenuEvent.OnEventMissionStartNoActive, 0);
        Subject.Notify(MenuEvent.OnEventDifficultySelectActive, 0);
        IsInput = true;
    }

    /// <summary>
    /// エンターアニメ終了したかのフラグ
    /// </summary>
    public bool IsEnterAnimeEnd
    {
        get;
        internal set;
    }

    //ミッション選択状態
    public enum MissionMenuMode
    {
        /// <summary>
        /// OnNotify's Enter handler advances through these values in declaration order, and Cancel
        /// walks back. EX mode skips DifficultySelect in both directions.
        /// </summary>
        MissionSelect,
        DifficultySelect,
        PeriodSelect,
        MissionStart,

    }

    /// <summary>
    /// 選択中のゲームモード
    /// </summary>
    public enum GameMode
    {
        /// <summary>
        /// Some checks test equal to Nomal and others test not equal to DifficultyHell. With only
        /// these two members, both select the same branch.
        /// </summary>
        Nomal,
        DifficultyHell,
    }
}
