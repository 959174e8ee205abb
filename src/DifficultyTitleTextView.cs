/*
 * Displays the view model's DifficultyTitle string as this Text's content each time the view
 * updates.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DifficultyTitleTextView : ViewTextBase<MissionSelectViewModel>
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
        TextString = ViewModelObject.ViewReference.DifficultyTitle;
    }
}
