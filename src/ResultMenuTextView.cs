/*
 * Shows one result-menu entry, chosen by the serialized index; the cursor view matches panels
 * against that same Index.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ResultMenuTextView : ViewTextBase<ResultMenuViewModel>
{
	[SerializeField]
	private ResultMenuViewModel.ViewReferenceData.ResutMenuIndex index = 0;
	
	protected override bool IsView
	{
		get { return isView; }
		set
		{
			isView = value;
		}
	}

	public int Index
	{
		get { return (int)index; }
	}
	
	protected override void UpdateView(object data)
	{
		// The index selects which entry of the view model's ResultMenu collection is shown.
		TextString = ViewModelObject.ViewReference.ResultMenu[Index];
	}
}
