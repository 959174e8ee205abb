/*
 * Shows the difficulty label in the ranking window header, copying DifficultyText from
 * RankingWindowViewModel on each view update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RankingHeaderDifficultyTextView : ViewTextBase<RankingWindowViewModel>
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
        TextString = ViewModelObject.ViewReference.DifficultyText;
    }
}
