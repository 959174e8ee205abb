/*
 * Labels one difficulty panel with the name for its serialized Difficulties Index; the difficulty
 * cursor reads Index to match this panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RankingSelectMenuDifficultyNameTextView : ViewTextBase<RankingSelectMenuViewModel>
{
    [SerializeField]
    private Difficulties index;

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

    /// <summary>
    /// インデックス
    /// </summary>
    public Difficulties Index
    {
        get {
            return index;
        }
        set
        {
            this.index = value;
        }
    }


    protected override void UpdateView(object data)
    {
        // Difficulties the view model did not put into DifficultyText show an empty string, so the
        // panel stays in place but blank.
        if ( ViewModelObject.ViewReference.DifficultyText.ContainsKey( Index ) )
        {
            TextString = ViewModelObject.ViewReference.DifficultyText[Index];
        }
        else {
            TextString = string.Empty;
        
        }
    }
}
