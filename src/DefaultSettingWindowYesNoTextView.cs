/*
 * Shows the Yes or No label for this entry: the serialized index picks the matching slot of
 * MenuTitle. That array has two slots, so only YES and NO are valid here; Total would fall outside
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class DefaultSettingWindowYesNoTextView : ViewTextBase<DefaultSettingWindowViewModel>
{
    #region Private Methods
    [SerializeField]
    DefaultSettingWindowViewModel.ViewReferenceData.DefaultSettingMenu index;

    #endregion

    #region Property

    protected override bool IsView
    {
        get { return this.isView; }
        set { this.isView = value; }
    }

    public DefaultSettingWindowViewModel.ViewReferenceData.DefaultSettingMenu Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    #endregion

    #region Unity Event Method
    protected override void UpdateView( object data )
    {
        this.TextString = ViewModelObject.ViewReference.MenuTitle[(int)this.Index];
    }
    #endregion
}
