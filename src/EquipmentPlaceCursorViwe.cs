/*
 * Moves and shows a cursor over the three rows of the equipment place window: weapon slot 1,
 * weapon slot 2 and color select. UpdateView reads the selected row from the view model's
 * reference data and sets TargetRect. Update eases the cursor toward it, halving the gap per call
 * and snapping each axis once it is within 2 units.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentPlaceCursorViwe : ViewBase<EquipmentPlaceWindowViewModel> {

  #region define

  #endregion

  #region serialize

  [SerializeField]
  RectTransform ItemProtoType;
  [SerializeField]
  RectTransform Item01;
  [SerializeField]
  RectTransform Item02;
  [SerializeField]
  RectTransform Item03;

  #endregion

  #region field

  RectTransform rootRect;
  Image cursorImage;

  /// <summary>
  /// The destination kept between calls; Update moves toward it even while the image is disabled.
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




  protected override void Update() {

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

  protected override void UpdateView(object data) {

    switch (ViewModelObject.ViewReference.SelectedEquipmentPlaceItemIndex) {

      case 0:
        IsView = true;

        TargetRect.x = ItemProtoType.anchoredPosition.x;
        // Unlike the equipment window cursor, the target y is the row's own y with no prototype
        // offset added.
        TargetRect.y = Item01.anchoredPosition.y;

        // Rows 0 and 1 also broadcast OnEventWeaponSelectOpen with 0 each time the view refreshes
        // on them; row 2 sends nothing.
        Subject.Notify(MenuEvent.OnEventWeaponSelectOpen, 0);
        break;

      case 1:
        IsView = true;

        TargetRect.x = ItemProtoType.anchoredPosition.x;
        TargetRect.y = Item02.anchoredPosition.y;

        Subject.Notify(MenuEvent.OnEventWeaponSelectOpen, 0);
        break;

      case 2:
        IsView = true;

        TargetRect.x = ItemProtoType.anchoredPosition.x;
        TargetRect.y = Item03.anchoredPosition.y;
        break;

      default:
        IsView = false;
        break;

    }
  }
}
