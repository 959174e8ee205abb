/*
 * Builds the restriction text for the selected quest: the armor limit text, then a weapon level
 * line when LimitWeaponLevel is not -1, then EnemyDesignationText with a percent sign when
 * EnergyRestriction is not -1. For example, all three present give "A\nB\nC%".
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestRestrictionTextView : ViewTextBase<QuestSelectMenuViewModel> {
    protected override bool IsView {
        get { return isView; }
        set { isView = value; }
    }

    protected override void UpdateView(object data) {
        // -1 marks a quest with no weapon level limit, so only the armor text is used.
        if (ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].LimitWeaponLevel != -1) {
            TextString = ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].LimitArmorText + "\n" +
            ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].LimitWeaponLevelText;
        } else {
            TextString = ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].LimitArmorText;
        }
        // Appended to whichever of the two texts was set above.
        if (ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].EnergyRestriction != -1) {
            TextString += "\n" + ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].EnemyDesignationText + "%";
        }
    }
}
