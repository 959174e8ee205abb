/*
 * Shows the label for one difficulty, looked up by its Difficulty in the view model's
 * DifficultyText map.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DifficultyTextView : ViewTextBase<MissionSelectViewModel>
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

    /// <summary>
    /// Chosen in the Inspector. The cursor views compare this value to find which panel to point
    /// at.
    /// </summary>
    [SerializeField]
    private Difficulties difficulty = Difficulties.None;

    public Difficulties Difficulty
    {
        get
        {
            return difficulty;
        }
    }

    protected override void UpdateView(object data)
    {
        // A difficulty with no entry in the map shows an empty string.
        if (ViewModelObject.ViewReference.DifficultyText.ContainsKey(Difficulty))
        {
            TextString = ViewModelObject.ViewReference.DifficultyText[Difficulty];
        }
        else
        {
            TextString = string.Empty;
        }
    }
}
