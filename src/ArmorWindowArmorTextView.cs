/*
 * Copies the armor label held by the armor window view model into this object's Text whenever
 * UpdateView runs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class ArmorWindowArmorTextView : ViewTextBase<AromorWindowViewModel>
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
		TextString = ViewModelObject.ViewReference.ArmorText;
	}

	#endregion
}
