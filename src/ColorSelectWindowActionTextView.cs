/*
 * Shows one of the color window's two action captions in its Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ColorSelectWindowActionTextView : ViewTextBase<ColorSelectWindowViewModel>
{
    #region Private Methods
    /// <summary>
    /// Must be 0 or 1, because ActionText holds only two strings, both filled by
    /// InitializeViewReference.
    /// </summary>
    [SerializeField]
    int index = 0;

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
        this.TextString = this.ViewModelObject.ViewReference.ActionText[ index ];
    }
    #endregion
}
