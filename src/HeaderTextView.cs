/*
 * Mirrors the header panel's text into this Text component: each redraw copies HeaderText from the
 * view model, while IsView here only stores the flag, leaving visibility to the panel's
 * CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘッダパネルに表示されるテキスト部のViewクラスです。
/// </summary>
[RequireComponent(typeof(Text))]
public class HeaderTextView : ViewTextBase<HeaderPanelViewModel>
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
        this.TextString = this.ViewModelObject.ViewReference.HeaderText;
    }
    #endregion
}
