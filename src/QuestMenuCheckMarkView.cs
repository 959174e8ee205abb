/*
 * Shows a check mark beside one release condition of the selected quest, picked by the serialized
 * Index. The mark appears only when the quest has a non-zero Rank, its saved level state is 0 and
 * the matching ReleaseCheckMark flag is set. Every other case hides it, except an Index other than
 * the two handled conditions, which leaves visibility unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class QuestMenuCheckMarkView : ViewImageBase<QuestMenuViewModel>
{
	[SerializeField] private ReleaseConditionsNo index;
	protected override bool IsView
	{
		get
		{
			return this.isView;
		}
		set
		{
			this.ImageObject.enabled = value;
			this.isView = value;
		}
	}

	public ReleaseConditionsNo Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	protected override void UpdateView(object data)
	{
		// Rank 0 or any non-zero level state hides the mark before the flags are examined.
		if (this.ViewModelObject.ViewReference.QuestInfomationList[this.ViewModelObject.ViewReference.SelectedQuestMenuIndex].Rank == 0 || Singleton<SaveData>.Instance.GetQuestLevelState(this.ViewModelObject.ViewReference.QuestInfomationList[this.ViewModelObject.ViewReference.SelectedQuestMenuIndex].Rank) != 0)
		{
			IsView = false;
			return;
		}

		if (Singleton<SaveData>.Instance.GetQuestLevelState(this.ViewModelObject.ViewReference.QuestInfomationList[this.ViewModelObject.ViewReference.SelectedQuestMenuIndex].Rank) == 0)
		{
			switch (this.index)
			{
				case ReleaseConditionsNo.ReleaseConditions01:
					if (this.ViewModelObject.ViewReference.QuestInfomationList[this.ViewModelObject.ViewReference.SelectedQuestMenuIndex].ReleaseCheckMark01 == true)
					{
						IsView = true;
					}
					else
					{
						IsView = false;
					}
					break;
				case ReleaseConditionsNo.ReleaseConditions02:
					if (this.ViewModelObject.ViewReference.QuestInfomationList[this.ViewModelObject.ViewReference.SelectedQuestMenuIndex].ReleaseCheckMark02 == true)
					{
						IsView = true;
					}
					else
					{
						IsView = false;
					}
					break;
			}
		}
		else
		{
			IsView = false;
		}
	}
}
