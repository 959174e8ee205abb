/*
 * Shows the title of the lab screen's current page: each view update copies the view model's
 * ViewReference.HeaderText into the Text, and IsView only records the flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 研究室画面の現在表示している画面のタイトルを表示する
/// </summary>
[RequireComponent(typeof(Text))]
public class ScoreMenuHeaderTextView : ViewTextBase<ScoreMenuViewModel>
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
        TextString = ViewModelObject.ViewReference.HeaderText;
    }
}
