/*
 * Shows the selected quest's release-conditions image, together with the first Image and Text
 * found by GetComponentInChildren, when that quest's saved level state is 0. Otherwise it hides
 * all three.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class QuestMenuReleaseObjcetView : ViewImageBase<QuestMenuViewModel>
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
        // Rank 0 only clears IsView here; whether the image is enabled is decided by the
        // level-state check that follows.
        if (ViewModelObject.ViewReference.QuestInfomationList[ViewModelObject.ViewReference.SelectedQuestMenuIndex].Rank == 0)
		{
			ImageObject.enabled = IsView = false;
		}
        if (Singleton<SaveData>.Instance.GetQuestLevelState(ViewModelObject.ViewReference.QuestInfomationList[ViewModelObject.ViewReference.SelectedQuestMenuIndex].Rank) != 0)
		{
			ImageObject.enabled = false;
			ImageObject.GetComponentInChildren<Image>().enabled = false;
			ImageObject.GetComponentInChildren<Text>().enabled = false;
		}
		else
		{
			ImageObject.enabled = true;
			ImageObject.GetComponentInChildren<Image>().enabled = true;
			ImageObject.GetComponentInChildren<Text>().enabled = true;
		}
    }
}
