/*
 * Shows the selected weapon's level as text, taken from SelectedItemProperty.LevelString, which
 * the view model sets from the master level on each selection change.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DetailLevelTextView
/// </summary>
/// <remarks>
/// 	<para>
/// 装備のレベル表示
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class DetailLevelTextView : ViewTextBase<WeaponSelectViewModel>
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
        TextString = ViewModelObject.ViewReference.SelectedItemProperty.LevelString;
    }
}
