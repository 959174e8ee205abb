/*
 * Shows the selected weapon's description by reading DescriptionString from the shared
 * SelectedItemProperty, which the view model fills with localized text whenever the selection
 * moves.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DetailDescriptionTextView
/// </summary>
/// <remarks>
/// 	<para>
/// 武器説明文
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class DetailDescriptionTextView : ViewTextBase<WeaponSelectViewModel>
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
        TextString = ViewModelObject.ViewReference.SelectedItemProperty.DescriptionString;
    }
}
