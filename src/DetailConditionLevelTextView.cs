/*
 * Shows the level caption of the selected weapon's requirement by copying
 * DetailConditionLevelTitle from the view model's shared reference data into this Text whenever
 * the view refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DetailConditionLevelTextView
/// </summary>
/// <remarks>
/// 	<para>
/// 装備要求されているレベルタイトルの表示
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class DetailConditionLevelTextView : ViewTextBase<WeaponSelectViewModel>
{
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
    protected override void UpdateView(object data)
    {
        TextString = ViewModelObject.ViewReference.DetailConditionLevelTitle;
    }
}
