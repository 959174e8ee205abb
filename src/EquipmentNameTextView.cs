/*
 * Shows one weapon slot's name, red when the view model flags the slot as limited and white
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(Text))]
public class EquipmentNameTextView : ViewTextBase<EquipmentWindowViewModel> {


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
    TextString = ViewModelObject.ViewReference[(int)index - 1].NameString;

    // The Text component is fetched on each update; RequireComponent keeps one present.
    var tmpText = GetComponent<Text>();
    if ( ViewModelObject.ViewReference[(int)index - 1].TrainingLimitWeapon == true ) {

      tmpText.color = Color.red;
    }
    else {

      tmpText.color= Color.white;
    }

  }



}
