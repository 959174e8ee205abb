/*
 * Writes a fixed damage label followed by the serialized index into its Text on each refresh.
 * Nothing is read from the view model, so an index of 3 always shows the label with 3 appended.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備ステータス表示
/// </summary>
[RequireComponent(typeof(Text))]
public class DetailStatusView : ViewTextBase<WeaponSelectViewModel>
{
    /// <summary>
    /// 表示する場所指定
    /// </summary>
    [SerializeField]
    private int index = 0;
    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            isView = value;
        }
    }
    public int Index
    {
        get
        {
            return index;
        }

        set
        {
            index = value;
        }
    }

    protected override void UpdateView(object data)
    {
        TextString = "ダメージ:" + Index;
    }
}
