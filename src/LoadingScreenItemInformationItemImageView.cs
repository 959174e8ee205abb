/*
 * Shows the item picture of the loading screen, or hides the image when the view model has no item
 * image ID.
 */
using UnityEngine;

/// <summary>
/// Loading screen item information image view.
/// </summary>
public class LoadingScreenItemInformationItemImageView : ViewImageBase<LoadingScreenViewModel> 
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
			if( true == value )
			{
				
			}
			
			this.isView = value;
		}
	}
	// -------------------------------------------------------------
	#endregion
	
	#region Public
	// -------------------------------------------------------------
	protected override void UpdateView( object data )
	{
		// An empty ItemImageID disables the Image instead of loading a sprite. Any other value is
		// enabled and loaded from Resources as a sprite path.
		if( this.ViewModelObject.ViewReference.ItemImageID != string.Empty )
		{
			this.ImageObject.enabled				= true;
			
			this.ImageObject.sprite					= Resources.Load<Sprite>( ViewModelObject.ViewReference.ItemImageID );
		}
		else
		{
			this.ImageObject.enabled				= false;
		}
	}
	// -------------------------------------------------------------
	#endregion
}
