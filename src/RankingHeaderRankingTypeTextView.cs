/*
 * Shows the ranking type label in the ranking window header, copying RankingTypeText from
 * RankingWindowViewModel on each view update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RankingHeaderRankingTypeTextView : ViewTextBase<RankingWindowViewModel>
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
        TextString = ViewModelObject.ViewReference.RankingTypeText;
    }
}
