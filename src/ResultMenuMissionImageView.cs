/*
 * Loads the sprite at the view model's ImageID path from Resources on every view update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultMenuMissionImageView : ViewImageBase<ResultMenuViewModel>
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
		ImageObject.sprite = Resources.Load<Sprite>(ViewModelObject.ViewReference.ImageID);
	}
}
