/*
 * Moves and shows a cursor image over one of the two weapon slots of the equipment window.
 * UpdateView picks a target position from the view model's selected slot and shows or hides the
 * image. Update then eases the cursor's anchored position toward that target on every call, so the
 * two methods share only TargetRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentCursorView : ViewBase<EquipmentWindowViewModel> {

  #region define

  #endregion

  #region serialize

  [SerializeField]
  RectTransform ItemProtoType;
  [SerializeField]
  RectTransform Item01;
  [SerializeField]
  RectTransform Item02;

  #endregion

  #region field

  RectTransform rootRect;
  Image cursorImage;

  /// <summary>
  /// The last chosen destination, which keeps its value while the cursor is hidden, so Update keeps
  /// easing toward it.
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

      // Halves the remaining gap per call and snaps each axis once it is under 2 units away; from
      // x 0 toward 100 the steps are 50, 75, 87.5, 93.75, 96.875, 98.4375, then 100.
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

    switch (ViewModelObject.SelectedItemIndex) {

      case EquipmentNo.EquipmentFirst:
        IsView = true;

        TargetRect.x = ItemProtoType.anchoredPosition.x;
        TargetRect.y = Item01.anchoredPosition.y + ItemProtoType.anchoredPosition.y;
        break;

      case EquipmentNo.Equipment2:
        IsView = true;

        TargetRect.x = ItemProtoType.anchoredPosition.x;
        TargetRect.y = Item02.anchoredPosition.y + ItemProtoType.anchoredPosition.y;
        break;

      default:
        IsView = false;
        break;

    }
  }
}
