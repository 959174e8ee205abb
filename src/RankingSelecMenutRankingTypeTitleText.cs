/*
 * Shows the localized heading of the search-type list, copied from RankingSearchTypeTitle on each
 * view update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RankingSelecMenutRankingTypeTitleText : ViewTextBase<RankingSelectMenuViewModel>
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
        TextString = ViewModelObject.ViewReference.RankingSearchTypeTitle;
    }
}
