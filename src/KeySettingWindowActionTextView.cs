/*
 * Shows one action label of the key setting window: the serialized Index picks which
 * KeySettingMenu entry this instance represents, and each redraw copies MenuTitle at that position
 * into the Text component. Giving each copy of this view its own Index lets the one class show
 * every entry's label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キー設定ウィンドウのアクションテキスト部
/// </summary>
[RequireComponent(typeof(Text))]
public class KeySettingWindowActionTextView : ViewTextBase<KeySettingWindowViewModel>
{
    // ワーク
    [SerializeField]
    private KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu index;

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

    /// <summary>
    /// 番号
    /// </summary>
    public KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu Index
    {
        get
        {
            return index;
        }
        set
        {
            this.index = value;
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
        this.TextString = ViewModelObject.ViewReference.MenuTitle[(int)this.Index];
    }

    #endregion

}
