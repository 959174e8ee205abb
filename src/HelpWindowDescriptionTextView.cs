/*
 * Fills the help window's description Text on each redraw, passing the current page's description
 * through the view model's FormatInputKeyText instead of showing the raw text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ウィンドウの内容部分テキスト項目 説明
/// </summary>
[RequireComponent(typeof(Text))]
public class HelpWindowDescriptionTextView : ViewTextBase<HelpWindowViewModel>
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
        this.TextString = ViewModelObject.FormatInputKeyText(ViewModelObject.ViewReference.DescriptionText);
    }
    #endregion
}
