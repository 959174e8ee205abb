/*
 * Copies ColoSelectTitle from the equipment place window's view reference into TextString on each
 * UpdateView.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class EquipmentPlaceColorSelectTitleView : ViewTextBase<EquipmentPlaceWindowViewModel>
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
        this.TextString = this.ViewModelObject.ViewReference.ColoSelectTitle;
    }
    #endregion
}
