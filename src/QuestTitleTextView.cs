/*
 * Shows the title of the quest at SelectedQuestIndex in QuestInfoList, prefixed with a full-width
 * space; the index is used without a range check.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class QuestTitleTextView : ViewTextBase<QuestSelectMenuViewModel>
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
        TextString = "　" + ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Title;
    }
}
