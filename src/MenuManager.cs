/*
 * Runs the operations-headquarters menu scene. It picks the first screen from the scene transition
 * target and keeps a stack of visited screens. On each screen change it broadcasts open and close
 * events through Subject so the panels react. Each frame it polls the game pad into per-key held,
 * pressed, released and repeat flags and re-broadcasts them as numbered MenuEvents. The nested
 * ViewModelReferenceData is the shared data object that panels read and write: many of its
 * properties pass straight through to the SaveData or CommonData singletons, and several setters
 * send a refresh notification. SetMissionData, SetQuestData and the TitleBack screen leave the
 * menu by saving and then loading the next scene after a two-second fade; the class also rebinds
 * keys with swap-on-conflict and submits scores to the ranking manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using System.Linq;

/// <summary>
/// メニュー内処理の管理クラス
/// </summary>
public class MenuManager : MenuManagerBase
{
	/// <summary>
	/// メニュー設定
	/// </summary>
	[SerializeField][Tooltip("メニュー設定")]
	private List<OperationsHeadquartersMenuPanel> lines;

    [SerializeField][Tooltip("Editor上専用メニュー開始画面")]
    private OperationsHeadquartersMenu StartMenu = OperationsHeadquartersMenu.TopMenu;

	/// <summary>
	/// ビューモード
	/// </summary>
	protected override bool IsView
	{
		get { return isView; }
		set { isView = value; }
	}

    /// <summary>
    /// 画面遷移履歴
    /// </summary>
    private List<OperationsHeadquartersMenu> menuModeList;

	/// <summary>
	/// システムマネージャー
	/// </summary>
	[SerializeField]
	private SystemManager SystemManager;

	/// <summary>
	/// 入力
	/// </summary>
	private IGameInput GamePad;

	/// <summary>
	/// 設定リスト
	/// </summary>
	public List<OperationsHeadquartersMenuPanel> Lines
	{
		// Exposes the serialized panel list itself, so callers that change it change the list the
		// inspector filled in; a set replaces the whole list.
		get { return lines; }
		set { lines = value; }
	}

    /// <summary>
    /// 画面遷移履歴リスト
    /// </summary>
    public List<OperationsHeadquartersMenu> MenuModeList
    {
        get
        {
            // The history is created on first access, so callers never see null. The last entry is
            // the current screen, which ViewModelReferenceData.MenuMode reads.
            if (menuModeList == null)
                menuModeList = new List<OperationsHeadquartersMenu>();
            return menuModeList;
        }
    }

    #region データベース参照
    /// <summary>
    /// テキストマスター
    /// </summary>
    [SerializeField]
    private TextMaster textMaster;

    /// <summary>
    /// ウエポンマスター
    /// </summary>
    [SerializeField]
    private WeaponMaster weaponMaster;

    /// <summary>
    /// ウエポンタイプマスター
    /// </summary>
    [SerializeField]
    private WeaponTypeMaster weaponTypeMaster;

    /// <summary>
    /// MissionInformationマスター
    /// </summary>
    [SerializeField]
    private MissionInformationMaster missionInformationMaster;

    /// <summary>
    /// ItemInformationマスター
    /// </summary>
    [SerializeField]
    private ItemInformationMaster itemInformationMaster;

    /// <summary>
    /// ヘルプマスター
    /// </summary>
    [SerializeField]
    private HelpMaster helpMaster;

    /// <summary>
    /// ミッション演出用データ
    /// </summary>
    [SerializeField]
    private MissionSceneMaster missionSceneMaster;

    /// <summary>
    /// QuestInformationマスター
    /// </summary>
    [SerializeField]
    private QuestInformationMaster questInformationMaster;

	/// <summary>
	/// テキストマスター
	/// </summary>
	public TextMaster TextMaster
	{
		get { return textMaster; }
		set { textMaster = value; }
	}

	/// <summary>
	/// データベース参照クラス
	/// </summary>
	public WeaponMaster WeaponMaster
	{
		get { return weaponMaster; }
		set { weaponMaster = value; }
	}

	/// <summary>
	/// データベース参照クラス
	/// </summary>
	public WeaponTypeMaster WeaponTypeMaster
	{
		get { return weaponTypeMaster; }
		set { weaponTypeMaster = value; }
	}

	/// <summary>
	/// データベース参照クラス
	/// </summary>
	public MissionInformationMaster MissionInformationMaster
	{
		get { return missionInformationMaster; }
		set { missionInformationMaster = value; }
	}

	/// <summary>
	/// データベース参照クラス
	/// </summary>
	public ItemInformationMaster ItemInformationMaster
	{
		get { return itemInformationMaster; }
		set { itemInformationMaster = value; }
	}

	/// <summary>
	/// ヘルプマスター
	/// </summary>
	public HelpMaster HelpMaster
	{
		get { return helpMaster; }
		set { helpMaster = value; }
	}

	/// <summary>
	/// ミッション演出用データ
	/// </summary>
	public MissionSceneMaster MissionSceneMaster
	{
		get { return missionSceneMaster; }
	}

    /// <summary>
    /// データベース参照クラス
    /// </summary>
    public QuestInformationMaster QuestInformationMaster
    {
        get
        {
            return questInformationMaster;
        }

        set
        {
            questInformationMaster = value;
        }
    }

    /// <summary>
    /// ハードクリア情報
    /// </summary>
    public bool IsClear
    {
        get
        {
            // Recomputed from save data on every read, with Difficulties.Inferno and the constant
            // 6 as arguments; nothing is cached here.
            return Singleton<SaveData>.Instance.IsMissionCleared(Difficulties.Inferno, 6);
        }
    }

    #endregion データベース参照

	/// <summary>
	/// Startイベント
	/// </summary>
	protected override void Start()
	{
		// The cached GamePad is refreshed again from SystemManager in both key-assign methods
		// before use, while KeyUpdate reads SystemManager.Instance.GamePad directly.
		GamePad = SystemManager.Instance.GamePad;
		// Zeroes every key slot and timer so the first KeyUpdate starts with no key counted as
		// held from an earlier scene.
		ClearKey();

        SteamAchievementManager am = SingletonMonoBehaviour<SteamAchievementManager>.Instance;

        // The transition target set by the previous scene decides which screen is pushed first.
        // The default case only logs and pushes nothing, which leaves the history empty, so
        // MenuMode then reports OperationsHeadquartersMenuFirst.
        switch (SingletonMonoBehaviour<CommonData>.Instance.TransitionTo)
        {
            case TransitionTo.MenuHeadquarter:
                SetMenuMode(OperationsHeadquartersMenu.TopMenu);
                break;
            case TransitionTo.MenuResult:
                SetMenuMode(OperationsHeadquartersMenu.ScoreMenu);
                break;
            case TransitionTo.Loading:
                SetMenuMode(OperationsHeadquartersMenu.NowLoading);
                break;
            case TransitionTo.QuestSelect:
                // Reset here before the push; the QuestMenu branch of SwitchMenuMode resets it
                // again while TransitionTo is still QuestSelect.
                QuestSelectMenuViewModel.questFlag = false;   // トンチンリセット
                SetMenuMode(OperationsHeadquartersMenu.QuestMenu);
                break;
            default:
                Debug.Log("TransitionTo:" + SingletonMonoBehaviour<CommonData>.Instance.TransitionTo.ToString());
                break;
        }
	}

	/// <summary>
	/// Update イベント
	/// </summary>
	protected override void Update()
	{
        // KeyUpdate runs before the events are sent, so the notifications reflect this frame's
        // input. Initialize has already run in Awake, so the call here returns at once.
        KeyUpdate();
        // Four blocks of seven event numbers are used, one per flag kind, with the number built as
        // base + i - 1. Up (i = 1) maps to 4000, 4007, 4014 and 4021; Cancel (i = 7) maps to 4006,
        // 4013, 4020 and 4027. Several can fire in one frame: on the first held frame, both the
        // Key and the KeyDown events are sent.
        for (int i = (int)KeyMap.TargetInvalidFirst + 1; i <= (int)KeyMap.TargetLast; i++)
        {
            if (Key[i])
            {
                Subject.Notify((MenuEvent)(4000 + i - 1), 0);
            }
            if (KeyDown[i])
            {
                Subject.Notify((MenuEvent)(4007 + i - 1), 0);
            }
            if (KeyUp[i])
            {
                Subject.Notify((MenuEvent)(4014 + i - 1), 0);
            }
            if (KeyTrigger[i])
            {
                Subject.Notify((MenuEvent)(4021 + i - 1), 0);
            }
        }
		Initialize();

        // Called every frame, but it returns at once after it has set its flag.
        CheckAchievements();
    }

	#region キー操作モード

	/// <summary>
	/// TargetFirst and Up share the value 1, and TargetLast and TargetTotal both alias Cancel,
	/// which is 7. Every loop over keys therefore runs i from 1 to 7, one pass per real key, and
	/// index 0 is never used.
	/// </summary>
	protected enum KeyMap
	{
		TargetInvalidFirst,
		TargetFirst,
		Up = 1,
		Down,
		Left,
		Right,
		Pause,
		Enter,
		Cancel,
		TargetLast = Cancel,
		TargetTotal = TargetLast,
	}

	/// <summary>
	/// The length counts every name in KeyMap, aliases included, so the arrays have spare slots
	/// beyond index 7 that nothing touches.
	/// </summary>
	protected bool[] Key = new bool[Enum.GetNames(typeof(KeyMap)).Length];
	/// <summary>
	/// Holds the previous frame's Key values, copied at the top of KeyUpdate; the press and release
	/// edges come from comparing the two arrays.
	/// </summary>
	protected bool[] KeyOld = new bool[Enum.GetNames(typeof(KeyMap)).Length];
	protected bool[] KeyUp = new bool[Enum.GetNames(typeof(KeyMap)).Length];
	protected bool[] KeyDown = new bool[Enum.GetNames(typeof(KeyMap)).Length];
	protected bool[] KeyTrigger = new bool[Enum.GetNames(typeof(KeyMap)).Length];
	/// <summary>
	/// KeyDownStartTime is the total time a key has been held, and KeyPressStartTime is the time
	/// since its last repeat. Both return to 0 as soon as the key is up.
	/// </summary>
	private float[] KeyDownStartTime = new float[Enum.GetNames(typeof(KeyMap)).Length];
	private float[] KeyPressStartTime = new float[Enum.GetNames(typeof(KeyMap)).Length];

	/// <summary>
	/// スティック入力の閾値
	/// </summary>
	private float thresholdAxis = 0.4f;

	/// <summary>
	/// ボタン押しっぱなし時にOnになるまでの時間。0.0fの場合は待ち時間無し。マイナス値の場合は無効
	/// </summary>
	[Range(-1.0f, 10.0f)]
	[SerializeField][Tooltip("ボタン押しっぱなし時にOnになるまでの時間。0.0fの場合は待ち時間無し。マイナス値の場合は無効")]
	private float TriggerStartCountTime;
	/// <summary>
	/// トリガー状態時にOnになる間隔。0.0fの場合は常時On。マイナス値の場合は無効
	/// </summary>
	[Range(-1.0f, 10.0f)]
	[SerializeField][Tooltip("トリガー状態時にOnになる間隔。0.0fの場合は常時On。マイナス値の場合は無効")]
	private float TriggerWaitTime;

	/// <summary>
	/// キーの更新
	/// </summary>
	private void KeyUpdate()
	{
		// The copy must happen before the new poll. If the order were reversed, KeyOld would equal
		// Key and KeyDown and KeyUp would never fire.
		for (int i = (int)KeyMap.TargetInvalidFirst + 1; i <= (int)KeyMap.TargetLast; i++)
		{
			KeyOld[i] = Key[i];
		}

		// Each button first sets its slot outright to true or false, so no value from the previous
		// frame survives into this one.
		if (SystemManager.Instance.GamePad.GetKey(InputKeys.Pause))
		{
			Key[(int)KeyMap.Pause] = true;
		}
		else
		{
			Key[(int)KeyMap.Pause] = false;
		}

		if (SystemManager.Instance.GamePad.GetKey(InputKeys.Cancel))
		{
			Key[(int)KeyMap.Cancel] = true;
		}
		else
		{
			Key[(int)KeyMap.Cancel] = false;
		}

		if (SystemManager.Instance.GamePad.GetKey(InputKeys.Submit))
		{
			Key[(int)KeyMap.Enter] = true;
		}
		else
		{
			Key[(int)KeyMap.Enter] = false;
		}

		if (SystemManager.Instance.GamePad.GetKey(InputKeys.Up))
		{
			Key[(int)KeyMap.Up] = true;
		}
		else
		{
			Key[(int)KeyMap.Up] = false;
		}

		if (SystemManager.Instance.GamePad.GetKey(InputKeys.Down))
		{
			Key[(int)KeyMap.Down] = true;
		}
		else
		{
			Key[(int)KeyMap.Down] = false;
		}

		if (SystemManager.Instance.GamePad.GetKey(InputKeys.Left))
		{
			Key[(int)KeyMap.Left] = true;
		}
		else
		{
			Key[(int)KeyMap.Left] = false;
		}

		if (SystemManager.Instance.GamePad.GetKey(InputKeys.Right))
		{
			Key[(int)KeyMap.Right] = true;
		}
		else
		{
			Key[(int)KeyMap.Right] = false;
		}

		// The stick is ORed on top of the buttons with strict comparisons, so exactly 0.4 does not
		// count. For example, x = 0.5 sets Right, x = -0.45 sets Left, and y = 0.3 sets neither Up
		// nor Down.
		float threshold = thresholdAxis;
		float xAxis = SystemManager.Instance.GamePad.GetMoveAxis().x;
		if (threshold < xAxis || SystemManager.Instance.GamePad.GetKey(InputKeys.Right))
		{
			Key[(int)KeyMap.Right] = true;
		}

		if (xAxis < -threshold || SystemManager.Instance.GamePad.GetKey(InputKeys.Left))
		{
			Key[(int)KeyMap.Left] = true;
		}

		float yAxis = SystemManager.Instance.GamePad.GetMoveAxis().y;
		if (threshold < yAxis || SystemManager.Instance.GamePad.GetKey(InputKeys.Up))
		{
			Key[(int)KeyMap.Up] = true;
		}

		if (yAxis < -threshold || SystemManager.Instance.GamePad.GetKey(InputKeys.Down))
		{
			Key[(int)KeyMap.Down] = true;
		}

		// Derives the edge, repeat and timer state for each of the seven keys from this frame's
		// and last frame's values.
		for (int i = (int)KeyMap.TargetInvalidFirst + 1; i <= (int)KeyMap.TargetLast; i++)
		{
			if (Key[i])
			{
				KeyUp[i] = false;
				// Both timers grow before the repeat test below, so the first held frame already
				// counts its own deltaTime.
				KeyDownStartTime[i] += Time.deltaTime;
				KeyPressStartTime[i] += Time.deltaTime;

				// KeyDown is true only on the single frame where the key goes from up to held.
				if (!KeyOld[i])
				{
					KeyDown[i] = true;
				}
				else
				{
					KeyDown[i] = false;
				}
				// Repeat needs a positive TriggerStartCountTime; with 0 or a negative value
				// KeyTrigger stays false. With a start time of 0.5 and a wait of 0.1 at 60 fps,
				// the first repeat fires on about frame 30, the press timer goes back to 0, and a
				// new repeat follows about every 6 frames.
				if (0f < TriggerStartCountTime && TriggerStartCountTime <= KeyDownStartTime[i]
				&&
				(TriggerWaitTime <= KeyPressStartTime[i]))
				{
					KeyTrigger[i] = true;
					// Restarting only the press timer spaces later repeats by TriggerWaitTime
					// while the held timer keeps growing. A wait of 0 or less passes this test on
					// every frame once the start time is reached.
					KeyPressStartTime[i] = 0f;
				}
				else
				{
					KeyTrigger[i] = false;
				}
			}
			else
			{
				// On release all timers, KeyDown and KeyTrigger are cleared. KeyUp is true only on
				// the first frame after the key was let go.
				KeyDown[i] = false;
				KeyDownStartTime[i] = 0f;
				KeyPressStartTime[i] = 0f;
				KeyTrigger[i] = false;
				if (!KeyOld[i])
				{
					KeyUp[i] = false;
				}
				else
				{
					KeyUp[i] = true;
				}
			}
		}
	}

	/// <summary>
	/// Resets all seven slots, KeyOld included. A key still held when this runs therefore reports
	/// KeyDown again on the next KeyUpdate.
	/// </summary>
	protected void ClearKey()
	{
		for (int i = (int)KeyMap.TargetInvalidFirst + 1; i <= (int)KeyMap.TargetLast; i++)
		{
			Key[i] = false;
			KeyOld[i] = false;
			KeyUp[i] = false;
			KeyDown[i] = false;
			KeyTrigger[i] = false;
			KeyDownStartTime[i] = 0f;
			KeyPressStartTime[i] = 0f;
		}
	}

    #endregion キー操作モード

    /// <summary>
    /// 通知イベント
    /// </summary>
    public override void OnNotify(MenuEvent eventType, object data)
	{
		// Only OnSortieButton acts beyond logging: it re-broadcasts OnEventMessageWindowOpen with
		// data 0. Every other event, named or not, is only logged.
		switch (eventType)
		{
			case MenuEvent.OnSortieButton:
				Debug.Log("MenuManager : OnSortieButton");
				Subject.Notify(MenuEvent.OnEventMessageWindowOpen, 0);
				break;
			case MenuEvent.OnSelectWeaponButton:
				Debug.Log("MenuManager : OnSelectWeaponButton");
				break;
			case MenuEvent.OnRankingButton:
				Debug.Log("MenuManager : OnRankingButton");
				break;
			case MenuEvent.OnOptionButton:
				Debug.Log("MenuManager : OnOptionButton");
				break;
			case MenuEvent.OnSystemOptionButton:
				Debug.Log("MenuManager : OnSystemOptionButton");
				break;
			case MenuEvent.OnTitleButton:
				Debug.Log("MenuManager : OnTitleButton");
				break;
			default:
				Debug.Log("MenuManager : " + eventType);
				break;
		}
	}

	/// <summary>
	/// メニューをOpenする
	/// </summary>
	protected override void Open()
	{
	}

	/// <summary>
	/// メニューをCloseする
	/// </summary>
	protected override void Close()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		// This runs once per instance, from Awake; the call from Update every frame returns here.
		// Nothing shown clears IsInitialize.
		if (IsInitialize)
		{
			return;
		}

		// Settings are pulled into the view model, whose language and volume setters write the
		// same values back to SaveData; each volume set also sends a refresh notification.
		ViewModelReference.Language = Singleton<SaveData>.Instance.TextLanguage;
		ViewModelReference.BGMVolume = Singleton<SaveData>.Instance.BgmVolume;
		ViewModelReference.SEVolume = Singleton<SaveData>.Instance.SeVolume;
		ViewModelReference.VOICEVolume = Singleton<SaveData>.Instance.VoiceVolume;

		// The screen history is wiped here. Initialize runs in Awake, before Start pushes the
		// entry screen, so the entry screen stays in the history.
		MenuModeList.Clear();
		// The weapon ids move from SaveData into CommonData through the setters, and each setter
		// sends OnPropertySelectedInformation.
		ViewModelReference.SelectedWeapon1 = Singleton<SaveData>.Instance.Weapon1ID;
		ViewModelReference.SelectedWeapon2 = Singleton<SaveData>.Instance.Weapon2ID;
		ViewModelReference.Difficulty = SingletonMonoBehaviour<CommonData>.Instance.Difficulty;
		ViewModelReference.StartMissionNo = SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo;
		ViewModelReference.StartPeriod = SingletonMonoBehaviour<CommonData>.Instance.StartPeriod;
		ViewModelReference.MissionNo = SingletonMonoBehaviour<CommonData>.Instance.MissionNo;
		ViewModelReference.Period = SingletonMonoBehaviour<CommonData>.Instance.Period;
        ViewModelReference.Color01 = Singleton<SaveData>.Instance.Color1;
        ViewModelReference.Color02 = Singleton<SaveData>.Instance.Color2;

		// The ids are appended to the existing list instead of replacing it, and the IsInitialize
		// guard keeps this to one pass while the flag stays set.
		foreach (var id in SingletonMonoBehaviour<CommonData>.Instance.BootyWeaponsIds)
		{
			ViewModelReference.BootyWeaponsIds.Add(id);
		}

		IsInitialize = true;
	}

	/// <summary>
	/// Public path onto Subject, so ViewModelReferenceData and other outside code can broadcast
	/// without reaching into the base class.
	/// </summary>
	public void Notify(MenuEvent menuEvent, object data)
	{
		this.Subject.Notify(menuEvent, data);
	}

	public ViewModelReferenceData ViewModelReference
	{
		get
		{
			// Created on first use with this manager as its parent. Start, Initialize and every
			// panel that reads the property share this one instance.
			if (viewModelReferenceData == null)
			{
				viewModelReferenceData = new ViewModelReferenceData(this);
			}

			return viewModelReferenceData;
		}
	}

    /// <summary>
    /// viewModelReferenceData
    /// </summary>
    private ViewModelReferenceData viewModelReferenceData;

	public string GetWeaponDataName(int id)
	{
		// WeaponMaster is read as a sequence. Count walks every match, then First returns the
		// earliest entry in master order, so with duplicate ids the first one wins. An unknown id
		// gives the text "No Data".
		var selected = WeaponMaster.Where(a => a.ID == id);
		if (selected.Count() != 0)
		{
			return selected.First().Name;
		}
		else
		{
			return "No Data";
		}
	}

	public int GetWeaponDataLevel(int id)
	{
		var selected = WeaponMaster.Where(a => a.ID == id);
		if (selected.Count() != 0)
		{
			return selected.First().Level;
		}
		else
		{
			// Returns -1 when no master entry has the id.
			return -1;
		}
	}

    /// <summary>
    /// リストに追加したMenumode管理
    /// </summary>
    /// <param name="value"></param>
    public void SetMenuMode(OperationsHeadquartersMenu value)
    {
        // The screen is pushed before the switch, so MenuMode already reports the new screen while
        // its open events are handled. OnPropertyViewModelReferenceData is sent after the
        // OnPropertyModelReferenceData that SwitchMenuMode sends.
        MenuModeList.Add(value);
        SwitchMenuMode(value, MenuEntryType.Enter);
        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    /// <summary>
    /// リストから最後にMenuMode変更されたデータを削除
    /// </summary>
    public virtual void CancelMenuMode()
    {
        // Pops the current screen; with an empty history RemoveAt(-1) throws
        // ArgumentOutOfRangeException. For example, [TopMenu, WeponSelect] becomes [TopMenu] and
        // TopMenu's events run again with Cancel. When the popped entry was the last one, no
        // screen is re-entered.
        MenuModeList.RemoveAt(MenuModeList.Count - 1);
        if (MenuModeList.Count > 0)
        {
            SwitchMenuMode(MenuModeList[MenuModeList.Count - 1], MenuEntryType.Cancel);
        }
    }

    /// <summary>
    /// 設定内容を保存する
    /// </summary>
    public void SaveViewModelReference()
    {
        // SaveData-backed view model properties write on set, so this call persists whatever the
        // panels changed so far.
        Singleton<SaveData>.Instance.SaveAll();
    }

    /// <summary>
    /// Menu Enter Cancel
    /// </summary>
    public enum MenuEntryType
    {
        /// <summary>
        /// Passed as the data of each open event, so a panel can tell a fresh entry from a return
        /// through CancelMenuMode.
        /// </summary>
        Enter,
        Cancel,
    }

    /// <summary>
    /// Modeを変更する
    /// </summary>
    private void SwitchMenuMode(OperationsHeadquartersMenu mode, MenuEntryType value)
    {
        // Any mode without a case here sends only the final OnPropertyModelReferenceData.
        switch (mode)
        {
            case OperationsHeadquartersMenu.TopMenu:
                // Clearing the QuestSelect target makes later QuestMenu entries take the plain
                // open branch instead of the full rebuild.
                if (SingletonMonoBehaviour<CommonData>.Instance.TransitionTo == TransitionTo.QuestSelect)
                {
                    // 出撃前からのやり直しはない
                    SingletonMonoBehaviour<CommonData>.Instance.TransitionTo = TransitionTo.MenuHeadquarter;
                }
                // IsTopMenu is set to true here and when QuestMenu is entered from QuestSelect,
                // and false only in ResultMenu.
                ViewModelReference.IsTopMenu = true;
				Subject.Notify(MenuEvent.OnEventBGOpen, value);
				Subject.Notify(MenuEvent.OnEventFirst, value);
                Subject.Notify(MenuEvent.OnEventWingDiverOpen, value);
				Subject.Notify(MenuEvent.OnEventMessageWindowOpen, value);
				Subject.Notify(MenuEvent.OnEventEquipmentWindowOpen, value);
				Subject.Notify(MenuEvent.OnEventHeaderPanelOpen, value);
				Subject.Notify(MenuEvent.OnEventFooterPanelOpen, value);
                break;
            case OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst:
                Subject.Notify(MenuEvent.OnEventMissionSelectMenuOpen, value);
                Subject.Notify(MenuEvent.OnEventEquipmentWindowClose, value);
                break;
            case OperationsHeadquartersMenu.DifficultyHell:
                Subject.Notify(MenuEvent.OnEventExMissionSelectMenuOpen, value);
                Subject.Notify(MenuEvent.OnEventEquipmentWindowClose, value);
                break;
            case OperationsHeadquartersMenu.WeponSelect:
				Subject.Notify(MenuEvent.OnEventEquipmentPlaceOpen, value);
				Subject.Notify(MenuEvent.OnEventEquipmentWindowClose, value);
                break;
            case OperationsHeadquartersMenu.Ranking:
                Subject.Notify(MenuEvent.OnEventRankingMissionSelectMenuOpen, value);
                break;
            case OperationsHeadquartersMenu.GameSetting:
                Subject.Notify(MenuEvent.OnEventGameSettingMenuOpen, value);
                break;
            case OperationsHeadquartersMenu.SystemSetting:
                Subject.Notify(MenuEvent.OnEventSystemSettingMenuOpen, value);
                break;
            case OperationsHeadquartersMenu.Help:
                Subject.Notify(MenuEvent.OnEventHelpWindowOpen, value);
				Subject.Notify(MenuEvent.OnEventEquipmentWindowClose, value);
                break;
            case OperationsHeadquartersMenu.TitleBack:
				// The data is saved first, the music fades over 2 seconds, and the Title scene
				// loads only in the fade-complete callback. The history is left as it is.
				SaveViewModelReference();
				UISound.StopBGM(2.0f);
				CameraFade.StartAlphaFade(Color.black, false, 2.0f, 0, () => {
					SystemManager.Instance.LoadScene("Title");
				});
				break;
            case OperationsHeadquartersMenu.NowLoading:
				// The loading screen gets the background and closes the header and footer panels.
				Subject.Notify(MenuEvent.OnEventBGOpen, value);
				Subject.Notify(MenuEvent.OnEventWingDiverOpen, value);
				Subject.Notify(MenuEvent.OnEventLoadingScreenOpen, value);
                Subject.Notify(MenuEvent.OnEventHeaderPanelClose, value);
				Subject.Notify(MenuEvent.OnEventFooterPanelClose, value);
                Subject.Notify(MenuEvent.OnEventWingDiverClose, value);
                break;
            case OperationsHeadquartersMenu.ScoreMenu:
				// Data is saved on entry to the score screen, before any panel opens.
				SaveViewModelReference();
                Subject.Notify(MenuEvent.OnEventBGOpen, value);
				Subject.Notify(MenuEvent.OnEventWingDiverOpen, value);
                Subject.Notify(MenuEvent.OnEventScoreMenuOpen, value);
				Subject.Notify(MenuEvent.OnEventHeaderPanelOpen, value);
				Subject.Notify(MenuEvent.OnEventFooterPanelOpen, value);
				break;
            case OperationsHeadquartersMenu.ResultMenu:
                ViewModelReference.IsTopMenu = false;
                Subject.Notify(MenuEvent.OnEventHeaderPanelOpen, value);
                Subject.Notify(MenuEvent.OnEventFooterPanelOpen, value);
                Subject.Notify(MenuEvent.OnEventResultMenuOpen, value);
                break;
            case OperationsHeadquartersMenu.PauseMenu:
                Subject.Notify(MenuEvent.OnEventPauseMenuOpen, value);
                break;
            case OperationsHeadquartersMenu.GameOverMenu:
                Subject.Notify(MenuEvent.OnEventGameOverMenuOpen, value);
                break;
            case OperationsHeadquartersMenu.QuestMenu:
                // The full rebuild runs only when the menu scene was entered for quest select:
                // quest state is reset, the top panels reopen and the menu music starts. Otherwise
                // only the quest menu opens.
                if (SingletonMonoBehaviour<CommonData>.Instance.TransitionTo == TransitionTo.QuestSelect)
                {
                    QuestSelectMenuViewModel.questFlag = false;      // トンチンリセット

                    QuestSelectMenuViewModel.questData = new QuestData();
                    ViewModelReference.IsTopMenu = true;
                    Subject.Notify(MenuEvent.OnEventBGOpen, value);
                    Subject.Notify(MenuEvent.OnEventQuestMenuReturn, value);
                    Subject.Notify(MenuEvent.OnEventQuestSelectMenuReturn, value);
                    Subject.Notify(MenuEvent.OnEventWingDiverOpen, value);
                    Subject.Notify(MenuEvent.OnEventEquipmentWindowOpen, value);
                    Subject.Notify(MenuEvent.OnEventHeaderPanelOpen, value);
                    Subject.Notify(MenuEvent.OnEventFooterPanelOpen, value);
                    UISound.PlayMenuBGM();
                }
                else
                {
                    Subject.Notify(MenuEvent.OnEventQuestMenuOpen, value);
                }
               break;
        }
        // Always sent last, after whichever case ran or when none matched.
        Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
    }

    /// <summary>
    /// ミッションメニューのデータをセットし、次シーンに送る
    /// </summary>
    public void SetMissionData()
    {
        // The view model selection is copied into CommonData for the next scene, and MissionResult
        // is preset to Exit. The weapon ids go from CommonData into SaveData so that the save
        // below keeps them.
        SingletonMonoBehaviour<CommonData>.Instance.Difficulty = ViewModelReference.Difficulty;
        SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo = ViewModelReference.StartMissionNo;
        SingletonMonoBehaviour<CommonData>.Instance.StartPeriod = ViewModelReference.StartPeriod;
        SingletonMonoBehaviour<CommonData>.Instance.MissionNo = ViewModelReference.MissionNo;
        SingletonMonoBehaviour<CommonData>.Instance.Period = ViewModelReference.Period;
        SingletonMonoBehaviour<CommonData>.Instance.MissionResult = MissionResuts.Exit;
        Singleton<SaveData>.Instance.Weapon1ID = ViewModelReference.SelectedWeapon1;
        Singleton<SaveData>.Instance.Weapon2ID = ViewModelReference.SelectedWeapon2;

        // The panels are closed before the save and the scene change.
        Subject.Notify(MenuEvent.OnEventWingDiverClose, 0);
        Subject.Notify(MenuEvent.OnEventHeaderPanelClose, 0);
        Subject.Notify(MenuEvent.OnEventEquipmentWindowClose, 0);
        Subject.Notify(MenuEvent.OnEventMissionSelectMenuClose, 0);

		SaveViewModelReference();

        Debug.Log("StartMissonNo:" + SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo.ToString()
            + "  MissionNo:" + SingletonMonoBehaviour<CommonData>.Instance.MissionNo.ToString());
        Debug.Log("StartPeriod:" + SingletonMonoBehaviour<CommonData>.Instance.StartPeriod.ToString()
        + "  Period:" + SingletonMonoBehaviour<CommonData>.Instance.Period.ToString());

		// StartCoroutine with a string finds the method by its name, so renaming
		// NowLoadingSceneLoadCoroutine stops this call from finding it.
		StartCoroutine("NowLoadingSceneLoadCoroutine");
    }

    /// <summary>
    /// クエストメニューのデータをセットし、次シーンに送る
    /// </summary>
    public void SetQuestData()
    {
        // Only Difficulty and MissionNo are copied for a quest; the start mission and period
        // values in CommonData are left as they were.
        SingletonMonoBehaviour<CommonData>.Instance.Difficulty = ViewModelReference.Difficulty;
        SingletonMonoBehaviour<CommonData>.Instance.MissionNo = ViewModelReference.MissionNo;
        SingletonMonoBehaviour<CommonData>.Instance.QuestResult = MissionResuts.Exit;
        Singleton<SaveData>.Instance.Weapon1ID = ViewModelReference.SelectedWeapon1;
        Singleton<SaveData>.Instance.Weapon2ID = ViewModelReference.SelectedWeapon2;

        Subject.Notify(MenuEvent.OnEventConfirmQuestMenuViewRootManagerClose, 0);
        Subject.Notify(MenuEvent.OnEventQuestSelectMenuClose, 0);
        Subject.Notify(MenuEvent.OnEventQuestMenuClose, 0);
		SaveViewModelReference();

		StartCoroutine("NowLoadingSceneLoadCoroutine");
	}

	private IEnumerator NowLoadingSceneLoadCoroutine()
	{
		// The coroutine ends at once. The scene load happens in the fade callback about two
		// seconds later.
		UISound.StopBGM(2.0f);

		CameraFade.StartAlphaFade(Color.black, false, 2.0f, 0, () => {
			SystemManager.Instance.LoadScene("NowLoadingManager");
		});
		yield break;
	}

	/// <summary>
	/// 設定可能キーが押された
	/// </summary>
	/// <param name="inputKey"></param>
	/// <param name="keycode"></param>
	public void AssignKey(InputKeys inputKey, string keycode)
	{
		// Works on saved assignment table 2. The three checks run in order, and any failure
		// returns with nothing written and no notification sent.
		Debug.Log("AssignKey");
		// A direction key may not take a keycode that table 2 currently holds for Submit, Cancel
		// or Pause.
		if (inputKey == InputKeys.Up || inputKey == InputKeys.Down || inputKey == InputKeys.Left || inputKey == InputKeys.Right)
		{
			if (Singleton<SaveData>.Instance.KeyAssigns[2][(int)InputKeys.Submit] == keycode
				|| Singleton<SaveData>.Instance.KeyAssigns[2][(int)InputKeys.Cancel] == keycode || Singleton<SaveData>.Instance.KeyAssigns[2][(int)InputKeys.Pause] == keycode)
			{
				// 決定ボタン、キャンセルボタン、ポーズボタンは 上下左右に割り当て不可
				Debug.LogFormat("上下左右に決定、キャンセル、ポーズボタンは割り当て不可 {0} {1}", inputKey, keycode);
				return;
			}

		}

		// A direction key also needs a keycode that StgInput reports as a pad direction.
		if (inputKey == InputKeys.Up || inputKey == InputKeys.Down || inputKey == InputKeys.Left || inputKey == InputKeys.Right)
		{
			if (!SingletonMonoBehaviour<StgInput>.Instance.IsGamePadDirectionKey(keycode))
			{
				Debug.LogFormat("上下左右にボタンは割り当て不可 {0} {1}", inputKey, keycode);
				return;
			}
		}

		// The reverse also holds: InputKeys value 0, Boost, ChangeWeapon and Pause may not take a
		// direction keycode.
		if ((int)inputKey == 0 || inputKey == InputKeys.Boost || inputKey == InputKeys.ChangeWeapon || inputKey == InputKeys.Pause)
		{
			// 攻撃、武器交換、ブーストには十字キーは設定不可
			if (SingletonMonoBehaviour<StgInput>.Instance.IsGamePadDirectionKey(keycode))
			{
				Debug.LogFormat("攻撃、武器交換、ブーストには十字キーを設定できない {0} {1}", inputKey, keycode);
				return;
			}
		}

		// Returning when nothing changed also ensures the scan below cannot match inputKey's own
		// slot.
		if (Singleton<SaveData>.Instance.KeyAssigns[2][(int)inputKey] == keycode)
		{
			// 設定が変わってないのでさようなら
			return;
		}


		string prevkeycode = string.Empty;
		int prevkeycodeIndex = -1;          // 入れ替え相手Index

		if (Singleton<SaveData>.Instance.KeyAssigns[2].Select(a => a).Any(a => a == keycode))
		{
			// キーコードが他と被っている
			Debug.Log("kaburi");

			// Treats the InputKeys values 0 up to the member count as table indices. Submit and
			// Cancel are skipped, so they are never swapped, and if only they hold the keycode it
			// ends up in two slots. The first other match becomes the swap partner.
			for (int key = 0; key < System.Enum.GetValues(typeof(InputKeys)).Length; key++)
			{
                if (key == (int)InputKeys.Submit || key == (int)InputKeys.Cancel)
                {
                    // 決定、キャンセル はスキップ
                    continue;
                }
				if (keycode == Singleton<SaveData>.Instance.KeyAssigns[2][key])
				{
					// The partner receives inputKey's old keycode. For example, if A holds "X" and
					// B holds "Y", assigning "Y" to A leaves A with "Y" and B with "X".
					prevkeycode = Singleton<SaveData>.Instance.KeyAssigns[2][(int)inputKey];
					prevkeycodeIndex = key;
					break;
				}
			}
		}

		// The saved assignment is written before the input layer is told. On the pad path, the
		// changed key and the swapped partner are both pushed to the input.
		Singleton<SaveData>.Instance.KeyAssigns[2][(int)inputKey] = keycode;
		if (prevkeycodeIndex != -1)
		{
			Singleton<SaveData>.Instance.KeyAssigns[2][prevkeycodeIndex] = prevkeycode;
		}

		// Only a GameInputStgInput is rebound live; with any other input, only the saved table
		// changes. The partner is rebound before the changed key.
		GamePad = SystemManager.Instance.GamePad;
		if (GamePad is GameInputStgInput)
		{
			GameInputStgInput lgamepad = GamePad as GameInputStgInput;
			if (prevkeycodeIndex != -1)
			{
				lgamepad.AssignKey(InputGroup.GamePad1, (InputKeys)prevkeycodeIndex, prevkeycode);
			}
			lgamepad.AssignKey(InputGroup.GamePad1, inputKey, keycode);
		}

		// Refresh sent only after a change has been written.
		Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
	}

	/// <summary>
	/// キーボードのキーを設定する
	/// </summary>
	/// <param name="inputKey"></param>
	/// <param name="keycode"></param>
	public void AssignKeyboardKey(InputKeys inputKey, string keycode)
	{
		// 禁止キーは設定しない
		if ("Return" == keycode || "UpArrow" == keycode || "DownArrow" == keycode || "LeftArrow" == keycode || "RightArrow" == keycode)
		{
			// Any of the five listed keycode names is rejected before anything else, and nothing
			// changes.
			Debug.Log("あかん");
			return;
		}

		// Works on saved assignment table 0; an unchanged keycode returns at once.
		if (Singleton<SaveData>.Instance.KeyAssigns[(int)0][(int)inputKey] == keycode)
		{
			// 設定が変わってないのでさようなら
			return;
		}

		string prevkeycode = string.Empty;
		int prevkeycodeIndex = -1;          // 入れ替え相手Index

		if (Singleton<SaveData>.Instance.KeyAssigns[(int)0].Select(a => a).Any(a => a == keycode))
		{
			// キーコードが他と被っている
			Debug.Log("kaburi");

			// Same swap scan as in AssignKey, with Submit and Cancel skipped and the first other
			// match taken as the partner.
			for (int key = 0; key < System.Enum.GetValues(typeof(InputKeys)).Length; key++)
			{
                if (key == (int)InputKeys.Submit || key == (int)InputKeys.Cancel)
                {
                    continue;
                }
				if (keycode == Singleton<SaveData>.Instance.KeyAssigns[(int)0][key])
				{
					prevkeycode = Singleton<SaveData>.Instance.KeyAssigns[(int)0][(int)inputKey];
					prevkeycodeIndex = key;
					break;
				}
			}
		}
		// The new keycode is saved here. The partner's saved slot is written together with its
		// live rebinding, inside the branch below.
		Singleton<SaveData>.Instance.KeyAssigns[(int)0][(int)inputKey] = keycode;
		GamePad = SystemManager.Instance.GamePad;
		if (GamePad is GameInputStgInput)
		{
			GameInputStgInput lgamepad = GamePad as GameInputStgInput;
			if (prevkeycodeIndex != -1)
			{
				Singleton<SaveData>.Instance.KeyAssigns[(int)0][prevkeycodeIndex] = prevkeycode;
				lgamepad.AssignKey(InputGroup.Keyboard, (InputKeys)prevkeycodeIndex, prevkeycode);
			}
			lgamepad.AssignKey(InputGroup.Keyboard, inputKey, keycode);
		}

		Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
	}

    /// <summary>
    /// 配色を戻す
    /// </summary>
    public void SetDefaultColor()
    {
        // Each set goes through the Color01 and Color02 setters, so each one sends its own refresh
        // notification.
        ViewModelReference.Color01 = new Color(0.03529412f, 0.31764707f, 0.5058824f);
        ViewModelReference.Color02 = new Color(0.6745098f, 0.6745098f, 0.7294118f);
    }

    /// <summary>
    /// ランキングに今回の点数を登録
    /// </summary>
    public void SetRankingHighScore()
    {
        // The score comes from CommonData through the view model, and the ranking slot is chosen
        // from difficulty and mission number.
        long cur = ViewModelReference.MissionScore;

        RankingType rankingType = RankingWindowViewModel.GetRankingType(ViewModelReference.Difficulty, ViewModelReference.MissionNo);

        // ランキングに登録
        SystemManager.Instance.RankingManager.SetScore(rankingType, cur);
    }

    /// <summary>
    /// 今回の合計得点をランキングに登録
    /// </summary>
    public void SetRankingTotalHighScore()
    {
        long cur = ViewModelReference.TotalScore;

        // The total uses mission number 0 when choosing its ranking slot. TotalScore is zeroed
        // afterwards, so a second call submits 0.
        RankingType rankingType = RankingWindowViewModel.GetRankingType(ViewModelReference.Difficulty, 0);

        // ランキングに登録
        SystemManager.Instance.RankingManager.SetScore(rankingType, cur);

        // 登録後はリセット
        SingletonMonoBehaviour<CommonData>.Instance.TotalScore = 0L;
    }

    /// <summary>
    /// ViewModelReferenceのプロパティが更新されたことを通知する
    /// </summary>
    public void SendOnPropertyModelReferenceData()
    {
        // For properties whose setters do not notify, callers send this after changing them.
        Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
    }
    #region Steam集計用

    /// <summary>
    /// Set once SystemManager is initialized and never cleared in this class.
    /// </summary>
    private bool IsCheckedAchievements = false;

    /// <summary>
    /// Steamアチーブメント集計
    /// </summary>
    private void CheckAchievements()
    {
        if (IsCheckedAchievements)
        {
            return;
        }

        // Until SystemManager reports it is initialized, the flag stays false and the check runs
        // again next frame.
        if (!SystemManager.Instance.IsInitialized)
        {
            return;
        }

        IsCheckedAchievements = true;
    }

    #endregion Steam集計用

    /// <summary>
    /// ViewModelReferenceData
    /// </summary>
    public class ViewModelReferenceData
    {

		/// <summary>
		/// 親クラス
		/// </summary>
		private MenuManager Parent;

		/// <summary>
		/// トップメニュー表示中
		/// </summary>
		public bool IsTopMenu;

		/// <summary>
		/// These values live only in this object. Among their properties, only
		/// SelectedEquipmentNo's setter notifies.
		/// </summary>
		private int startMissionNo;
		private Periods startPeriod;
		private int missionNo;
		private Periods period;
		private int nextMissionNo;
		private int selectedEquipmentNo;
		private Difficulties selectedDifficulty;
		private Difficulties difficulty;
		private float loadFileDenominator;
		private float loadFileMolecule;
		private int searchMissionNo;
		private RankingSelectMenuViewModel.ViewReferenceData.SearchType searchtype;
		private long missionScore;
		/// <summary>
		/// Starts as None until a search sets it; the other fields start at their type defaults.
		/// </summary>
		private Difficulties searchDifficulty = Difficulties.None;
		private List<int> bootyWeaponsIds = new List<int>();

		/// <summary>
		/// The private parameterless constructor forces every instance to be built with a parent
		/// manager.
		/// </summary>
		private ViewModelReferenceData() { }

        public ViewModelReferenceData(MenuManager model)
        {
            Parent = model;
        }

        /// <summary>
        /// メニューモード
        /// </summary>
        public OperationsHeadquartersMenu MenuMode
        {
            get
            {
                // With an empty history, for example after the default branch in Start or after
                // popping the last entry, this falls back to OperationsHeadquartersMenuFirst.
                if (Parent.MenuModeList.Count == 0)
                {
                    return OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst;
                }
                else
                {
                    return Parent.MenuModeList[Parent.MenuModeList.Count - 1];
                }
            }
        }


		/// <summary>
		/// 画面幅
		/// </summary>
		public int ScreenWidth
		{
			// Screen, full-screen and language settings read and write SaveData directly, without
			// notifying; SaveViewModelReference persists them.
			get { return Singleton<SaveData>.Instance.ScreenWidth; }
			set { Singleton<SaveData>.Instance.ScreenWidth = value; }
		}
		/// <summary>
		/// 画面高さ
		/// </summary>
		public int ScreenHeight
		{
			get { return Singleton<SaveData>.Instance.ScreenHeight; }
			set { Singleton<SaveData>.Instance.ScreenHeight = value; }
		}
		/// <summary>
		/// 全画面フラグ
		/// </summary>
		public bool FullScreen
		{
			get { return Singleton<SaveData>.Instance.Fullscreen; }
			set { Singleton<SaveData>.Instance.Fullscreen = value; }
		}

		/// <summary>
		/// 言語
		/// </summary>
		public Languages Language
		{
			get { return Singleton<SaveData>.Instance.TextLanguage; }
			set { Singleton<SaveData>.Instance.TextLanguage = value; }
		}

		/// <summary>
		/// ボイス言語
		/// </summary>
		public Languages VoiceLanguage
		{
			get { return Singleton<SaveData>.Instance.VoiceLanguage; }
			set { Singleton<SaveData>.Instance.VoiceLanguage = value; }
		}

		/// <summary>
		/// スタートミッション番号
		/// </summary>
		public int StartMissionNo { get { return startMissionNo; } set { startMissionNo = value; } }

		/// <summary>
		/// スタート期間
		/// </summary>
		public Periods StartPeriod { get { return startPeriod; } set { startPeriod = value; } }

		/// <summary>
		/// ミッション番号
		/// </summary>
		public int MissionNo { get { return missionNo; } set { missionNo = value; } }

		/// <summary>
		/// 期間
		/// </summary>
		public Periods Period { get { return period; } set { period = value; } }

        /// <summary>
        /// 次の出撃ミッション番号
        /// </summary>
        public int NextMissionNo { get { return nextMissionNo; } set { nextMissionNo = value; } }
        /// <summary>
        /// 選択装備番号
        /// </summary>
        public int SelectedEquipmentNo { get { return selectedEquipmentNo; } set { selectedEquipmentNo = value;
                // This is the only plain-field setter that broadcasts a refresh, and it goes
                // through Parent.Notify.
                Parent.Notify(MenuEvent.OnPropertyModelReferenceData, 0); } }

        /// <summary>
        /// 1枠装備
        /// </summary>
        public int SelectedWeapon1
        {
            // Weapon choices are kept in CommonData while in the menu; SetMissionData and
            // SetQuestData copy them into SaveData.
            get { return SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID; }
            set
            {
                SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID = value;
                Parent.Subject.Notify(MenuEvent.OnPropertySelectedInformation, 0);
            }
        }
        /// <summary>
        /// 2枠装備
        /// </summary>
        public int SelectedWeapon2
        {
            get { return SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID; }
            set
            {
                SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID = value;
                Parent.Subject.Notify(MenuEvent.OnPropertySelectedInformation, 0);
            }
        }

        /// <summary>
        /// 選択難易度
        /// </summary>
        public Difficulties SelectedDifficulty { get { return selectedDifficulty; } set { selectedDifficulty = value; } }

        /// <summary>
        /// 難易度
        /// </summary>
        public Difficulties Difficulty { get { return difficulty; } set { difficulty = value; } }

        /// <summary>
        /// 分母
        /// </summary>
        public float LoadFileDenominator
        {
            get { return loadFileDenominator; }
            set
            {
                loadFileDenominator = value;
                // Each set broadcasts a refresh, so a listener sees every change to either value.
                Parent.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
            }
        }
        /// <summary>
        /// 分子
        /// </summary>
        public float LoadFileMolecule
        {
            get { return loadFileMolecule; }
            set
            {
                loadFileMolecule = value;
                Parent.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
            }
        }

        /// <summary>
        /// 検索した番号
        /// </summary>
        public int SearchMissionNo { get { return searchMissionNo; } set { searchMissionNo = value; } }

        /// <summary>
        /// 検索着目難易度
        /// </summary>
        public Difficulties SearchDifficulty { get { return searchDifficulty; } set { searchDifficulty = value; } }

        /// <summary>
        /// 検索種類
        /// </summary>
        public RankingSelectMenuViewModel.ViewReferenceData.SearchType SearchType { get { return searchtype; } set { searchtype = value; } }

		/// <summary>
		/// ミッションスコア
		/// </summary>
		public long MissionScore { get { return SingletonMonoBehaviour<CommonData>.Instance.MissionScore; } }

		/// <summary>
		/// トータルスコア
		/// </summary>
		public long TotalScore { get { return SingletonMonoBehaviour<CommonData>.Instance.TotalScore; } }

        /// <summary>
        /// 鹵獲武器リスト
        /// </summary>
        public List<int> BootyWeaponsIds { get { return bootyWeaponsIds; } set { bootyWeaponsIds = value; } }

		/// <summary>
		/// 残機
		/// </summary>
		public int Armor { get { return SingletonMonoBehaviour<CommonData>.Instance.Armor; } }

		/// <summary>
		/// 前回の残機
		/// </summary>
		public int PrevArmor { get { return SingletonMonoBehaviour<CommonData>.Instance.PrevArmor; } }

        /// <summary>
        /// 配色１
        /// </summary>
        public Color Color01 { get { return Singleton<SaveData>.Instance.Color1; }
            set
            {
                // The getter reads SaveData while the setter writes CommonData; every set sends a
                // refresh.
                SingletonMonoBehaviour<CommonData>.Instance.Color1 = value;
                Parent.Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
            }
        }

        /// <summary>
        /// 配色２
        /// </summary>
        public Color Color02 { get { return Singleton<SaveData>.Instance.Color2; }
            set
            {
                SingletonMonoBehaviour<CommonData>.Instance.Color2 = value;
                Parent.Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
            }
        }

        /// <summary>
        /// Music Volume
        /// </summary>
        public float BGMVolume
        {
            get { return Singleton<SaveData>.Instance.BgmVolume; }
            set
            {
                // Volume setters write SaveData at once and notify, so listeners see each change
                // as it is made.
                Singleton<SaveData>.Instance.BgmVolume = value;
                Parent.Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
            }
        }

        /// <summary>
        /// SE Volume
        /// </summary>
        public float SEVolume
        {
            get { return Singleton<SaveData>.Instance.SeVolume; }
            set
            {
                Singleton<SaveData>.Instance.SeVolume = value;
                Parent.Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
            }
        }

        /// <summary>
        /// Voice Volume
        /// </summary>
		public float VOICEVolume
		{
			get { return Singleton<SaveData>.Instance.VoiceVolume; }
			set
			{
				Singleton<SaveData>.Instance.VoiceVolume = value;
				Parent.Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
			}
		}
    }
}
