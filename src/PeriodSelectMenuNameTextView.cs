/*
 * Shows the label for one period, read from the view model's PeriodText map by this view's Index.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PeriodSelectMenuNameTextView : ViewTextBase<MissionSelectViewModel>
{
    /// <summary>
    /// Set in the Inspector. The period cursor compares it with SelectedPeriodMenuIndex to find its
    /// panel.
    /// </summary>
    [SerializeField]
    private Periods index;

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

    public Periods Index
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
        // A period with no entry in the map shows an empty string.
        if (ViewModelObject.ViewReference.PeriodText.ContainsKey(Index))
        {
            TextString = ViewModelObject.ViewReference.PeriodText[Index];
        }
        else
        {
            TextString = string.Empty;
        }
    }
}
