/*
 * Shows one slot's title in the equipment place window: the localized weapon label followed by the
 * slot number.
 */
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(Text))]
public class EquipmentPlaceTitleView : ViewTextBase<EquipmentPlaceWindowViewModel> {

  #region define

  #endregion

  #region serialize

  [SerializeField]
  int index;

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

  public int Index {
    get {
      return index;
    }
    set {
      index = value;
    }
  }




  protected override void UpdateView(object data) {

    // Index must be 0 or 1 to fit the two-element WeaponTitle array.
    TextString = ViewModelObject.ViewReference.WeaponTitle[Index];

  }
}
