/*
 * Labels one search-type panel with the view model's text for its serialized SearchType; the type
 * cursor reads SearchType to find this panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RankingSearchTypeTextView : ViewTextBase<RankingSelectMenuViewModel>
{
    [SerializeField]
    private RankingSelectMenuViewModel.ViewReferenceData.SearchType searchType;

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

    public RankingSelectMenuViewModel.ViewReferenceData.SearchType SearchType
    {
        get
        {
            return searchType;
        }
    }


    protected override void UpdateView(object data)
    {
        // The enum's int value indexes SearchTypeText directly, so that entry must already have
        // been filled by the view model.
        TextString = ViewModelObject.ViewReference.SearchTypeText[(int)SearchType];
    }
}
