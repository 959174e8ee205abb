/*
 * Copies the armor change string, such as "10→12", from the armor window view model into this Text
 * whenever UpdateView runs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class ArmorWindowArmorValueTextView : ViewTextBase<AromorWindowViewModel>
{

	protected override bool IsView
	{
		get { return isView; }

		set
		{
			isView = value;
		}
	}

	#region UpdateView処理

	protected override void UpdateView( object data )
	{
		TextString = ViewModelObject.ViewReference.ArmorValueText;
	}

	#endregion
}
