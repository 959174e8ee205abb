/*
 * Shows one pause-menu item label, read from MenuTitle by the serialized Index, which must lie
 * from 0 to 3 in PauseMenu order.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PauseWindowMenuTextView : ViewTextBase<PauseWindowViewModel>
{
	[SerializeField] private int index;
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

	public int Index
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
		TextString = ViewModelObject.ViewReference.MenuTitle[Index];
	}
}
