/*
 * Holds the header text for the menu screens and publishes OnPropertyViewModelReferenceData
 * whenever it is set, which bound views such as the header text view use to redraw. When the model
 * announces new reference data, the text is chosen from the model's current MenuMode through the
 * text table. The public setters let other code force the quest or weapon selection headers
 * directly. Visibility is a CanvasGroup alpha of 1 or 0, so the panel keeps its layout while
 * hidden.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

/// <summary>
/// ヘッダパネルに表示するテキストを管理するviewModelクラスです
/// </summary>
public class HeaderPanelViewModel : ViewModelBase
{
    // ビューリファレンスデータ
    public class ViewReferenceData
    {
        public string HeaderText;
    }


    private ViewReferenceData viewReferenceData = null;
    /// <summary>
    /// Created lazily on first access and shared by every reader.
    /// </summary>
    public ViewReferenceData ViewReference
    {
        get
        {
            if (null == viewReferenceData)
            {
                this.viewReferenceData = new ViewReferenceData();
            }
            return this.viewReferenceData;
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
            // Shows or hides by alpha only; GetComponent is called on every change, so the object
            // needs a CanvasGroup.
            if (value)
            {
                GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                GetComponent<CanvasGroup>().alpha = 0;
            }
            this.isView = value;
        }
    }
    #endregion

    #region "自己定義"
    /// <summary>
    /// 通知を受け取る
    /// </summary>
    /// <param name="eventType"></param>
    /// <param name="data"></param>
    public override void OnNotify(MenuEvent eventType, object data)
    {
        switch (eventType)
        {
            case MenuEvent.OnEventHeaderPanelOpen:
                {
                    this.Open();
                }
                break;
            case MenuEvent.OnEventHeaderPanelClose:
                {
                    this.Close();
                }
                break;

            // Model reference data changed: rebuild the header from the current menu mode.
            case MenuEvent.OnPropertyModelReferenceData:
                {
                    this.SetHeaderText();
                }
                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        // Starts hidden; the text is set only once the model reports reference data or a setter is
        // called.
        IsView = false;
    }

    /// <summary>
    /// 開く
    /// </summary>
    protected override void Open()
    {
        IsView = true;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    protected override void Close()
    {
        IsView = false;
    }

    /// <summary>
	/// ヘッダテキストを初期値に設定する
	/// </summary>
	private void InitializeViewReference()
    {
        // Sets the title-back header and tells the views to redraw.
        this.ViewReference.HeaderText = GetText("HeaderPanel/TitleBack");
        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }
    #endregion

    public void SetHeaderText_TrainingSelect()
    {
        // The level key is built from the quest menu's zero-based selection plus one, so
        // selectIndex 2 reads QuestMenu/Level3, and the header becomes the quest label, a dash,
        // and that level's text.
        ViewReference.HeaderText = GetText("HeaderPanel/Quest") + " - " + GetText("QuestMenu/Level" + (QuestMenuViewModel.selectIndex + 1));
        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    public void SetHeaderText_WeaponSelect()
    {
        ViewReference.HeaderText = GetText("HeaderPanel/WeponSelect");
        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    public void SetHeaderText_Training()
    {
        ViewReference.HeaderText = GetText("HeaderPanel/Quest");
        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    private void SetHeaderText()
    {
        // Each listed mode maps to one text key; a mode not listed leaves the previous text in
        // place, but views are still notified below.
        switch (ModelObject.ViewModelReference.MenuMode)
        {
            case OperationsHeadquartersMenu.TopMenu:
                {
                    ViewReference.HeaderText = GetText("HeaderPanel/TopMenu");
                }
                break;
            case OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst:
                {
                    ViewReference.HeaderText = GetText("HeaderPanel/MissionSelect");
                }
                break;
            case OperationsHeadquartersMenu.WeponSelect:
                {
                    ViewReference.HeaderText = GetText("HeaderPanel/WeponSelect");
                }
                break;
            case OperationsHeadquartersMenu.GameSetting:
                {
                    ViewReference.HeaderText = GetText("HeaderPanel/GameSetting");
                }
                break;
            case OperationsHeadquartersMenu.SystemSetting:
                {
                    ViewReference.HeaderText = GetText("HeaderPanel/SystemSetting");
                }
                break;


            case OperationsHeadquartersMenu.ScoreMenu:
                ViewReference.HeaderText = GetText("HeaderPanel/ScoreMenu");
                break;
            case OperationsHeadquartersMenu.ResultMenu:
                ViewReference.HeaderText = GetText("HeaderPanel/ResultMenu");
                break;
            case OperationsHeadquartersMenu.Ranking:
                ViewReference.HeaderText = GetText("HeaderPanel/Ranking");
                break;

            case OperationsHeadquartersMenu.DifficultyHell:
                ViewReference.HeaderText = GetText("HeaderPanel/ExtraMode");
                break;

            case OperationsHeadquartersMenu.QuestMenu:
                {
                    // The quest header gains the level suffix only when the shared transition
                    // target is QuestSelect; otherwise it shows the plain quest label.
                    if (SingletonMonoBehaviour<CommonData>.Instance.TransitionTo == TransitionTo.QuestSelect)
                    {
                        Debug.Log(QuestMenuViewModel.selectIndex + 1);
                        ViewReference.HeaderText = GetText("HeaderPanel/Quest") + " - " + GetText("QuestMenu/Level" + (QuestMenuViewModel.selectIndex + 1));
                    }
                    else
                    {
                        ViewReference.HeaderText = GetText("HeaderPanel/Quest");
                    }
                }
                break;
            case OperationsHeadquartersMenu.NowLoading:
                // The loading mode shows an empty header.
                ViewReference.HeaderText = string.Empty;
                break;
        }
        // Sent for every mode, including unlisted ones, so views always redraw after model data
        // changes.
        this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }
}
