/*
 * Copies the view model's mission title into this Text on each view update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ResultMenuMissionTitleTextView : ViewTextBase<ResultMenuViewModel>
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
		TextString = ViewModelObject.ViewReference.MissionTitle;
	}
}
