/*
 * Text view bound to MissionSelectViewModel. Its UpdateView does nothing, so the view model never
 * sets this text here.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class ExPeriodTextView : ViewTextBase<MissionSelectViewModel>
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
    }
}
