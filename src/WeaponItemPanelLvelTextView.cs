/*
 * Shows a weapon's level in its grid cell. The cell's position comes from the WeaponItemManager on
 * the direct parent, found once and then cached, and it indexes GenreWeapons in the view model.
 * brandNew, used and notUse show the level, while notOwn leaves the text empty, matching the name
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// WeaponItemPanelLvelTextView
/// </summary>
/// <remarks>
/// 	<para>
/// WeaponItemのLevel表示
/// </para>
/// </remarks>
[RequireComponent(typeof(Text))]
public class WeaponItemPanelLvelTextView : ViewTextBase<WeaponSelectViewModel>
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
        switch (ViewModelObject.GenreWeapons[GenreIndex][ItemIndex].State)
        {
            case SaveData.WeaponStates.brandNew:
            case SaveData.WeaponStates.used:
            case SaveData.WeaponStates.notUse:

                // LevelString holds the master level converted with ToString during the list
                // rebuild, so 12 becomes "12".
                TextString = ViewModelObject.GenreWeapons[GenreIndex][ItemIndex].LevelString;

                break;
            case SaveData.WeaponStates.notOwn:

                TextString = string.Empty;

                break;
        }
    }
}
