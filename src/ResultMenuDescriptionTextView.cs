/*
 * Copies the view model's description text into this Text on each view update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ResultMenuDescriptionTextView : ViewTextBase<ResultMenuViewModel>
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
		TextString = ViewModelObject.ViewReference.DescriptionText;
	}
}
