/*
 * Switches the cursor between the color pallets and the default-settings panel below them. A
 * SelectedPalletIndex equal to PalletPanelCount, one past the last pallet, means the default panel
 * is selected. Its "CursorPanel" child is then shown, its effect follows IsDefaultCursorActive,
 * and the shared color cursor image is hidden. Any other index hides the panel and shows the color
 * cursor again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectDefaultPanelView : ViewBase<ColorSelectWindowViewModel>
{
    #region Private Methods
    GameObject cursorDefaultPanel;

    [SerializeField]
    GameObject colorCursorObject;


    GameObject effectPanel;

    #endregion

    #region Property

    protected override bool IsView
    {
        get { return this.isView; }
        set
        {
            // Showing or hiding the view also toggles the CursorPanel child.
            CursorDefaultPanel.SetActive( value );
            this.isView = value;
        }
    }

    GameObject CursorDefaultPanel
    {
        get
        {
            if( null == this.cursorDefaultPanel )
            {
                this.cursorDefaultPanel = transform.Find( "CursorPanel" ).gameObject;
            }


            return this.cursorDefaultPanel;
        }
    }

    public GameObject ColorCursorObject
    {
        get
        {
            return this.colorCursorObject;
        }
    }


    GameObject EffectPanel
    {
        get
        {
            if( null == this.effectPanel )
            {
                this.effectPanel = transform.Find( "CursorPanel/EffectPanel" ).gameObject;
            }

            return this.effectPanel;
        }
    }
    #endregion

    #region Unity Event Method

    protected override void UpdateView( object data )
    {
        if( ViewModelObject.ViewReference.SelectedPalletIndex == ViewModelObject.ViewReference.PalletPanelCount )
        {
            /// カーソルをデフォルトパネル上に切り替える
            IsView = true;

            // IsDefaultCursorActive is cleared while the default-settings dialog is open, so the
            // effect is off during that time.
            if( ViewModelObject.ViewReference.IsDefaultCursorActive )
            {
                EffectPanel.SetActive( true );
            }
            else
            {
                EffectPanel.SetActive( false );
            }

            this.ColorCursorObject.GetComponent<Image>().enabled = false;
        }
        else
        {
            /// カーソルをデフォルトパネル下に切り替える
            IsView = false;
            this.ColorCursorObject.GetComponent<Image>().enabled = true;
        }

    }
    #endregion
}
