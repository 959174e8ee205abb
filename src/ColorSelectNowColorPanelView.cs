/*
 * Fills its Image with one of the two chosen colors: serialized Index 0 shows Color01, 1 shows
 * Color02, and any other value leaves the color unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorSelectNowColorPanelView : ViewBase<ColorSelectWindowViewModel>
{
    #region Private Methods
    /// <summary>
    /// Image from GetComponent, fetched on the first use of the Image property and cached.
    /// </summary>
    Image iamge;
    [SerializeField]
    int Index;

    #endregion

    #region Property

    protected override bool IsView
    {
        get { return this.isView; }
        set { this.isView = value; }
    }

    public Image Image
    {
        get
        {
            if( null == this.iamge )
            {
                this.iamge = GetComponent<Image>();
            }

            return this.iamge;
        }
    }
    #endregion

    #region Unity Event Method
    protected override void UpdateView( object data )
    {
        switch( Index )
        {
            case 0:
                this.Image.color = this.ViewModelObject.ViewReference.Color01;
                break;

            case 1:
                this.Image.color = this.ViewModelObject.ViewReference.Color02;
                break;

            default:
                break;
        }
    }
    #endregion
}
