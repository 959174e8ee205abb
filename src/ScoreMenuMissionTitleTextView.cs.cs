/*
 * Shows the name of the lab screen's selected mission: each view update copies the view model's
 * ViewReference.MissionTitle into the Text, and IsView only records the flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 研究室画面の選択中の任務名を表示する
/// </summary>
[RequireComponent(typeof(Text))]
public class ScoreMenuMissionTitleTextView : ViewTextBase<ScoreMenuViewModel>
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
        TextString = ViewModelObject.ViewReference.MissionTitle;
    }
}
