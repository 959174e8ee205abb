/*
 * Shows the pause window's title, taken from the PauseTitle string the view model loads.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PauseWindowMenuTitleTextView : ViewTextBase<PauseWindowViewModel>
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
		TextString = ViewModelObject.ViewReference.PauseTitle;
	}
}
