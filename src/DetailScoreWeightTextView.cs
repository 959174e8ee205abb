/*
 * Shows the selected weapon's score weight, which the view model formats from the master value
 * with a trailing percent sign, so 25 becomes "25%".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DetailScoreWeightTextView
/// </summary>
/// <remarks>
/// 	<para>
/// 装備の重量表示
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class DetailScoreWeightTextView : ViewTextBase<WeaponSelectViewModel>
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
        TextString = ViewModelObject.ViewReference.SelectedItemProperty.ScoreWeightString;
    }
}
