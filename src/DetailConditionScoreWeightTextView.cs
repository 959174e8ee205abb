/*
 * Shows the score-weight caption by copying DetailConditionScoreWeightTitle from the view model's
 * reference data into the required Text on each refresh; the view model reloads that caption
 * whenever it rebuilds the weapon list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DetailConditionScoreWeightTextView
/// </summary>
/// <remarks>
/// 	<para>
/// 装備要求されている装備重量タイトルの表示
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class DetailConditionScoreWeightTextView : ViewTextBase<WeaponSelectViewModel>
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
        TextString = ViewModelObject.ViewReference.DetailConditionScoreWeightTitle;
    }
}
