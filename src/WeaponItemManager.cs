/*
 * Holds the grid coordinates of one cloned header or item cell. The view model assigns GenreIndex
 * and ItemIndex when it clones the prototypes. The child views on the cell then read these through
 * their parent to find their entry in GenreWeapons or WeaponsType. The lifecycle overrides and the
 * event handler accept every call and leave the cell unchanged.
 */
using UnityEngine;

/// <summary>
/// WeaponItemManager
/// </summary>
/// <remarks>
/// 	<para>
/// CellPanel内のWeaponItemPrefabの管理、init
/// </para>
/// </remarks>
public class WeaponItemManager : MenuManagerBase
{
    #region パラメータ
    /// <summary>
    /// ポインタを
    /// </summary>
    [SerializeField]
    [Tooltip("引っ張ってくる為の何か")]
    private int genreIndex;
    /// <summary>
    /// ポインタを
    /// </summary>
    [SerializeField]
    [Tooltip("引っ張ってくる為の何か")]
    private int itemIndex;
    private bool isSelected;
    #endregion パラメータ
    #region プロパティ
    /// <summary>
    /// ViewPort表示用Class
    /// </summary>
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
    /// GenreIndex is the column of the cell; for a header it is assigned after that column's item
    /// cells are created.
    /// </summary>
    public int GenreIndex
    {
        get
        {
            return genreIndex;
        }

        set
        {
            genreIndex = value;
        }
    }
    /// <summary>
    /// ItemIndex is the row of the cell within its genre, counting from 0; headers get 0.
    /// </summary>
    public int ItemIndex
    {
        get
        {
            return itemIndex;
        }

        set
        {
            itemIndex = value;
        }
    }
    public bool IsSelected
    {
        get
        {
            return isSelected;
        }

        set
        {
            isSelected = value;
        }
    }
    #endregion プロパティ
    /// <summary>
    /// MenueManagerBase
    /// </summary>
    /// <param name="eventType">eventType.</param>
    /// <param name="data">data.</param>
    public override void OnNotify(MenuEvent eventType, object data)
    {
        // Every handled case is empty, so notifications never alter the cell's indices or flags.
        switch (eventType)
        {
            /// 親要素の要素が編集された場合
            case MenuEvent.OnPropertyWeaponListInitialize:
                {
                }

                break;
            case MenuEvent.OnPropertyWeaponList:
                {
                }

                break;
            case MenuEvent.OnPropertyWeaponListSelectedItem:
                {
                }

                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 破棄
    /// </summary>
    protected override void Close()
    {
    }
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
    }
    protected override void Open()
    {
    }
    protected override void Start()
    {
    }
    /// <summary>
    /// 更新ないでもいいが時折落ちる事があるために入れておく.
    /// </summary>
    protected override void Update()
    {
    }
}
