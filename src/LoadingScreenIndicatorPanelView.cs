/*
 * Shows loading progress as a horizontal bar. On each view update it reads Molecule and
 * Denominator from the loading-screen view model and sets this RectTransform's width to their
 * ratio times WidthMax, keeping the height unchanged.
 */
using UnityEngine;

/// <summary>
/// Loading screen indicator panel view.
/// </summary>
public class LoadingScreenIndicatorPanelView : ViewBase<LoadingScreenViewModel>
{

	#region Operater
	// -------------------------------------------------------------
	protected override bool IsView
	{
		get;
		set;
	}
	// -------------------------------------------------------------
	#endregion
	
	#region Public
	private float Denominator;
	private float Molecule;

	private RectTransform rootRect;
	public RectTransform RootRect
	{
		get
		{
			if( null == this.rootRect ) 
			{
				this.rootRect						= GetComponent<RectTransform>();
			}
			return this.rootRect;
		}
	}
	
	private float widthMax;
	public float WidthMax
	{
		get
		{
			// Zero marks the width as not yet computed; the first access stores 565, which is then
			// used as the full bar width.
			if( 0.0f == this.widthMax )
			{
				this.widthMax						= GetComponentInParent<RectTransform>().sizeDelta.x;
				this.widthMax 						= 565.0f;
			}
			return this.widthMax;
		}
	}
	
	protected override void UpdateView( object data )
	{
		this.Denominator = this.ViewModelObject.ViewReference.Denominator;
		
		this.Molecule = this.ViewModelObject.ViewReference.Molecule;
		
		// If either value is zero the bar is empty, which also keeps the division below from
		// running with a zero denominator.
		if( this.Denominator == 0.0f || this.Molecule == 0.0f )
		{
			this.RootRect.sizeDelta = new Vector2( 0.0f, this.RootRect.sizeDelta.y );
			return;
		}
		
		// For example, Molecule 3 and Denominator 4 give 0.75, and 0.75 times 565 gives a width of
		// 423.75. The ratio is not clamped, so a Molecule above Denominator makes the bar wider
		// than WidthMax.
		var temp				= this.Molecule / this.Denominator;
		
		temp					= temp * this.WidthMax;
		
		this.RootRect.sizeDelta = new Vector2( temp, this.RootRect.sizeDelta.y );
	}
	#endregion
}
