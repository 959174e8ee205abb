/*
 * Displays the view model's PeriodTitle string as this Text's content whenever the view updates.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PeriodTitleTextView : ViewTextBase<MissionSelectViewModel>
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
        TextString = ViewModelObject.ViewReference.PeriodTitle;
    }
}
