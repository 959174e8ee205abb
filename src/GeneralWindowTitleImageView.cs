/*
 * Shows the window's title image from the view model's ImageID, sizing the RectTransform to the
 * sprite or collapsing it when there is no image.
 */
using UnityEngine;

public class GeneralWindowTitleImageView : ViewImageBase<GeneralWindowViewModel>
{
    protected override bool IsView
    {
        get
        {
            return isView;
        }
        set
        {
            isView = value;
        }
    }
    protected override void UpdateView(object data)
    {
        if (ViewModelObject.ViewReference.ImageID == null)
        {
            // A null ImageID shrinks the rect to 0 by 0 and disables the Image, so the title takes
            // no layout space.
            GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            ImageObject.enabled = false;
        }
        else
        {
            ImageObject.enabled = true;

            // ImageID is loaded as a path under a Resources folder, and the rect is sized to the
            // sprite's texture rect in pixels.
            ImageObject.sprite = Resources.Load<Sprite>(ViewModelObject.ViewReference.ImageID);
            GetComponent<RectTransform>().sizeDelta = new Vector2(ImageObject.sprite.textureRect.width, ImageObject.sprite.textureRect.height);

            Debug.Log("aaa:" + ViewModelObject.ViewReference.ImageID + "[" + ImageObject.sprite.textureRect.width + ":" + ImageObject.sprite.textureRect.height);
        }
    }
}
