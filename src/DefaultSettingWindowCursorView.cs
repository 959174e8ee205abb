/*
 * Moves the default-settings dialog cursor between its two items. UpdateView picks the target from
 * SelectedMenuIndex: Item00 for 0, Item01 for 1, and for any other value it hides the cursor.
 * Update then eases the cursor toward that target, moving halfway each frame and snapping once an
 * axis is less than 2 units away. For example, moving from x 0 toward 100 it passes 50, 75, 87.5,
 * 93.75, 96.875 and 98.4375, then lands on 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultSettingWindowCursorView : ViewBase<DefaultSettingWindowViewModel>
{
    #region Private Methods

    [SerializeField]
    RectTransform Item00;

    [SerializeField]
    RectTransform Item01;

    /// <summary>
    /// Target anchored position, copied from Item00 or Item01 in UpdateView.
    /// </summary>
    Vector2 TargetRect = new Vector2();
    RectTransform rootRect;
    Image cursorImage;
    #endregion

    #region Property

    protected override bool IsView
    {
        get { return this.isView; }
        set
        {
            if( value )
            {
                this.CursorImage.enabled = true;
            }
            else
            {
                this.CursorImage.enabled = false;
            }

            this.isView = value;
        }
    }

    public RectTransform RootRect
    {
        get
        {
            if( null == this.rootRect )
            {
                this.rootRect = GetComponent<RectTransform>();
            }
            return this.rootRect;
        }
    }

    Image CursorImage
    {
        get
        {
            if( null == this.cursorImage )
            {
                this.cursorImage = GetComponent<Image>();
            }

            return this.cursorImage;
        }
    }
    #endregion

    #region Unity Event Method
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        // Nothing moves once both axes equal the target exactly, which the snap below brings
        // about.
        if( this.RootRect.anchoredPosition.x != this.TargetRect.x ||
                this.RootRect.anchoredPosition.y != this.TargetRect.y )
        {
            float targetX = ( this.RootRect.anchoredPosition.x + this.TargetRect.x ) / 2f;
            float targetY = ( this.RootRect.anchoredPosition.y + this.TargetRect.y ) / 2f;


            // Without the snap, halving alone would keep creeping toward the target in ever
            // smaller steps.
            if( 2 > Mathf.Abs( this.RootRect.anchoredPosition.x - this.TargetRect.x ) )
            {
                targetX = this.TargetRect.x;
            }
            if( 2 > Mathf.Abs( this.RootRect.anchoredPosition.y - this.TargetRect.y ) )
            {
                targetY = this.TargetRect.y;
            }
            this.RootRect.anchoredPosition = new Vector2( targetX, targetY );
        }
    }

    protected override void UpdateView( object data )
    {
        switch( ViewModelObject.ViewReference.SelectedMenuIndex )
        {
            case 0:
                IsView = true;
                TargetRect.x = this.Item00.anchoredPosition.x;
                TargetRect.y = this.Item00.anchoredPosition.y;
                break;
            case 1:
                IsView = true;
                TargetRect.x = this.Item01.anchoredPosition.x;
                TargetRect.y = this.Item01.anchoredPosition.y;
                break;
            default:
                IsView = false;
                break;
        }
    }
    #endregion
}
