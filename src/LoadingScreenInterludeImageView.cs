/*
 * Shows the interlude picture of the loading screen. Each view update loads the sprite at the
 * Resources path InterludeImageID taken from the view model and assigns it to the image.
 */
using UnityEngine;

/// <summary>
/// Loading screen interlude image view.
/// </summary>
public class LoadingScreenInterludeImageView : ViewImageBase<LoadingScreenViewModel> 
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
		// The sprite is loaded from Resources again on every update, even when the ID has not
		// changed.
		this.ImageObject.sprite					= Resources.Load<Sprite>( ViewModelObject.ViewReference.InterludeImageID );
	}
	// -------------------------------------------------------------
	#endregion
}
