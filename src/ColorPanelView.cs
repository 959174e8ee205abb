/*
 * Draws one color swatch in a pallet grid. When its PalletIndex and Index match the selection held
 * in the color window's view reference, it enlarges the swatch, hides its cover and moves the
 * shared cursor object onto it. UpdateView picks one of the two looks from that comparison, so
 * every swatch must be redrawn whenever the selection changes. Update also redraws the swatch
 * whenever its world y position differs from the previous frame, so the cursor keeps following a
 * selected swatch while the panel scrolls or animates.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorPanelView : ViewBase<ColorSelectWindowViewModel>
{
    #region Private Methods

    /// <summary>
    /// Child named "CoverPanel", looked up on the first use of CoverObject and cached; it is shown
    /// over every swatch except the selected one.
    /// </summary>
    GameObject coverObject;

    [SerializeField]
    GameObject colorCursorObject;

    RectTransform rect;
    /// <summary>
    /// World y from the previous Update, compared each frame to detect movement.
    /// </summary>
    float oldY;

    #endregion

    #region Property

    protected override bool IsView
    {
        get { return this.isView; }
        set { this.isView = value; }
    }

    public GameObject CoverObject
    {
        get
        {
            if( null == this.coverObject )
            {
                this.coverObject = this.gameObject.transform.Find( "CoverPanel" ).gameObject;
            }

            return this.coverObject;
        }
    }

    public GameObject ColorCursorObject
    {
        get
        {
            return this.colorCursorObject;
        }
    }

    public RectTransform Rect
    {
        get
        {
            if( null == this.rect )
            {
                this.rect = GetComponent<RectTransform>();
            }

            return this.rect;
        }
    }

    protected override void Update()
    {
        base.Update();

        // パネルの位置が変更されたら
        if( this.oldY != this.gameObject.transform.position.y )
        {
            // 描画更新
            UpdateView( 0 );
        }

        // カーソル位置のパネルの場合
        if( this.PalletIndex == ViewModelObject.ViewReference.SelectedPalletIndex
            && this.Index == ViewModelObject.ViewReference.SelectedIndex )
        {
            // パネルの位置が変更されたら
            if( this.oldY != this.gameObject.transform.position.y )
            {
                // 描画更新
                UpdateView( 0 );
            }
        }

        // Stored after both checks, so the next frame compares against this frame's position.
        this.oldY = this.gameObject.transform.position.y;
    }

    #endregion
    public int PalletIndex
    { get; set; }

    public int Index
    { get; set; }

    #region Unity Event Method
    protected override void UpdateView( object data )
    {
        // カーソル位置のパネルの場合
        if( this.PalletIndex == ViewModelObject.ViewReference.SelectedPalletIndex
            && this.Index == ViewModelObject.ViewReference.SelectedIndex )
        {
            // サイズを上げる
            this.Rect.sizeDelta = new Vector2( 80, 80 );

            // カバーを非表示
            CoverObject.SetActive( false );

            // カーソル位置調整
            Vector3 pos = this.ColorCursorObject.GetComponent<RectTransform>().position;

            // Only x and y are copied, so the cursor keeps its own z.
            pos.x = this.gameObject.transform.position.x;
            pos.y = this.gameObject.transform.position.y;

            this.ColorCursorObject.GetComponent<RectTransform>().position = pos;
        }
        else
        {
            // サイズを戻す
            this.Rect.sizeDelta = new Vector2( 60, 60 );
            // カバー表示
            CoverObject.SetActive( true );
        }
    }
    #endregion
}
