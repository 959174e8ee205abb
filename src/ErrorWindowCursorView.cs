/*
 * Places a cursor image over the single item of the error window. UpdateView shows it and targets
 * Item00 when the view model's selected menu index is 0, and hides it for any other index. Update
 * eases the anchored position toward that target, halving the gap per call and snapping each axis
 * once it is within 2 units.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorWindowCursorView : ViewBase<ErrorWindowViewModel> {

    #region define

    #endregion

    #region serialize

    [SerializeField]
    RectTransform Item00;

    #endregion

    #region field

    RectTransform rootRect;
    Image cursorImage;

    /// <summary>
    /// Kept across calls, so after hiding, the cursor keeps easing toward the last target.
    /// </summary>
    Vector2 TargetRect = new Vector2();

    #endregion

    protected override bool IsView {

        get {
            return isView;
        }

        set {

            if (value == true) {

                CursorImage.enabled = true;
            }
            else {

                CursorImage.enabled = false;
            }

            this.isView = value;
        }
    }

    public RectTransform RootRect {
        get {
            if (null == rootRect) {
                rootRect = GetComponent<RectTransform>();
            }
            return rootRect;
        }
    }


    Image CursorImage {
        get {
            if (null == cursorImage) {
                cursorImage = GetComponent<Image>();
            }
            return cursorImage;
        }
    }



    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start() {
        base.Start();
    }


    protected override void Update() {

        // The exact comparison can end the motion because the snap below writes the target values
        // themselves once each axis is within 2 units.
        if (RootRect.anchoredPosition.x != TargetRect.x ||
            RootRect.anchoredPosition.y != TargetRect.y) {

            float x = (RootRect.anchoredPosition.x + TargetRect.x) / 2f;
            float y = (RootRect.anchoredPosition.y + TargetRect.y) / 2f;

            if (Mathf.Abs(RootRect.anchoredPosition.x - TargetRect.x) < 2f) {

                x = TargetRect.x;
            }

            if (Mathf.Abs(RootRect.anchoredPosition.y - TargetRect.y) < 2f) {

                y = TargetRect.y;
            }

            RootRect.anchoredPosition = new Vector2(x, y);
        }

    }

    /// <summary>
    /// Updates the view.
    /// </summary>
    /// <param name="data">Data.</param>
    protected override void UpdateView(object data) {

        int selectedItemIndex = ViewModelObject.ViewReference.SelectedMenuIndex;

        if (selectedItemIndex == 0) {

            IsView = true;
            // For example, with Item00 at y -40 and the cursor at y 0, y goes -20, -30, -35,
            // -37.5, -38.75, then snaps to -40.
            TargetRect.x = Item00.anchoredPosition.x;
            TargetRect.y = Item00.anchoredPosition.y;
        }
        else {

            IsView = false;
        }
    }
}
