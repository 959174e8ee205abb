/*
 * Shows the item information text of the loading screen by copying ItemInformationText from the
 * view model into this text on each view update. The visibility flag is only stored.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RequireComponent makes Unity keep a Text component on the same GameObject as this view.
/// </summary>
[RequireComponent(typeof(Text))]
/// <summary>
/// Loading screen item information item name view.
/// </summary>
public class LoadingScreenItemInformationItemTextView : ViewTextBase<LoadingScreenViewModel> 
{

	#region Operater
	// -------------------------------------------------------------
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
	// -------------------------------------------------------------
	#endregion
	
	#region Public
	// -------------------------------------------------------------
	protected override void UpdateView( object data )
	{
		this.TextString						= ViewModelObject.ViewReference.ItemInformationText;
	}
	// -------------------------------------------------------------
	#endregion
}
