/*
 * Shows the selected weapon's picture by loading a Sprite from Resources at the path in
 * SelectedItemProperty.ImageId, which the view model builds from the weapon ID on every selection
 * change; a missing resource leaves the Image without a sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// WeaponImageView
/// </summary>
/// <remarks>
/// 	<para>
/// Imageのスプライトを扱う画像クラス
/// </para>
/// </remarks>
public class WeaponImageView : ViewImageBase<WeaponSelectViewModel>
{
    #region プロパティ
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
    #endregion プロパティ
    protected override void UpdateView(object data)
    {
        ImageObject.sprite = Resources.Load<Sprite>(ViewModelObject.ViewReference.SelectedItemProperty.ImageId);
    }
}
