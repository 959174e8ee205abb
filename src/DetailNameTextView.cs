/*
 * Shows the selected weapon's name by copying SelectedItemProperty.NameString into the required
 * Text whenever the view model asks its views to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DetailNameTextView
/// </summary>
/// <remarks>
/// 	<para>
/// 装備名の表示
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class DetailNameTextView : ViewTextBase<WeaponSelectViewModel>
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
        TextString = ViewModelObject.ViewReference.SelectedItemProperty.NameString;
    }
}
