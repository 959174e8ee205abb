/*
 * Drives a system settings menu of eight fixed rows: resolution, screen mode, text language, voice
 * language, and four action rows (license, save reset, defaults, apply). Each row is cloned from a
 * prototype, and ViewReferenceData holds its choice strings and its current choice index. Events
 * reaching OnNotify move the cursor, step the current row's index within its choice list, or start
 * an action, and most of them then publish OnPropertyViewModelReferenceData so views redraw.
 * InitializeViewReference rebuilds the choices from screen resolutions, saved data and localized
 * text, and SetSettingData writes the chosen indices back into the model and save data. Initialize
 * must build the row objects before Open fills them with data.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SystemSettingWindowViewModel : ViewModelBase
{
    #region Field
    /// <summary>
    /// Cloned once per row by InitializePanel and hidden afterwards. It needs a RectTransform, a
    /// SystemSettingWindowMenuTextView and a SystemSettingItemView in its children, and a child
    /// named ItemPanel.
    /// </summary>
    [SerializeField] private GameObject ItemProtoType = null;       // ポーズメニューの項目
    /// <summary>
    /// Indexed by the numeric VoiceLanguage value. A voice language with no entry here leaves the
    /// current sound master in place.
    /// </summary>
    [SerializeField] private List<SoundMaster> SoundMasterList;
    /// <summary>
    /// Records which confirmation dialog was opened, so OnEventDefaultSettingMenuYes knows whether
    /// to reset settings or clear save data. Open sets it back to None.
    /// </summary>
    private DefaultMenu DefaultMenuMode = DefaultMenu.None;
    /// <summary>
    /// Told through SendOnPropertyModelReferenceData after settings change, and through
    /// CancelMenuMode when the menu is cancelled.
    /// </summary>
    [SerializeField, Tooltip("MenuManager")] private MenuManager Model;
    #endregion

    #region Classes

    /// <summary>
    /// Row state shared with the views: layout table, choice lists, current choice indices and
    /// titles, every array indexed by SystemSettingMenu values.
    /// </summary>
    public class ViewReferenceData
    {

        #region Fields

        /// <summary>
        /// Supplies IsActive and the Subject used to send cursor-move notifications.
        /// </summary>
        private SystemSettingWindowViewModel Parent;                    // ViewModel

        private List<RectTransform> itemRect = null;                   // アイテムのRectTransformを格納する配列
        private List<GameObject> itemObject = null;                    // アイテム自体のゲームオブジェクトを格納する配列

        /// <summary>
        /// One choice list per row, indexed by SystemSettingMenu. It stays null until the first
        /// InitializeViewReference, which replaces every list on each call.
        /// </summary>
        public List<string>[] ItemList;

        /// <summary>
        /// Layout in enum order. InitializePanel reads entry i for row i, so this order must match
        /// SystemSettingMenu. Ypos becomes the row's anchored Y position, and UsePanel shows the
        /// ItemPanel child only on the four setting rows.
        /// </summary>
        public Item[] Items = new Item[]{new Item( SystemSettingMenu.Resolution, -8f, true),
                                         new Item( SystemSettingMenu.FullScreen,-68f, true),
                                         new Item( SystemSettingMenu.Language,  -128f, true),
                                         new Item( SystemSettingMenu.VoiseLanguage,-188f, true),
                                         new Item( SystemSettingMenu.License, -440f, false),
                                         new Item( SystemSettingMenu.SaveDefault,-500f, false),
                                         new Item( SystemSettingMenu.DEFAULT  ,-560f, false),
                                         new Item( SystemSettingMenu.Apply,   -640f, false)
        };  //Y軸の位置を保存しているクラス配列

        private int selectedMenuIndex;      // 選択している項目
        /// <summary>
        /// Current choice index per row. The action rows have one-entry lists, so left/right
        /// clamping keeps their value at 0.
        /// </summary>
        public int[] ItemValue = new int[8];
        public string[] MenuTitle = new string[8];

        #endregion

        #region Constructor

        /// <summary>
        /// Hidden so that every instance is built with a Parent.
        /// </summary>
        private ViewReferenceData()
            : base()
        {
        }

        public ViewReferenceData(SystemSettingWindowViewModel parent)
            : base()
        {
            this.Parent = parent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// アクティブ状態
        /// </summary>
        public bool IsActive
        {
            get { return (Parent.IsActive); }
        }

        /// <summary>
        /// アイテムのRectTransformを格納する配列
        /// </summary>
        public List<RectTransform> ItemRect
        {
            get
            {
                // Created on first access, so callers never see null.
                if (null == this.itemRect)
                {
                    this.itemRect = new List<RectTransform>();
                }
                return (this.itemRect);
            }
        }

        /// <summary>
        /// アイテム自体のゲームオブジェクトを格納する配列
        /// </summary>
        public List<GameObject> ItemObject
        {
            get
            {
                if (null == this.itemObject)
                {
                    this.itemObject = new List<GameObject>();
                }
                return (this.itemObject);
            }
        }

        /// <summary>
        /// 選択アイテム番号取得
        /// </summary>
        public int SelectedMenuIndex
        {
            get
            {
                return (this.selectedMenuIndex);
            }
            // Wraps around using Total = 8: setting -1 gives 7 (Apply) and setting 8 gives 0
            // (Resolution). The cursor-move event is sent only when the wrapped value differs from
            // the current one.
            set
            {
                if (value < 0)
                {
                    value = (int)SystemSettingMenu.Total - 1;
                }
                if ((int)SystemSettingMenu.Total <= value)
                {
                    value = 0;
                }

                if (this.selectedMenuIndex != value)
                {
                    Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                }

                this.selectedMenuIndex = value;
            }
        }

        #endregion

        #region Enumerators

        /// <summary>
        /// The numeric values double as indices into Items, ItemList, ItemValue, MenuTitle and the
        /// cloned row lists. Total is the row count.
        /// </summary>
        public enum SystemSettingMenu
        {
            Resolution,
            FullScreen,
            Language,
            VoiseLanguage,
            License,
            SaveDefault,
            DEFAULT,
            Apply,

            Total
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Layout entry for one row: which row it is, its Y position, and whether it shows the
        /// value panel.
        /// </summary>
        public class Item
        {
            public SystemSettingMenu SystemSettingIndex;
            public float Ypos;
            public bool UsePanel;
            public Item(SystemSettingMenu systemSettingIndex, float ypos, bool usePanel)
            {
                SystemSettingIndex = systemSettingIndex;
                Ypos = ypos;
                UsePanel = usePanel;

            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// None means no confirmation dialog is pending.
    /// </summary>
    private enum DefaultMenu
    {
        SaveDefault,
        Default,
        None
    }

    #region Updates

    /// <summary>
    /// The setter also sets the Animator's IsOpen bool, so the window animation follows visibility.
    /// </summary>
    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            this.WindowAnimator.SetBool("IsOpen", value);
            isView = value;
        }
    }
    /// <summary>
    /// パネルの最初期化
    /// </summary>
    protected void InitializePanel()
    {
        // Creates one row per enum value in order, so ItemRect and ItemObject end up indexed like
        // SystemSettingMenu. Each call appends another full set.
        for (int i = 0; i < (int)ViewReferenceData.SystemSettingMenu.Total; i++)
        {
            GameObject clone = MenuManagerBase.Clone(this.ItemProtoType);

            Vector2 pos = clone.GetComponent<RectTransform>().anchoredPosition;
            // Keeps the prototype's X position and replaces only Y with the layout value.
            pos.y = ViewReference.Items[i].Ypos;
            clone.GetComponent<RectTransform>().anchoredPosition = pos;

            // Both views receive the row's enum value so each knows which row it renders.
            clone.GetComponentInChildren<SystemSettingWindowMenuTextView>().Index = ViewReference.Items[i].SystemSettingIndex;
            clone.GetComponentInChildren<SystemSettingItemView>().Type = ViewReference.Items[i].SystemSettingIndex;
            if (ViewReference.Items[i].UsePanel == true)
            {
                clone.transform.Find("ItemPanel").gameObject.SetActive(true);
            }
            else
            {
                clone.transform.Find("ItemPanel").gameObject.SetActive(false);
            }



            ViewReference.ItemRect.Add(clone.GetComponent<RectTransform>());
            ViewReference.ItemObject.Add(clone);
        }

        // Hidden after cloning so the prototype is not displayed as an extra row.
        this.ItemProtoType.SetActive(false);
    }


    private Animator windowAnimator = null;                           // ウィンドウアニメーター
    /// <summary>
    /// ウィンドウアニメーター
    /// </summary>
    private Animator WindowAnimator
    {
        get
        {
            // Fetched from the same GameObject on first use and cached.
            if (null == this.windowAnimator)
            {
                this.windowAnimator = this.GetComponent<Animator>();
            }
            return (this.windowAnimator);
        }
    }

	protected override void Start () {
	
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
    }

    /// <summary>
    /// 画面を開く
    /// </summary>
    protected override void Open()
    {
        // Visibility, activity and input are all switched on together.
        IsActive = true;
        IsView = true;
        IsInput = true;

        DefaultMenuMode = DefaultMenu.None;

        // Rebuilds the lists from saved and model values. Values that were stepped but never
        // applied in an earlier session are replaced.
        InitializeViewReference();
        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);  // レファレンスデータ更新
    }

    /// <summary>
    /// 画面を閉じる
    /// </summary>
    protected override void Close()
    {
        // Nothing is applied on close; edited indices are rebuilt on the next Open.
        IsActive = false;
        IsView = false;
        IsInput = false;
    }

    /// <summary>
    /// OnNorifyイベント
    /// イベントが送られた時のリアクション
    /// </summary>
    /// <param name="eventType"></param>
    public override void OnNotify(MenuEvent eventType, object data)
    {
        // モデルのプロパティを変更
        // ビューのプロパティを変更させるイベントを発行
        switch (eventType)
        {
            // Model data changed elsewhere, so rebuild the lists and republish.
            case MenuEvent.OnPropertyModelReferenceData:
                InitializeViewReference();
                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                break;

            case MenuEvent.OnEventSystemSettingMenuOpen:
                Open();
                break;

            case MenuEvent.OnEventSystemSettingMenuClose:
                Close();
                break;

            case MenuEvent.OnEventSystemSettingMenuActive:
                // Changes activity and input only, without touching IsView or the animator, so the
                // window stays open.
                IsActive = true;
                IsInput = true;
                break;

            case MenuEvent.OnEventSystemSettingMenuNoActive:
                IsInput = false;
                IsActive = false;
                break;

            // Moves to the previous row, wrapping from the first row to the last through the
            // SelectedMenuIndex setter. Input is accepted only while both IsActive and IsInput are
            // true.
            case MenuEvent.OnInputDownUp:
            case MenuEvent.OnInputTriggerUp:
                if (IsActive == true && IsInput == true)
                {
                    ViewReference.SelectedMenuIndex--;
                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);      // レファレンスデータ更新
                }
                break;

            // Moves to the next row, wrapping from Apply back to Resolution.
            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:
                if (IsActive == true && IsInput == true)
                {
                    ViewReference.SelectedMenuIndex++;
                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);      // レファレンスデータ更新
                }
                break;

            case MenuEvent.OnInputDownLeft:
            case MenuEvent.OnInputTriggerLeft:
                if (IsActive == true && IsInput == true)
                {
                    if (IsActive == true && IsInput == true)
                    {
                        // Steps the current row's index down, then clamps it into 0..Count-1. For
                        // example, on the two-choice screen row, 0 becomes -1 and is clamped back
                        // to 0.
                        ViewReference.ItemValue[ViewReference.SelectedMenuIndex]--;

                        if (ViewReference.ItemValue[ViewReference.SelectedMenuIndex] < 0)
                        {
                            ViewReference.ItemValue[ViewReference.SelectedMenuIndex] = 0;
                        }
                        if(ViewReference.ItemList[ViewReference.SelectedMenuIndex].Count <= ViewReference.ItemValue[ViewReference.SelectedMenuIndex])
                        {
                            ViewReference.ItemValue[ViewReference.SelectedMenuIndex] = ViewReference.ItemList[ViewReference.SelectedMenuIndex].Count - 1;
                        }
                    }
                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);      // レファレンスデータ更新
                }
                break;

            case MenuEvent.OnInputDownRight:
            case MenuEvent.OnInputTriggerRight:
                if (IsActive == true && IsInput == true)
                {
                    // Steps up with the same clamp. On the two-choice screen row, 1 becomes 2 and
                    // is clamped to 1. No setting takes effect until Apply is chosen.
                    ViewReference.ItemValue[ViewReference.SelectedMenuIndex]++;

                    if( ViewReference.ItemValue[ViewReference.SelectedMenuIndex] < 0)
                    {
                        ViewReference.ItemValue[ViewReference.SelectedMenuIndex] = 0;
                    }
                    if (ViewReference.ItemList[ViewReference.SelectedMenuIndex].Count <= ViewReference.ItemValue[ViewReference.SelectedMenuIndex])
                    {
                        ViewReference.ItemValue[ViewReference.SelectedMenuIndex] = ViewReference.ItemList[ViewReference.SelectedMenuIndex].Count - 1;
                    }
                    
                }
                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData,1);      // レファレンスデータ更新
                break;

            case MenuEvent.OnInputDownEnter:
                if (IsActive == true && IsInput == true)
                {
                    
                    // Only the action rows react. The four setting rows change with left/right, so
                    // Enter on them does nothing.
                    switch ((ViewReferenceData.SystemSettingMenu)ViewReference.SelectedMenuIndex)
                    {

                        case ViewReferenceData.SystemSettingMenu.License:

                            // Input is disabled while the general window shows the license text.
                            // OnEventGeneralWindowReturn turns it back on.
                            this.IsActive = false;
                            this.IsInput = false;
                            GeneralWindowViewModel.Message message = new GeneralWindowViewModel.Message();
                            message.Text = GetText("GeneralWindow/License");
                            message.ImageId = null;
                            Subject.Notify(MenuEvent.OnEventGeneralWindowOpen, message);
                            Subject.Notify(MenuEvent.OnEventEnter, 0);
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);  // レファレンスデータ更新
                            break;

                        case ViewReferenceData.SystemSettingMenu.SaveDefault:

                            // The answer arrives as OnEventDefaultSettingMenuYes or No, and
                            // DefaultMenuMode tells the Yes handler which action was asked for.
                            DefaultMenuMode = DefaultMenu.SaveDefault;
                            this.IsActive = false;
                            this.IsInput = false;
                            Subject.Notify(MenuEvent.OnEventDefaultSettingMenuOpen, DefaultTextType.SaveData);
                            Subject.Notify(MenuEvent.OnEventEnter, 0);
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);  // レファレンスデータ更新
                            break;

                        case ViewReferenceData.SystemSettingMenu.DEFAULT:

                            // Same flow as SaveDefault, but the dialog gets Normal text and the
                            // Yes handler resets settings instead of save data.
                            DefaultMenuMode = DefaultMenu.Default;
                            this.IsActive = false;
                            this.IsInput = false;
                            Subject.Notify(MenuEvent.OnEventDefaultSettingMenuOpen, DefaultTextType.Normal);
                            Subject.Notify(MenuEvent.OnEventEnter, 0);
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);  // レファレンスデータ更新
                            break;

                        case ViewReferenceData.SystemSettingMenu.Apply:

                            // Writes the choices into the model and save data first. The lists are
                            // then rebuilt from the stored values before the model is told, so the
                            // display matches what was saved.
                            SetSettingData();

                            InitializeViewReference();
                            Model.SendOnPropertyModelReferenceData();
                            Subject.Notify(MenuEvent.OnEventEnter, 0);
                            break;

                        default:
                            break;
                    }
                }
                break;

            case MenuEvent.OnInputDownCancel:
                if (IsActive == true && IsInput == true)
                {
                    // Closes without applying, so stepped values are dropped. The model is told
                    // after Close.
                    Close();
                    Model.CancelMenuMode();
                    Subject.Notify(MenuEvent.OnEventCancel, 0);
                }
                break;

            case MenuEvent.OnEventDefaultSettingMenuYes:

                // Ignored while hidden. A pending mode of None matches no case, so nothing
                // happens.
                if (IsView == true)
                {
                    switch (DefaultMenuMode)
                    {
                        case DefaultMenu.Default:
                            IsActive = true;
                            IsInput = true;
                            // Resets the language values, then rebuilds the lists so the rows show
                            // them, and tells the model.
                            SetDefaultSetting();
                            InitializeViewReference();
                            Model.SendOnPropertyModelReferenceData();

                            UnityEngine.Debug.Log("Default");
                            break;

                        case DefaultMenu.SaveDefault:

                            // Clears the save data through InitAll, then reactivates and rebuilds
                            // the lists from the cleared data.
                            SaveData.Instance.InitAll();

                            ModelObject.ViewModelReference.BGMVolume = ModelObject.ViewModelReference.BGMVolume;
                            ModelObject.ViewModelReference.SEVolume = ModelObject.ViewModelReference.SEVolume;
                            ModelObject.ViewModelReference.VOICEVolume = ModelObject.ViewModelReference.VOICEVolume;

                            IsActive = true;
                            IsInput = true;
                            InitializeViewReference();
                            Model.SendOnPropertyModelReferenceData();
                            UnityEngine.Debug.Log("Save Default");
                            break;
                    }
                }
                break;

            case MenuEvent.OnEventDefaultSettingMenuNo:

                // Declining returns to the menu without changing any value.
                if (IsView == true)
                {
                    IsActive = true;
                    IsInput = true;
                    Model.SendOnPropertyModelReferenceData();
                }
                break;

            case MenuEvent.OnEventGeneralWindowReturn:

                // Closing the license window returns control to this menu.
                if (IsView == true)
                {
                    IsActive = true;
                    IsInput = true;
                    Model.SendOnPropertyModelReferenceData();
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Zeroes every choice index, then picks text and voice language from the game language
    /// reported by the Steam API. japanese gives Japanese for both; schinese or tchinese gives
    /// Chinese text with English voice; anything else gives English for both. The
    /// InitializeViewReference that follows reloads the resolution and screen rows from saved data,
    /// overwriting their zeroed indices.
    /// </summary>
    private void SetDefaultSetting()
    {
        for (int i = 0; i < ViewReference.ItemValue.Length; i++)
        {
            ViewReference.ItemValue[i]=0;
        }

        var lang = Steamworks.SteamApps.GetCurrentGameLanguage();
        if (lang == "japanese")
        {
            ModelObject.ViewModelReference.Language = Languages.Japanese;
            ModelObject.ViewModelReference.VoiceLanguage = Languages.Japanese;
        }
        else if (lang == "schinese" || lang == "tchinese")
        {
            ModelObject.ViewModelReference.Language = Languages.Chinese;
            ModelObject.ViewModelReference.VoiceLanguage = Languages.English;
        }
        else
        {
            ModelObject.ViewModelReference.Language = Languages.English;
            ModelObject.ViewModelReference.VoiceLanguage = Languages.English;
        }

    }

    protected override void Initialize()
    {
        // Starts hidden and inactive and builds the row objects once; Open only fills data.
        IsActive = false;
        IsView = false;
        IsInput = false;
        InitializePanel();
    }

    private ViewReferenceData viewReference = null;                                      // ViewModelのプロパティの値を格納するクラス
    public ViewReferenceData ViewReference
    {
        get
        {
            // Created on first access with this instance as its parent.
            if (null == this.viewReference)
            {
                this.viewReference = new ViewReferenceData(this);
            }
            return (this.viewReference);
        }
    }

    /// <summary>
    /// Viewの情報を更新します。
    /// </summary>
    private void InitializeViewReference()
    {

        // The array is allocated once, and each row gets a fresh list, so repeated calls do not
        // accumulate entries.
        if (ViewReference.ItemList == null)
        {
            ViewReference.ItemList = new List<string>[(int)ViewReferenceData.SystemSettingMenu.Total];
        }
        for(int i=0;i<(int)ViewReferenceData.SystemSettingMenu.Total;i++)
        {
            ViewReference.ItemList[i] = new List<string>(0);
        }

        // Stays 0, the first resolution, when no entry matches the saved width and height.
        var defResult = 0;

        //変更
        var resolutions = Screen.resolutions
            .OrderBy(r => r.width).ThenBy(r => r.height).ThenBy(r => r.refreshRate)
            .Distinct().ToArray();

        // Resolutions are sorted by width, height and refresh rate, with duplicates removed.
        // SetSettingData repeats the same query, so this index selects the same entry there while
        // Screen.resolutions is unchanged. When several refresh rates share the saved size, for
        // example 1920x1080 at 60 and 144, the loop keeps the later, higher-rate index.
        for (int i=0;i< resolutions.Length;i++)
        {
            ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.Resolution].Add(resolutions[i].ToString());
            if (SaveData.Instance.ScreenWidth == resolutions[i].width && SaveData.Instance.ScreenHeight == resolutions[i].height)
            {
                defResult = i;
            }
        }
        ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.Resolution] = defResult;

        //ィルスクリーン
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.FullScreen].Add(GetText("SystemSettingMenu/Screen/FullScreen"));
        // Index 0 is full screen and 1 is window. SetSettingData reads 0 as full screen, matching
        // the line below.
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.FullScreen].Add(GetText("SystemSettingMenu/Screen/Window"));
        ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.FullScreen] = (SaveData.Instance.Fullscreen ? 0 : 1);

        //言語
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.Language].Add(GetText("Meta/Language1"));
        // The text language row offers three choices, so left/right clamping keeps its index in
        // 0..2.
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.Language].Add(GetText("Meta/Language2"));
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.Language].Add(GetText("Meta/Language3"));

        //ボイス
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.VoiseLanguage].Add(GetText("Meta/Language1"));
        // The voice language row offers two choices, so its index stays in 0..1.
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.VoiseLanguage].Add(GetText("Meta/Language2"));

        //システムウィンドウ
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.License].Add(GetText("SystemSettingMenu/License"));
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.SaveDefault].Add(GetText("SystemSettingMenu/SaveDefault"));
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.DEFAULT].Add(GetText("SystemSettingMenu/DEFAULT"));
        ViewReference.ItemList[(int)ViewReferenceData.SystemSettingMenu.Apply].Add(GetText("SystemSettingMenu/Apply"));

        //　タイトル
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.Resolution] = GetText("SystemSettingMenu/Resolution");
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.FullScreen] = GetText("SystemSettingMenu/Screen");
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.Language] = GetText("SystemSettingMenu/Language");
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.VoiseLanguage] = GetText("SystemSettingMenu/VoiseLanguage");
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.License] = GetText("SystemSettingMenu/License");
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.SaveDefault] = GetText("SystemSettingMenu/SaveDefault");
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.DEFAULT] = GetText("SystemSettingMenu/DEFAULT");
        ViewReference.MenuTitle[(int)ViewReferenceData.SystemSettingMenu.Apply] = GetText("SystemSettingMenu/Apply");

        // The numeric Languages value is used directly as the choice index, so the enum order must
        // match the list order here and the cases in SetSettingData.
        ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.Language] = (int)ModelObject.ViewModelReference.Language;
        ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.VoiseLanguage] = (int)ModelObject.ViewModelReference.VoiceLanguage;
        // The sound master is switched only when SoundMasterList has an entry for the voice
        // language.
        if ((int)ModelObject.ViewModelReference.VoiceLanguage < SoundMasterList.Count)
            SoundManager.Instance.soundMaster = SoundMasterList[(int)ModelObject.ViewModelReference.VoiceLanguage];


    }

    /// <summary>
    /// Turns choice indices back into model values. The resolution is found through the same sorted
    /// query, followed by screen mode and then the text and voice languages by fixed index.
    /// Everything is saved with SaveAll, and the sound master is switched last.
    /// </summary>
    private void SetSettingData()
    {

        var resolutions = Screen.resolutions
                        .OrderBy(r => r.width).ThenBy(r => r.height).ThenBy(r => r.refreshRate)
                        .Distinct().ToArray();

        var res = resolutions[ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.Resolution]];

        ModelObject.ViewModelReference.ScreenWidth = res.width;
        ModelObject.ViewModelReference.ScreenHeight = res.height;
        ModelObject.ViewModelReference.FullScreen = ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.FullScreen] == 0;

        // The screen change is applied right after width, height and mode are set, before the
        // languages change.
        SaveData.Instance.ApplyScreenSetting();


        // Indices 0 to 4 map to languages. Any other value leaves the language unchanged.
        switch (ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.Language])
        {
            case 0:
                ModelObject.ViewModelReference.Language = Languages.Japanese;
                break;
            case 1:
                ModelObject.ViewModelReference.Language = Languages.English;
                break;
            case 2:
                ModelObject.ViewModelReference.Language = Languages.Chinese;
                break;
            case 3:
                ModelObject.ViewModelReference.Language = Languages.OtherLanguage1;
                break;
            case 4:
                ModelObject.ViewModelReference.Language = Languages.OtherLanguage2;
                break;

            default:
                break;
        }

        UnityEngine.Debug.Log("TextLang:" + ModelObject.ViewModelReference.Language);

        // Same index mapping as the text language, applied to the voice language.
        switch (ViewReference.ItemValue[(int)ViewReferenceData.SystemSettingMenu.VoiseLanguage])
        {
            case 0:
                ModelObject.ViewModelReference.VoiceLanguage = Languages.Japanese;
                break;
            case 1:
                ModelObject.ViewModelReference.VoiceLanguage = Languages.English;
                break;
            case 2:
                ModelObject.ViewModelReference.VoiceLanguage = Languages.Chinese;
                break;
            case 3:
                ModelObject.ViewModelReference.VoiceLanguage = Languages.OtherLanguage1;
                break;
            case 4:
                ModelObject.ViewModelReference.VoiceLanguage = Languages.OtherLanguage2;
                break;

            default:
                break;
        }

        UnityEngine.Debug.Log("VoiceLang:" + ModelObject.ViewModelReference.VoiceLanguage);
        // Saves only after both languages are set, so one save holds all changes.
        SaveData.Instance.SaveAll();


        // Uses the newly chosen voice language, with the same bound check as
        // InitializeViewReference.
        if((int)ModelObject.ViewModelReference.VoiceLanguage < SoundMasterList.Count)
            SoundManager.Instance.soundMaster = SoundMasterList[(int)ModelObject.ViewModelReference.VoiceLanguage];
    }
    #endregion
}
