/*
 * Shows the label for the period in the serialized Index, taken from the view model's PeriodText.
 * The label is left empty when that period has no entry, which is the case past the highest period
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PauseMenuPeriodSelectMenuTextView : ViewTextBase<PauseMenuPeriodSelectMenuViewModel>
{
	[SerializeField] private Periods index;
	protected override bool IsView
	{
		get
		{
			return isView;
		}
		set
		{
			this.isView = value;
		}
	}

	public Periods Index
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
		if (this.ViewModelObject.ViewReference.PeriodText.ContainsKey(Index))
		{
			TextString = this.ViewModelObject.ViewReference.PeriodText[Index];
		}
		else
		{
			TextString = string.Empty;
		}
	}
}
