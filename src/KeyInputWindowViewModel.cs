/*
 * Captures one new key binding. An open event carries the key setting menu entry to rebind. The
 * window then ignores input until every pad and keyboard key is up; after that, each frame polls
 * the game pad first and the keyboard second. The first key reported is assigned to that entry's
 * InputKey through the model, the key setting menu is told to become active again, and the window
 * closes. Opening pushes an instruction title onto the footer, and closing pops it.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class KeyInputWindowViewModel : ViewModelBase
{
    // ワーク
    [SerializeField]
    private KeySettingWindowViewModel KeySettingWindowViewModel;

    /// <summary>
    /// Entry being rebound, taken from the open event's data and used as an index into the key
    /// setting items.
    /// </summary>
    private KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu KeySettingIndex;

    /// <summary>
    /// Set on every open so the press that opened this window is not taken as the new binding while
    /// it is still held.
    /// </summary>
    private bool waitingForAllKeysReleased;
    private Animator windowAnimator = null;



    public class ViewReferenceData
    {
        public string ActionText = string.Empty;
        public string InputText = string.Empty;
        public string DescriptionText = string.Empty;
    }

    // ビューリファレンスデータ
    private ViewReferenceData viewReference = null;
    public ViewReferenceData ViewReference
    {
        get
        {
            if (null == viewReference)
            {
                this.viewReference = new ViewReferenceData();
            }

            return viewReference;
        }
    }


    #region "プロパティ"
    protected override bool IsView
    {
        get
        {
            return this.isView;
        }
        set
        {
            // The animator plays the open or close state through IsOpen; the flag is stored
            // afterwards.
            WindowAnimator.SetBool("IsOpen", value);
            this.isView = value;
        }
    }
    #endregion

    #region "プロパティ(コンポーネント)"
    private Animator WindowAnimator
    {
        get
        {
            if (null == windowAnimator)
            {
                windowAnimator
                    = GetComponent<Animator>();
            }

            return windowAnimator;
        }
    }
    #endregion

    #region "Unity標準"
    /// <summary>
    /// 初期化処理(シーン開始時に一度だけ呼ばれる)
    /// </summary>
    protected override void Start()
    {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // 入力処理
        if (IsActive)
        {
            // Polling runs only while active; InputCheck repeats the active test and also requires
            // input to be enabled.
            InputCheck();
        }
    }

    private void InputCheck()
    {
        if (!IsActive) return;
        if (!IsInput) return;
        string code = SystemManager.Instance.GamePad.GetAnyGamePadKey();
        Debug.Log("code / " + code);
        // Nothing is captured until one frame reports no pad or keyboard key held; only then is
        // capture allowed.
        if (waitingForAllKeysReleased)
        {
            if (code == null && (SystemManager.Instance.GamePad as GameInputStgInput).GetAnyKeyboardKey() == null)
            {
                waitingForAllKeysReleased = false;
            }
            return;
        }

        // A pad key wins: the keyboard is read only in frames where no pad key is reported.
        if (code != null)
        {
            IsInput = true;
            int index = (int)KeySettingIndex;
            // The chosen entry's InputKey names the action, and the pad code is stored as its
            // binding.
            KeySettingWindowViewModel.ViewReferenceData.Item item = this.KeySettingWindowViewModel.ViewReference.Items[index];
            ModelObject.AssignKey(item.InputKey, code);
            Debug.Log("Key:" + code);
            // The key setting window is reactivated before this window closes and pops the footer
            // title.
            Subject.Notify(MenuEvent.OnEventKeySettingMenuActive, 0);
            Close();
        }
        else
        {
            var input = (SystemManager.Instance.GamePad as GameInputStgInput);
            string code2 = input.GetAnyKeyboardKey();
            if (code2 != null)
            {
                IsInput = true;
                int index = (int)KeySettingIndex;
                KeySettingWindowViewModel.ViewReferenceData.Item item = this.KeySettingWindowViewModel.ViewReference.Items[index];
                // Keyboard codes go through the model's separate keyboard assignment.
                ModelObject.AssignKeyboardKey(item.InputKey, code2);
                Debug.Log("Key:" + code2);
                Subject.Notify(MenuEvent.OnEventKeySettingMenuActive, 0);
                Close();
            }
        }
    }
    #endregion "B"

    #region "自己定義"
    /// <summary>
    /// 開く
    /// </summary>
    protected override void Open()
    {
        IsActive = true;
        IsView = true;
        IsInput = true;
        waitingForAllKeysReleased = true;
        // Texts are read from the key setting window at this moment, so its selection must already
        // point at the entry being rebound.
        InitializeViewReference();
        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
        // The footer title pushed here is popped by Close.
        Subject.Notify(MenuEvent.OnEventFooterPanelPushTitle, GetText("KeyInputWindow/DescriptionText"));
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    protected override void Close()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;
        Subject.Notify(MenuEvent.OnEventFooterPanelPopTitle, 0);
    }

    /// <summary>
    /// 通知を受け取る
    /// </summary>
    /// <param name="eventType"></param>
    /// <param name="data"></param>
    public override void OnNotify(MenuEvent eventType, object data)
    {
        switch (eventType)
        {
            case MenuEvent.OnEventKeyInputOpen:
                {
                    // The data must be a boxed KeySettingMenu value; it is stored before Open so
                    // the capture targets the right entry.
                    KeySettingIndex = (KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu)data;
                    this.Open();
                }
                break;
            case MenuEvent.OnEventKeyInputClose:
                {
                    this.Close();
                }
                break;
            // Resumes polling without reopening, leaving the release wait and the texts as they
            // were.
            case MenuEvent.OnEventKeyInputActive:
                {
                    IsActive = true;
                    IsInput = true;
                }
                break;
            case MenuEvent.OnEventKeyInputNoActive:
                {
                    // Pauses polling, since Update skips InputCheck while inactive; the window
                    // stays visible.
                    IsInput = false;
                    IsActive = false;
                }
                break;
            case MenuEvent.OnInputDownEnter:
                {
                    if (IsActive && IsInput)
                    {
                    }
                }
                break;
            case MenuEvent.OnInputDownCancel:
                {
                    if (IsActive && IsInput)
                    {
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        // Starts hidden and inactive; nothing is pushed to the footer here.
        IsActive = false;
        IsView = false;
        IsInput = false;
        InitializeViewReference();
    }

    private void InitializeViewReference()
    {
        // The action and input texts are copies of the key setting window's current titles, not
        // live links.
        ViewReference.ActionText = KeySettingWindowViewModel.ViewReference.MenuTitleText;
        ViewReference.InputText = KeySettingWindowViewModel.ViewReference.InputTitleText;
        ViewReference.DescriptionText = GetText("KeyInputWindow/DescriptionText");
    }
    #endregion
}
