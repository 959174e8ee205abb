/*
 * Shows the footer view model's current text on this Text after passing it through the view
 * model's FormatInputKeyText.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Footerにはめるテキスト
/// </summary>
[RequireComponent( typeof( Text ) )]
public class FooterTextView : ViewTextBase<FooterPanelViewModel>
{
	protected override bool IsView
	{
		get { return isView; }

		set
		{
			isView = value;
		}
	}


	protected override void UpdateView( object data )
	{
		TextString = ViewModelObject.FormatInputKeyText( ViewModelObject.ViewReference.FooterText );
	}
}
