/*
 * Copies the color window's NowColorText, loaded from the "ColorSelect/NowColor" text, into
 * TextString on each UpdateView.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ColorSelectWindowNowColorTextView : ViewTextBase<ColorSelectWindowViewModel>
{
    #region Private Methods

    #endregion

    #region Property

    protected override bool IsView
    {
        get { return this.isView; }
        set { this.isView = value; }
    }

    #endregion

    #region Unity Event Method
    protected override void UpdateView( object data )
    {
        this.TextString = this.ViewModelObject.ViewReference.NowColorText;
    }
    #endregion
}
