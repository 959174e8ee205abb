/*
 * Shows the localized start-search label, copied from the view model's SearchStart text on each
 * view update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RankingSearchStartTextView : ViewTextBase<RankingSelectMenuViewModel>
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
        TextString = ViewModelObject.ViewReference.SearchStart;
    }
}
