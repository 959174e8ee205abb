/*
 * Shows the condition text of the quest selected in the view model.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class QuestSelectConditionTextView : ViewTextBase<QuestSelectMenuViewModel> {
    protected override bool IsView {
        get { return isView; }
        set { isView = value; }
    }

    protected override void UpdateView(object data) {
        TextString = ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].conditionText;
    }
}
