/*
 * Keeps the weapon grid panel scrolled so that the selected cell stays inside the viewport. When
 * notified of OnPropertyWeaponListSelectedItem, CellWindowClip compares the selected cell's edges
 * with the viewport rect and records a target anchored position. The edges come from the view
 * model's genre and item indices multiplied by the cached cell size. Update then eases the panel's
 * RectTransform toward that target, halving the remaining gap each frame. RootRect is only
 * assigned in Initialize, so Update and CellWindowClip depend on Initialize having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <remarks>
/// 	<para>
/// CellPanelManager
/// </para>
/// </remarks>
public class CellPanelManager : MenuManagerBase
{
    #region プロパティ
    /// <summary>
    /// 子横要素数最小値
    /// </summary>
    private int XMin
    {
        get;
        set;
    }
    /// <summary>
    /// 子要素数横最大値
    /// </summary>
    private int XMax
    {
        get;
        set;
    }
    /// <summary>
    /// 子縦要素数横最小値
    /// </summary>
    private int YMin
    {
        get;
        set;
    }
    /// <summary>
    /// 子縦要素数横最大値
    /// </summary>
    private int YMax
    {
        get;
        set;
    }
    /// <summary>
    /// 子要素を表示する要素
    /// </summary>
    public GridLayoutGroup Cells
    {
        get
        {
            // The GridLayoutGroup on this object is looked up on first access only; later calls
            // reuse the cached reference.
            if (null == cells)
            {
                cells = GetComponent<GridLayoutGroup>();
            }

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
            // Zero also means "not yet read", so a grid whose cell width really is zero is queried
            // again on every access.
            if (cellSizeX == 0)
            {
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
            // Same lazy read as CellSizeX, for the cell height.
            if (cellSizeY == 0)
            {
                cellSizeY = Cells.cellSize.y;
            }

            return cellSizeY; 
        }
    }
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
    #region パラメータ
    /// <summary>
    /// WeaponSelectManagerを取得
    /// </summary>
    [SerializeField]
    [Tooltip("WeaponSelectManager オブジェクト")]
    private WeaponSelectViewModel weaponSelectManager;
    /// <summary>
    /// ViewPortオブジェクト
    /// </summary>
    [SerializeField]
    [Tooltip("ViewPort オブジェクト")]
    private GameObject viewPort;
    /// <summary>
    /// ScrollbarVerticalを取得
    /// </summary>
    [SerializeField]
    [Tooltip("ScrollbarVertical オブジェクト")]
    private Scrollbar ScrollbarVertical;
    /// <summary>
    /// ScrollbarHorizonを取得
    /// </summary>
    [SerializeField]
    [Tooltip("ScrollbarHorizon オブジェクト")]
    private Scrollbar ScrollbarHorizon;
    /// <summary>
    /// 表示最大縦
    /// </summary>
    [SerializeField]
    private int CellViewRowMax;
    /// <summary>
    /// 表示最大横
    /// </summary>
    [SerializeField]
    private int CellViewColMax;
    /// <summary>
    /// 子要素を表示する要素
    /// </summary>
    private GridLayoutGroup cells = null;
    /// <summary>
    /// 子要素の横幅
    /// </summary>
    private float cellSizeX = 0;
    /// <summary>
    /// 子要素の縦幅
    /// </summary>
    private float cellSizeY = 0;
    /// <summary>
    /// 追従する場所
    /// </summary>
    private Vector2 TargetRect = new Vector2();
    /// <summary>
    /// RootPanelのRectTransform
    /// </summary>
    private RectTransform RootRect = null;
    #endregion パラメータ
    #region メソッド
    /// <summary>
    /// MenueManagerBase
    /// </summary>
    /// <param name="eventType">eventType.</param>
    /// <param name="data">data.</param>
    public override void OnNotify(MenuEvent eventType, object data)
    {
        // Only a selected-item change moves the panel; the initialize and list events are accepted
        // and change nothing here.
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
                    // Recomputes the scroll target for the newly selected cell; the movement
                    // itself happens over later Update calls.
                    CellWindowClip();
                }

                break;
            default:
                break;
        }
    }
    #region ClipCell
    private void CellWindowClip()
    {
        // The viewport rect gives the visible width and height that the selected cell must fit
        // inside.
        RectTransform viewRect = viewPort.GetComponent<RectTransform>();

        /// 横調整
        float XMinRate = weaponSelectManager.SelectedViewGenreIndex * CellSizeX + RootRect.anchoredPosition.x;
        // XMinRate is the selected cell's left edge relative to the viewport, and a negative value
        // means the cell lies left of the visible area. Example: genre 1, cell width 100 and panel
        // x -250 give -150, so the target x becomes -100 and the cell's left edge lands at 0.
        if (XMinRate < 0)
        {
            // Inside this branch XMinRate is already negative, so the result equals XMinRate.
            float XMin = Mathf.Min(XMinRate, 0);
            Vector2 buf = RootRect.anchoredPosition;
            buf.x += -XMin;
            TargetRect.x = buf.x;
        }
        // XMaxRate is the right edge of the selected cell; if it passes the viewport width, the
        // panel shifts left by the overflow. Example: genre 3, width 100, panel x 0 and viewport
        // 300 give an edge of 400, an overflow of 100 and a target x of -100.
        float XMaxRate = (weaponSelectManager.SelectedViewGenreIndex + 1) * CellSizeX + RootRect.anchoredPosition.x;
        if (viewRect.rect.width < XMaxRate)
        {
            float XMax = XMaxRate - viewRect.rect.width;
            Vector2 buf = RootRect.anchoredPosition;
            buf.x += -XMax;
            TargetRect.x = buf.x;
        }

        /// 縦調整
        float YMinRate = weaponSelectManager.SelectedViewItemIndex * CellSizeY - RootRect.anchoredPosition.y;
        if (YMinRate < 0)
        {
            float YMin = Mathf.Min(YMinRate, 0);
            Vector2 buf = RootRect.anchoredPosition;
            buf.y += YMin;
            TargetRect.y = buf.y;
        }
        // YMaxRate is the bottom edge of the selected row; when it passes the viewport height, the
        // target y rises by the overflow. Example: row 5, height 50, panel y 0 and viewport 200
        // give an edge of 300 and a target y of 100.
        float YMaxRate = (weaponSelectManager.SelectedViewItemIndex + 1) * CellSizeY - RootRect.anchoredPosition.y;
        if (viewRect.rect.height < YMaxRate)
        {
            float YMax = YMaxRate - viewRect.rect.height;
            Vector2 buf = RootRect.anchoredPosition;
            buf.y += YMax;
            TargetRect.y = buf.y;
        }
    }
    #endregion ClipCell
    /// <summary>
    /// 表示位置変更可能か
    /// </summary>
    private int ClampX(int x)
    {
        // Below XMin the value is only floored at 0, above XMax it is capped at GenreMax - 1, and
        // values from XMin to XMax pass through unchanged.
        if (x < XMin)
        {
            if (x < 0)
            {
                x = 0;
            }

            return x;
        }
        else if (XMax < x)
        {
            /// 本当はなくてもいい
            if (weaponSelectManager.GenreMax <= x)
            {
                x = weaponSelectManager.GenreMax - 1;
            }

            return x;
        }
        else
        {
            return x;
        }
    }
    /// <summary>
    /// 表示位置変更可能か
    /// </summary>
    private int ClampY(int y)
    {
        // Same rule as ClampX for rows, capping at OneGenreItemMax - 1 above YMax.
        if (y < YMin)
        {
            if (y < 0)
            {
                y = 0;
            }

            return y;
        }
        else if (YMax < y)
        {
            /// 本当はなくてもいい
            if (weaponSelectManager.OneGenreItemMax <= y)
            {
                y = weaponSelectManager.OneGenreItemMax - 1;
            }

            return y;
        }
        else
        {
            return y;
        }
    }
    /// <summary>
    /// 破棄
    /// </summary>
    protected override void Close ()
	{
	}
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
    {
        // The visible window starts at index 0, and each max is the last visible index: for
        // example, CellViewRowMax 4 gives XMax 3.
        XMin = 0;
        YMin = 0;
        XMax = CellViewRowMax - 1;
        YMax = CellViewColMax - 1;

        // A numberOfSteps of 0 lets the scrollbars move continuously instead of snapping to steps.
        ScrollbarHorizon.numberOfSteps = 0;
        ScrollbarVertical.numberOfSteps = 0;

        // The target starts at the origin, so Update eases the panel toward (0, 0) until a
        // selection sets a new target.
        RootRect = GetComponent<RectTransform>();
        TargetRect = new Vector2();
    }
    protected override void Open ()
	{
    }
    protected override void Start ()
	{
	}
    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        // This block runs only while the panel is away from its target; once both axes match
        // exactly, it stops writing the position.
        if (RootRect.anchoredPosition.x != TargetRect.x
            || RootRect.anchoredPosition.y != TargetRect.y)
        {
            /// x = 移動後 + (移動前 - 移動後)/2f
            float x = RootRect.anchoredPosition.x + TargetRect.x;
            // The new position is the midpoint of the current position and the target, so each
            // frame covers half the remaining distance. Example: from 0 toward -100 the panel
            // passes -50, -75 and -87.5.
            x /= 2f;

            /// y = 移動後 + (移動前 - 移動後)/2f
            float y = RootRect.anchoredPosition.y + TargetRect.y;
            y /= 2f;

            /// 移動先までの距離が2ドット分より小さい場合、そのまま移動＋次フレーム処理を無くす
            if (Mathf.Abs(x - TargetRect.x) < 2)
            {
                x = TargetRect.x;
            }
            /// 移動先までの距離が2ドット分より小さい場合、そのまま移動＋次フレーム処理を無くす
            if (Mathf.Abs(y - TargetRect.y) < 2)
            {
                y = TargetRect.y;
            }

            RootRect.anchoredPosition = new Vector2(x, y);
        }
    }
    #endregion メソッド
}
