/*
 * Shows one of the two performance texts of the selected weapon, chosen by the serialized index: 0
 * picks the left text and any other value picks the right one. Both strings come from
 * SelectedItemProperty, which the view model refreshes from localized text on each selection
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DetailPerformanceTextView
/// </summary>
/// <remarks>
/// 	<para>
/// 武器のステータスの表示
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class DetailPerformanceTextView : ViewTextBase<WeaponSelectViewModel>
{
    /// <summary>
    /// 表示する場所指定
    /// 0以外はRight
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
        if (Index == 0)
        {
            TextString = ViewModelObject.ViewReference.SelectedItemProperty.PerformanceLString;
        }
        else
        {
            TextString = ViewModelObject.ViewReference.SelectedItemProperty.PerformanceRString;
        }
    }
}
