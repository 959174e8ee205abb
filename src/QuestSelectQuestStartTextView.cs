/*
 * Shows one entry of the quest-start confirmation (QuestStart or the other QuestConfirmType entry)
 * and decides its visibility from the root manager's three flags. Visibility is drawn through
 * CanvasGroup alpha, and the cursor view reads Index to find this panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class QuestSelectQuestStartTextView : ViewTextBase<QuestSelectMenuViewModel>
{
    [SerializeField]
    private QuestConfirmType index;

    [SerializeField]
    private ConfirmQuestMenuViewRootManager confirmQuestMenuViewRootManager;

    protected override bool IsView
    {
        get
        {
            return isView;
        }
        set
        {
            if (true == value)
            {
                this.GetComponent<CanvasGroup>().alpha = 1f;
            }
            else
            {
                this.GetComponent<CanvasGroup>().alpha = 0f;
            }

            isView = value;
        }
    }


    /// <summary>
    /// Read-only mirror of IsView, the entry's current visibility.
    /// </summary>
    public bool isActive
    {
        get
        {
            return IsView;
        }
    }

    /// <summary>
    /// インデックス
    /// </summary>
    public QuestConfirmType Index
    {
        get
        {
            return index;
        }
        set
        {
            this.index = value;
        }
    }

    protected override void UpdateView(object data)
    {
        // Runs unless all three flags are set: the entry is made visible and gets QuestStartText
        // or WeaponChangeText by Index. When all three are set this block is skipped, and the
        // entry keeps its earlier text and visibility.
        if (!confirmQuestMenuViewRootManager.limitOverFlag ||
            !confirmQuestMenuViewRootManager.WeaponDesignation ||
            !confirmQuestMenuViewRootManager.IxionUsed)
        {
            IsView = true;
            if (QuestConfirmType.QuestStart == Index)
            {
                TextString = ViewModelObject.ViewReference.QuestStartText;
            }
            else
            {
                TextString = ViewModelObject.ViewReference.WeaponChangeText;
            }
        }

        // The QuestStart entry is then hidden if any flag is set, so it is visible only when none
        // are; the other entry is never hidden by these checks.
        if (QuestConfirmType.QuestStart == Index)
        {
            if (confirmQuestMenuViewRootManager.limitOverFlag
                || confirmQuestMenuViewRootManager.IxionUsed)
            {
                IsView = false;
            }
        }

        if (confirmQuestMenuViewRootManager.WeaponDesignation
            && QuestConfirmType.QuestStart == Index)
        {
            IsView = false;
        }
    }
}
