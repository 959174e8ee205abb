/*
 * Shows the lab screen's difficulty label: each view update copies the view model's
 * ViewReference.Difficulty into the Text, and IsView only records the flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///研究室画面の現在の難易度を表示する
/// </summary>
[RequireComponent(typeof(Text))]
public class ScoreMenuDifficultyTextView : ViewTextBase<ScoreMenuViewModel>
{
    protected override bool IsView
    {
        get { return isView; }
        set
        {
            isView = value;
        }
    }

    protected override void UpdateView(object data)
    {
        TextString = ViewModelObject.ViewReference.Difficulty;
    }
}
