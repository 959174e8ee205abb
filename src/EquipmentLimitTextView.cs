/*
 * Shows the training warning text for one weapon slot only while the view model flags that slot's
 * weapon as limited, and clears the text otherwise.
 */
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(Text))]
public class EquipmentLimitTextView : ViewTextBase<EquipmentWindowViewModel> {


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

    // (int)index minus one selects the element, so index must convert to 1 or 2 to fit the
    // two-element ViewReference array.
    if (ViewModelObject.ViewReference[(int)index - 1].TrainingLimitWeapon == true) {

      TextString = ViewModelObject.ViewReference[(int)index - 1].WarningWeaponText;
      IsView = true;
    }
    else {

      TextString = string.Empty;
      IsView = false;
    }

  }
}
