/*
 * Shows and hides a menu background. OnNotify turns the background open and close events into Open
 * and Close, which toggle a child object named "ViewPanel" and the IsView flag of a shared
 * ViewReferenceData. Initialize and Open publish OnPropertyViewModelReferenceData through Subject,
 * passing 0 as the data. Close only clears the two flags. Both the panel and the reference object
 * are fetched or created on first use and kept for later calls.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class BGViewModel : ViewModelBase
{
    //=========================================================================
    // 変数定義
    //=========================================================================
    private GameObject viewObject;
    private ViewReferenceData viewReferenceData;

    //=========================================================================
    // プロパティ定義
    //=========================================================================
    protected override bool IsView
    {
        get { return isView; }
        // The panel is switched before the flag is stored, so the first assignment also triggers
        // the ViewPanel lookup below.
        set
        {
            ViewObject.SetActive(value);
            isView = value;
        }
    }

    public GameObject ViewObject
    {
        get
        {
            // Unity's overloaded equality is used here, so a destroyed panel also counts as null
            // and is looked up again. Transform.Find with a plain name searches direct children
            // only. If no child is named ViewPanel, Find returns null and the .gameObject access
            // throws.
            if (null == viewObject)
            {
                viewObject = gameObject.transform.Find("ViewPanel").gameObject;
            }
            return viewObject;
        }
    }

    //=========================================================================
    // Methods
    //=========================================================================
    //-------------------------------------------------------------------------
    // 初期化・生成・消滅
    //-------------------------------------------------------------------------
    public override void OnNotify(MenuEvent eventType, object data)
    {
        // Only the two background events are handled; every other event is ignored, and the data
        // argument is not read.
        switch (eventType)
        {
            /////////////////////////////////////////////////////////////////////////////
            // 背景の表示
            /////////////////////////////////////////////////////////////////////////////
            case MenuEvent.OnEventBGOpen:
                Open();
                break;
            /////////////////////////////////////////////////////////////////////////////
            // 背景の非表示
            /////////////////////////////////////////////////////////////////////////////
            case MenuEvent.OnEventBGClose:
                Close();
                break;
            default:
                break;
        }
    }
    protected override void Initialize()
    {
        // Initialize hides the panel before resetting and announcing the reference flag, so the
        // first published state is false.
        IsView = false;
        InitializeViewReference();
    }

    protected override void Open()
    {
        IsView = true;
        ViewReference.IsView = true;
        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    protected override void Close()
    {
        // Close clears the flags in the reverse order of Open and sends no notification.
        ViewReference.IsView = false;
        IsView = false;
    }

    //-------------------------------------------------------------------------
    // 参照データのプロパティ設定
    //-------------------------------------------------------------------------
    public ViewReferenceData ViewReference
    {
        get
        {
            if (viewReferenceData == null)
            {
                // The object is created once. Open, Close and Initialize all change this same
                // instance rather than replacing it.
                viewReferenceData = new ViewReferenceData();
            }

            return this.viewReferenceData;
        }
    }

    private void InitializeViewReference()
    {
        ViewReference.IsView = false;
        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    /// <summary>
    /// ビューで参照するデータ群
    /// </summary>
    public class ViewReferenceData
    {
        /// <summary>表示・非表示</summary>
        public bool IsView;
    }

}
