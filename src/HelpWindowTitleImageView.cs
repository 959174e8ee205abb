/*
 * Shows the current help page's picture: on each redraw, the image id held by the help view model
 * is used as a Resources path, and the loaded sprite replaces the Image's sprite; a path with no
 * sprite yields null and clears the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpWindowTitleImageView : ViewImageBase<HelpWindowViewModel>
{
    #region "プロパティ"
    protected override bool IsView
    {
        get
        {
            return this.isView;
        }
        set
        {
            this.isView = value;
        }
    }
    #endregion

    #region "自己定義"
    /// <summary>
    /// 再描画
    /// </summary>
    /// <param name="data"></param>
    protected override void UpdateView(object data)
    {
        Debug.Log(ViewModelObject.ViewReference.ImageId);
        ImageObject.sprite = Resources.Load<Sprite>(ViewModelObject.ViewReference.ImageId);
    }


    #endregion

}
