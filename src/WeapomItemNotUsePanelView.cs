/*
 * Turns an overlay Image on for a grid cell whose weapon is in the notUse state, and off for
 * notOwn, brandNew and used. The cell's position comes from the WeaponItemManager on the direct
 * parent object, found on first use and then cached. Its GenreIndex and ItemIndex select the entry
 * in the view model's GenreWeapons table, so this component must sit directly under an object
 * carrying that manager.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class WeapomItemNotUsePanelView : ViewImageBase<WeaponSelectViewModel>
{
    #region パラメータ
    /// <summary>
    /// 親要素WeaponItemManager参照用
    /// </summary>
    private WeaponItemManager parent = null;
    #endregion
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
    /// <summary>
    /// 親WeaponItemManager
    /// </summary>
    private WeaponItemManager Parent
    {
        get
        {
            if (null == parent)
            {
                parent = gameObject.transform.parent.gameObject.GetComponent<WeaponItemManager>();
            }

            return parent;
        }
    }
    /// <summary>
    /// 親のGenreIndexを使い回す用
    /// </summary>
    private int GenreIndex
    {
        get
        {
            return Parent.GenreIndex;
        }
    }
    /// <summary>
    /// 親のItemIndexを使い回す用
    /// </summary>
    private int ItemIndex
    {
        get
        {
            return Parent.ItemIndex;
        }
    }
    #endregion
    protected override void UpdateView(object data)
    {

        // A state outside the four listed cases leaves the image as it was.
        switch (ViewModelObject.GenreWeapons[GenreIndex][ItemIndex].State)
        {
            case SaveData.WeaponStates.notOwn:
            case SaveData.WeaponStates.brandNew:
            case SaveData.WeaponStates.used:
                ImageObject.enabled = false;
                break;
            case SaveData.WeaponStates.notUse:
                ImageObject.enabled = true;
                break;
        }
    }
}
