/*
 * Shows the title of the current help page: each redraw copies TitleText from the view model,
 * which refreshes it whenever the page changes or the window opens.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ウィンドウ上部テキスト項目 名称
/// </summary>
[RequireComponent(typeof(Text))]
public class HelpWindowHeaderTitleTextView : ViewTextBase<HelpWindowViewModel>
{
    #region "プロパティ"
    protected override bool IsView
    {
        get
        {
            return this.isView;
        }
        set
        {
            this.isView = value;
        }
    }
    #endregion

    #region "自己定義"
    /// <summary>
    /// 再描画
    /// </summary>
    /// <param name="data"></param>
    protected override void UpdateView(object data)
    {
        this.TextString = ViewModelObject.ViewReference.TitleText;
    }
    #endregion
}
