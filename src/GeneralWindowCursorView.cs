/*
 * Moves a highlight cursor image over the general window's menu. When the view model reports a
 * change, UpdateView picks a target from the selected menu index and shows or hides the image.
 * Update then eases the cursor's anchored position toward that target every frame. Only index 0
 * has a target (Item00); any other index hides the cursor and leaves the last target unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralWindowCursorView : ViewBase<GeneralWindowViewModel>
{
    [SerializeField]
    private RectTransform Item00;
    //担当RectTransform(遷移で使う予定なので使用するときはプロパティから)になります
    private RectTransform rootRect;

    private Image cursorImage;

    /// <summary>
    /// Target anchored position written by UpdateView and followed by Update; it starts at (0,0).
    /// </summary>
    private Vector2 TargetRect = new Vector2();

    protected override bool IsView
    {
        get
        {
            return isView;
        }
        set
        {
            // Showing or hiding only toggles the Image component, so the GameObject stays active
            // and Update keeps running.
            if (value)
            {
                CursorImage.enabled = true;
            }
            else
            {
                CursorImage.enabled = false;
            }

            isView = value;
        }
    }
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
    protected override void Start()
    {
        base.Start();
    }
    protected override void Update()
    {
        // Each frame the cursor moves halfway to the target, and an axis closer than 2 units snaps
        // onto it so the movement ends. From x=0 toward 100 it goes 50, 75, 87.5, 93.75, 96.875,
        // 98.4375, then 100 on the seventh frame.
        if (RootRect.anchoredPosition.x != TargetRect.x || RootRect.anchoredPosition.y != TargetRect.y)
        {
            float x = (RootRect.anchoredPosition.x + TargetRect.x) / 2f;
            float y = (RootRect.anchoredPosition.y + TargetRect.y) / 2f;

            if (Mathf.Abs(RootRect.anchoredPosition.x - TargetRect.x) < 2f)
            {
                x = TargetRect.x;
            }
            if (Mathf.Abs(RootRect.anchoredPosition.y - TargetRect.y) < 2f)
            {
                y = TargetRect.y;
            }
            RootRect.anchoredPosition = new Vector2(x, y);

        }
    }
    //表示制御管理になります
    protected override void UpdateView(object data)
    {
        switch (ViewModelObject.ViewReference.SelectedMenuIndex)
        {
            case 0:
                IsView = true;
                TargetRect.x = Item00.anchoredPosition.x;
                TargetRect.y = Item00.anchoredPosition.y;
                break;
            default:
                IsView = false;
                break;

        }

    }

}
