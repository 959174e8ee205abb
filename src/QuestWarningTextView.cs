/*
 * Shows the warning under the quest confirmation, or hides and clears it, depending on the root
 * manager's flags and the selected quest's MainType.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class QuestWarningTextView : ViewTextBase<QuestSelectMenuViewModel>
{
    [SerializeField]
    ConfirmQuestMenuViewRootManager confirmQuestMenuViewRootManager;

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
        // limitOverFlag is checked first: with it set, EndureQuest and MoveQuest quests get no
        // warning and all other types show WarningText. Only when it is clear does IxionUsed alone
        // show the warning; with neither set the text is emptied and hidden.
        if (confirmQuestMenuViewRootManager.limitOverFlag)
        {
            if (ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].MainType == QuestStates.EndureQuest
                || ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].MainType == QuestStates.MoveQuest)
            {
                IsView = false;
                TextString = string.Empty;
            }
            else
            {
                IsView = true;
                TextString = ViewModelObject.ViewReference.WarningText;
            }
        }

        else if(confirmQuestMenuViewRootManager.IxionUsed)
        {
            IsView = true;
            TextString = ViewModelObject.ViewReference.WarningText;
        }

        else
        {
            IsView = false;
            TextString = string.Empty;
        }
    }
}
