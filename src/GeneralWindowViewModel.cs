/*
 * Drives a one-button general message window. An open event carries an optional image id and text,
 * which are stored in a nested reference object that bound views read after each
 * OnPropertyViewModelReferenceData notification. Visibility goes through an Animator's IsOpen
 * flag. Left/right, enter and cancel inputs are acted on only while the window is both active and
 * accepting input. The only menu entry returns, so enter and cancel both publish
 * OnEventGeneralWindowReturn and close the window; they differ in whether OnEventEnter or
 * OnEventCancel is sent, and when.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Rewired;

public class GeneralWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Payload expected as the data of OnEventGeneralWindowOpen; any other object type fails the
    /// as-cast, and the window opens with a cleared title and image.
    /// </summary>
    public class Message
    {
        public string ImageId;
        public string Text;
    }

    // ワーク
    private Animator windowAnimator = null;

    /// <summary>
    /// State shared with the views: the title, the image id, the menu labels and the selected menu
    /// index, which reports cursor moves through its owning view model.
    /// </summary>
    public class ViewReferenceData
    {
        /// <summary>
        /// Owner whose Subject receives the cursor-move notification from the SelectedMenuIndex
        /// setter.
        /// </summary>
        GeneralWindowViewModel Parent;
        public string ImageID;
        public string TitleText;

        /// <summary>
        /// Total is one past the last entry, so it sizes MenuTitle and bounds the selected index;
        /// with RETURN as the only entry, Total is 1.
        /// </summary>
        public enum GeneralMenuMenu
        {
            RETURN = 0,
            Total,
        }

        private int selectedMenuIndex;
        public string[] MenuTitle = new string[(int)GeneralMenuMenu.Total];

        /// <summary>
        /// Kept private so every instance is built with a parent, which the SelectedMenuIndex
        /// setter needs to send its notification.
        /// </summary>
        private ViewReferenceData()
        {
        }

        public ViewReferenceData(GeneralWindowViewModel parent)
        {
            Parent = parent;
        }

        public int SelectedMenuIndex
        {
            get { return selectedMenuIndex; }
            // Out-of-range values are replaced by 0 rather than clamped to the ends: with Total 1,
            // decrementing from 0 gives -1 and incrementing gives 1, and both are stored as 0.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if ((int)GeneralMenuMenu.Total <= value)
                {
                    value = 0;
                }

                // The cursor-move event is published only when the stored index actually changes,
                // so the reset in Open and presses that land back on 0 send nothing.
                if (selectedMenuIndex != value)
                {
                    Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                }

                selectedMenuIndex = value;
            }
        }
    }

    // ビューリファレンスデータ
    private ViewReferenceData viewReference = null;
    /// <summary>
    /// Created on first access and then reused, so all views and handlers share one instance.
    /// </summary>
    public ViewReferenceData ViewReference
    {
        get
        {
            if (null == viewReference)
            {
                this.viewReference = new ViewReferenceData(this);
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
            // Showing or hiding sets the Animator's IsOpen bool before the flag is stored; the
            // animator controller decides how that looks.
            WindowAnimator.SetBool("IsOpen", value);
            this.isView = value;
        }
    }
    #endregion

    #region "プロパティ(コンポーネント)"
    /// <summary>
    /// Looked up with GetComponent on first use and cached; the window's GameObject needs an
    /// Animator.
    /// </summary>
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
    }
    #endregion "B"

    #region "自己定義"
    /// <summary>
    /// 開く
    /// </summary>
    protected override void Open()
    {
        // Activates, shows and enables input, resets the cursor to the first entry, then clears
        // the title and image and refreshes the label before notifying views.
        IsActive = true;
        IsView = true;
        IsInput = true;
        this.ViewReference.SelectedMenuIndex = 0;

        this.InitializeViewReference();
        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    protected override void Close()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;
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
            case MenuEvent.OnEventGeneralWindowOpen:
                {
                    // Open runs first because its reference reset clears TitleText and ImageID;
                    // the message fields are written after that so they survive.
                    this.Open();
                    Message message = data as Message;
                    if (null != message)
                    {
                        this.ViewReference.ImageID = message.ImageId;
                        this.ViewReference.TitleText = message.Text;

						// Only the object named GeneralWindow is resized: a message whose text
						// contains the literal below gets 1080 by 400, and every other message
						// gets 1600 by 972.
						if (base.name == "GeneralWindow")
						{
							var rect = GetComponent<RectTransform>();
							if (message.Text.Contains("解放"))
							{
								rect.sizeDelta = new Vector2(1080, 400);
							}
							else
							{
								rect.sizeDelta = new Vector2(1600, 972);
							}
						}
                    }

                    // Sent again after the message is applied, because the notification inside
                    // Open went out while the title and image were still cleared.
                    this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                }
                break;
            case MenuEvent.OnEventGeneralWindowClose:
                {
                    this.Close();
                }
                break;
            case MenuEvent.OnInputDownLeft:
            case MenuEvent.OnInputTriggerLeft:
                {
                    // Ignored while closed or while input is disabled, so a hidden window does not
                    // react to shared input events.
                    if (IsActive && IsInput)
                    {
                        this.ViewReference.SelectedMenuIndex--;
                        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
                }
                break;
            case MenuEvent.OnInputDownRight:
            case MenuEvent.OnInputTriggerRight:
                {
                    if (IsActive && IsInput)
                    {
                        this.ViewReference.SelectedMenuIndex++;
                        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
                }
                break;
            case MenuEvent.OnInputDownEnter:
                {
                    if (IsActive && IsInput)
                    {
                        switch (this.ViewReference.SelectedMenuIndex)
                        {
                            case (int)ViewReferenceData.GeneralMenuMenu.RETURN:
                                {
                                    // The return event goes out first, then the enter event, and
                                    // only then does the window close.
                                    Subject.Notify(MenuEvent.OnEventGeneralWindowReturn, 0);
                                    Subject.Notify(MenuEvent.OnEventEnter, 0);
                                    this.Close();
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                break;
            case MenuEvent.OnInputDownCancel:
                {
                    if (IsActive && IsInput)
                    {
                        // Same return notification as enter, but the window is closed before
                        // OnEventCancel is sent.
                        Subject.Notify(MenuEvent.OnEventGeneralWindowReturn, 0);
                        this.Close();
                        Subject.Notify(MenuEvent.OnEventCancel, 0);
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
        // Starts hidden and inactive but fills the menu label, so views have text before the first
        // open.
        IsActive = false;
        IsView = false;
        IsInput = false;
        InitializeViewReference();
    }

    private void InitializeViewReference()
    {
        // The label comes from the text table under the shown key; the title and image are reset
        // so an open without a message shows neither.
        ViewReference.MenuTitle[(int)ViewReferenceData.GeneralMenuMenu.RETURN] = GetText("GeneralWindow/Return");
        ViewReference.TitleText = string.Empty;
        ViewReference.ImageID = null;
    }
    #endregion
}
