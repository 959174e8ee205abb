/*
 * A view whose update recolors through the first ColorChange found in the scene; it does not use
 * the data passed in.
 */
using UnityEngine;

public class WingDiverView : ViewBase<WingDiverViewModel>
{
	protected override bool IsView { get { return isView; } set { isView = value; } }

	protected override void UpdateView(object data)
	{
		FindObjectOfType<ColorChange>().UpdateColor();
	}
}
