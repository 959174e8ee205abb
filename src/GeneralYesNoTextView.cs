/*
 * Shows one menu label of the general window: on each redraw, the label stored at this view's
 * Index in the view model's MenuTitle array is copied into the Text component. Index is serialized
 * per instance, so each copy of this view can show a different menu slot.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 汎用ウィンドウのメニューテキスト部
/// </summary>
[RequireComponent(typeof(Text))]
public class GeneralYesNoTextView : ViewTextBase<GeneralWindowViewModel>
{
    // ワーク
    [SerializeField]
    private GeneralWindowViewModel.ViewReferenceData.GeneralMenuMenu index;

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
    public GeneralWindowViewModel.ViewReferenceData.GeneralMenuMenu Index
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
