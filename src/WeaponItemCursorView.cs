/*
 * Moves the grid selection cursor onto the cell chosen in the view model. UpdateView turns the
 * selected genre and item indices into a target anchored position: one cell width per column to
 * the right and one cell height per row downward. Update eases the cursor's RectTransform toward
 * that target each frame, then runs the base update. Cell sizes come from the serialized
 * GridLayoutGroup and are cached on first read.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// WeaponItemCursorView
/// </summary>
/// <remarks>
/// 	<para>
/// WeaponItemのカーソル
/// </para>
/// </remarks>
public class WeaponItemCursorView : ViewBase<WeaponSelectViewModel>
{
    /// <summary>
    /// RootPanelのRectTransform
    /// </summary>
    private RectTransform rootRect = null;
    /// <summary>
    /// Cursorの表示
    /// </summary>
    private Image cursorImage = null;
    [SerializeField]
    private GridLayoutGroup cells;
    /// <summary>
    /// 追従する場所
    /// </summary>
    private Vector2 TargetRect = new Vector2();
    /// <summary>
    /// 子要素の横幅
    /// </summary>
    private float cellSizeX = 0;
    /// <summary>
    /// 子要素の縦幅
    /// </summary>
    private float cellSizeY = 0;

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
    /// RootRect
    /// </summary>
    public RectTransform RootRect
    {
        get
        {
            if (null == rootRect)
            {
                rootRect = GetComponent<RectTransform>();
            }

            return rootRect;
        }
    }
    /// <summary>
    /// CursorImage
    /// </summary>
    private Image CursorImage
    {
        get
        {
            if (null == cursorImage)
            {
                cursorImage = GetComponent<Image>();
            }

            return cursorImage;
        }
    }
    /// <summary>
    /// 子要素を表示する要素
    /// </summary>
    public GridLayoutGroup Cells
    {
        get
        {
            return cells;
        }
    }
    /// <summary>
    /// 子要素の横幅
    /// </summary>
    public float CellSizeX
    {
        get
        {
            if (cellSizeX == 0)
            {
                // Zero means the width has not yet been read from the grid.
                cellSizeX = Cells.cellSize.x;
            }

            return cellSizeX;
        }
    }
    /// <summary>
    /// 子要素の縦幅
    /// </summary>
    public float CellSizeY
    {
        get
        {
            if (cellSizeY == 0)
            {
                cellSizeY = Cells.cellSize.y;
            }

            return cellSizeY;
        }
    }
    protected override void Update()
    {
        // Each frame the cursor moves to the midpoint between its position and the target, so
        // going from 0 toward 120 it passes 60, 90 and 105.
        if (RootRect.anchoredPosition.x != TargetRect.x
            || RootRect.anchoredPosition.y != TargetRect.y)
        {
            /// x = 移動後 + (移動前 - 移動後)/2f
            float x = RootRect.anchoredPosition.x + TargetRect.x;
            x /= 2f;

            /// y = 移動後 + (移動前 - 移動後)/2f
            float y = RootRect.anchoredPosition.y + TargetRect.y;
            y /= 2f;

            /// 移動先までの距離が2ドット分より小さい場合、そのまま移動＋次フレーム処理を無くす
            if (Mathf.Abs(RootRect.anchoredPosition.x - TargetRect.x) < 2)
            {
                x = TargetRect.x;
            }
            /// 移動先までの距離が2ドット分より小さい場合、そのまま移動＋次フレーム処理を無くす
            if (Mathf.Abs(RootRect.anchoredPosition.y - TargetRect.y) < 2)
            {
                y = TargetRect.y;
            }

            RootRect.anchoredPosition = new Vector2(x, y);
        }

        base.Update();
    }
    protected override void UpdateView(object data)
    {
        // Column 2 with cells 120 wide targets x 240, and row 3 with cells 80 high targets y -240.
        // The y sign is flipped because anchored y grows upward while rows run downward.
        TargetRect.x = ViewModelObject.SelectedViewGenreIndex * CellSizeX;
        TargetRect.y = -(ViewModelObject.SelectedViewItemIndex * CellSizeY);
    }
}
