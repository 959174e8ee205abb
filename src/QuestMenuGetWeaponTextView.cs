/*
 * Shows the weapon text of the quest at SelectedQuestMenuIndex, so that index must lie within
 * QuestInfomationList.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class QuestMenuGetWeaponTextView : ViewTextBase<QuestMenuViewModel>
{
	protected override bool IsView
	{
		get
		{
			return this.isView;
		}
		set
		{
			this.isView = value;
		}
	}

	protected override void UpdateView(object data)
	{
		TextString = ViewModelObject.ViewReference.QuestInfomationList[ViewModelObject.ViewReference.SelectedQuestMenuIndex].GetWeaponText;
	}
}
