/*
 * Copies the dialog's TitleText into TextString on each UpdateView; SetTitleText sets that text
 * from the DefaultTextType sent when the dialog opens.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DefaultSettingWindowTitleTextView : ViewTextBase<DefaultSettingWindowViewModel>
{
    #region Reference Property

    #endregion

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
        this.TextString = ViewModelObject.ViewReference.TitleText;
    }
    #endregion
}
