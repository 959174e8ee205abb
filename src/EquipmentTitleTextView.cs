/*
 * Shows one slot's title in the equipment window, which the view model builds as the localized
 * weapon label plus the slot number.
 */
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(Text))]
public class EquipmentTitleTextView : ViewTextBase<EquipmentWindowViewModel> {

  #region define

  #endregion

  #region serialize

  [SerializeField]
  EquipmentNo index;

  #endregion

  #region field


  #endregion


  protected override bool IsView {

    get {
      return isView;
    }

    set {
      isView = value;
    }
  }

  public EquipmentNo Index {
    get {
      return index;
    }
    set {
      index = value;
    }
  }


  protected override void UpdateView(object data) {

    // (int)index minus one must be 0 or 1 to fit the two-element ViewReference array.
    TextString = ViewModelObject.ViewReference[(int)index - 1].EquipmentTitle;

  }
}
