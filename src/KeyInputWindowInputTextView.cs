/*
 * Shows the key currently bound to the action being rebound: each redraw copies InputText, which
 * is taken on open from the key setting window's current input title.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class KeyInputWindowInputTextView : ViewTextBase<KeyInputWindowViewModel>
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
        this.TextString = ViewModelObject.ViewReference.InputText;
    }

    #endregion
}
