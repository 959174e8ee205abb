/*
 * Runs a paged help window. On every open, the page list is rebuilt from the model's help master
 * records, with titles and descriptions looked up in the text table and an image chosen by the
 * saved text language. Left and right wrap the selected page within HelpPageTotal. SetViewData
 * then copies that page's title, counter, description and image id into the shared reference
 * object, and OnPropertyViewModelReferenceData tells the bound views to redraw. Cancel closes the
 * window and asks the model to step out of its menu mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Rewired;

public class HelpWindowViewModel : ViewModelBase
{
    /// <summary>
    /// One help entry built from a master record, with its text already resolved for the current
    /// language.
    /// </summary>
    public class HelpPage
    {
        public int Id;
        public int Page;
        public string Title;
        public string Description;
        public string ImageID;
    }

    public class Message
    {
        public string ImageId;
        public string Text;
    }

    // ワーク
    private Animator windowAnimator = null;

    /// <summary>
    /// Data read by the help views: the strings of the page on show, the full page list and the
    /// selected index.
    /// </summary>
    public class ViewReferenceData
    {
        private HelpWindowViewModel Parent;
        public string TitleText;
        public string PageText;
        public string DescriptionText;
        public string ImageId;

        public List<HelpPage> helpPageList;

        /// <summary>
        /// Not reset by Open, so a reopened window starts on the page it was left on.
        /// </summary>
        private int selectedPageIndex;
        private ViewReferenceData()
        {
        }

        public ViewReferenceData(HelpWindowViewModel parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Created empty on first read; InitializeHelpPage clears and refills it on every open.
        /// </summary>
        public List<HelpPage> HelpPageList
        {
            get
            {
                if (null == helpPageList)
                {
                    helpPageList = new List<HelpPage>(0);
                }

                return helpPageList;
            }
        }

        /// <summary>
        /// Number of pages the user can page through: the whole list when the content check passes;
        /// otherwise the last two records are left out, so with 10 records the pager shows 8 and
        /// indices run 0 to 7.
        /// </summary>
        public int HelpPageTotal
        {
            get
            {
                if (SystemManager.Instance.ChackAddContent_Steam())
                {
                    return HelpPageList.Count;
                }
                else
                {
                    return HelpPageList.Count - 2;
                }
            }
        }


        public int SelectedPageIndex
        {
            get { return selectedPageIndex; }
            // Wraps rather than clamps: with a total of 8, moving left from 0 gives -1, which
            // becomes 7, and moving right from 7 gives 8, which becomes 0.
            set
            {
                if (value < 0)
                {
                    value = HelpPageTotal - 1;
                }

                if (HelpPageTotal <= value)
                {
                    value = 0;
                }

                selectedPageIndex = value;


            }
        }
    }

    // ビューリファレンスデータ
    private ViewReferenceData viewReference = null;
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
            // The Animator, fetched once and cached, plays the open or close state through IsOpen;
            // the flag is stored afterwards.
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
    }
    #endregion "B"

    #region "自己定義"
    /// <summary>
    /// 開く
    /// </summary>
    protected override void Open()
    {
        // Enables the window, then rebuilds the page list and the current page's fields before the
        // views are told to redraw.
        IsActive = true;
        IsView = true;
        IsInput = true;

        InitializeViewReference();
        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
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
            case MenuEvent.OnEventHelpWindowOpen:
                {
                    this.Open();
                    // A second redraw notice follows the one Open already sent; both carry the
                    // same data.
                    this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                }
                break;
            case MenuEvent.OnEventHelpWindowClose:
                {
                    this.Close();
                }
                break;
            case MenuEvent.OnInputDownLeft:
            case MenuEvent.OnInputTriggerLeft:
                {
                    if (IsActive && IsInput)
                    {
                        // The view fields must be recomputed before the notification so the views
                        // read the new page.
                        ViewReference.SelectedPageIndex--;
                        SetViewData();
                        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
                }
                break;
            case MenuEvent.OnInputDownRight:
            case MenuEvent.OnInputTriggerRight:
                {
                    if (IsActive && IsInput)
                    {
                        ViewReference.SelectedPageIndex++;
                        SetViewData();
                        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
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
                        // Closes first, then the model steps out of its menu mode, then the cancel
                        // event is published.
                        Close();
                        ModelObject.CancelMenuMode();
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
        // Starts hidden but builds the page data once, so the views have content before the first
        // open.
        IsActive = false;
        IsView = false;
        IsInput = false;
        InitializeViewReference();
    }

    private void InitializeViewReference()
    {
        InitializeHelpPage();
        SetViewData();
    }

    private void InitializeHelpPage()
    {

        // Cleared first so repeated opens do not append duplicate pages.
        ViewReference.HelpPageList.Clear();
        foreach (HelpMasterRecord record in ModelObject.HelpMaster)
        {
            HelpPage helpPage = new HelpPage();
            helpPage.Id = record.ID;
            helpPage.Page = record.Page;
            helpPage.Title = GetText(record.TitleTextID);
            helpPage.Description = GetText(record.DescriptionTextID);

			// English images are the fallback for any language other than Japanese and Chinese.
			if (Singleton<SaveData>.Instance.TextLanguage == Languages.Japanese)
            {
                helpPage.ImageID = record.ImageID;
            }
			else if (Singleton<SaveData>.Instance.TextLanguage == Languages.Chinese)
            {
                helpPage.ImageID = record.ImageIDChinese;
            }
            else
            {
                helpPage.ImageID = record.ImageIDEnglish;
            }

            // Image ids containing the controls path get the suffix shown appended, so an id
            // ending in Rules/Controls loads the variant whose name has that suffix.
            if (helpPage.ImageID.Contains("Rules/Controls"))
            {
                helpPage.ImageID += "Steam";
            }
            ViewReference.HelpPageList.Add(helpPage);
        }
    }

    private void SetViewData()
    {
        Debug.Log("index:" + ViewReference.SelectedPageIndex);
        // Indexes the full list with the selected index, which the wrap keeps below HelpPageTotal;
        // the counter shows it one-based, so index 2 with a total of 8 reads 3/8.
        ViewReference.TitleText = ViewReference.HelpPageList[ViewReference.SelectedPageIndex].Title;
        ViewReference.PageText = (ViewReference.SelectedPageIndex + 1) + "/" + ViewReference.HelpPageTotal;
        ViewReference.DescriptionText = ViewReference.HelpPageList[ViewReference.SelectedPageIndex].Description;
        ViewReference.ImageId = ViewReference.HelpPageList[ViewReference.SelectedPageIndex].ImageID;
    }
    #endregion
}
