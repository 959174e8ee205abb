/*
 * Runs the equipment window that lists the two equipped weapon slots and checks them against the
 * quest being confirmed. OnNotify routes menu events. Open and close drive the animator,
 * activation lets up and down input move a selection clamped to the two slots, and Enter or Cancel
 * broadcasts the choice and clears the selection. A model change event rebuilds the per-slot
 * ViewReferenceData, swapping in quest-designated weapons and setting limit and usage flags from
 * the selected QuestInfo, then broadcasts OnPropertySelectedInformation.
 */
using UnityEngine;

public class EquipmentWindowViewModel : ViewModelBase {

  #region define

  const int EquipmentWeaponMax = 2;       // 武器DBの配列の個数

  #endregion

  #region serialize

  /// <summary>
  /// Must be assigned, because the model-reference handler reads its menu mode and selected quest.
  /// </summary>
  [SerializeField]
  QuestSelectMenuViewModel questSelectMenuViewModel = null;

  [SerializeField]
  [Tooltip("MenuManager")]
  MenuManager Model = null;      // Viewが利用するModelのReference(※)

  #endregion

  #region field

  Animator windowAnimator;              // ウィンドウ開閉アニメーター

  /// <summary>
  /// Through the setter this holds only EquipmentFirst or Equipment2. ClearSelectItemIndex writes
  /// TargetInvalidFirst directly, and before any write it holds the enum's default value.
  /// </summary>
  EquipmentNo selectedItemIndex;
  public class ViewReferenceData {

    public int Id;                      // 武器ID

    public string NameString;           // 武器名

    public string EquipmentTitle;       // 命名名

    public bool TrainingUsedWeapon;     // 武器使用可否

    public bool TrainingLimitWeapon;    // 警告表示

    public string WarningWeaponText;     // 演習警告文
  }

  ViewReferenceData[] viewReference;      // 参照データ

  #endregion

  protected override bool IsView {

    get {
      return isView;
    }

    set {
      WindowAnimator.SetBool("IsOpen", value);

      isView = value;
    }
  }

  Animator WindowAnimator {
    get {
      if (null == windowAnimator) {
        windowAnimator = GetComponent<Animator>();
      }
      return windowAnimator;
    }
  }


  /// <summary>
  /// 初回処理
  /// </summary>
  protected override void Start() {
  }


  /// <summary>
  /// 更新処理
  /// </summary>
  protected override void Update() {
    base.Update();
  }

  /// <summary>
  /// ウィンドウオープン
  /// </summary>
  protected override void Open() {


    // Shows the window but leaves it inactive without input, so OnEventEquipmentWindowActive must
    // follow before it reacts to keys. TrainingLimitWeapon is not reset here.
    IsActive = false;
    IsView = true;
    IsInput = false;


    ViewReference[0].Id = Model.ViewModelReference.SelectedWeapon1;
    ViewReference[1].Id = Model.ViewModelReference.SelectedWeapon2;

    ViewReference[0].EquipmentTitle = GetText("Weapon") + "1";
    ViewReference[1].EquipmentTitle = GetText("Weapon") + "2";

    ViewReference[0].NameString = GetWeaponName(ViewReference[0].Id);
    ViewReference[1].NameString = GetWeaponName(ViewReference[1].Id);

    ViewReference[0].TrainingUsedWeapon = true;
    ViewReference[1].TrainingUsedWeapon = true;

    Subject.Notify(MenuEvent.OnPropertySelectedInformation, 0);

    ViewReference[0].WarningWeaponText = GetText("QuestSelect/WeaponWarning");
    ViewReference[1].WarningWeaponText = GetText("QuestSelect/WeaponWarning");
  }


  /// <summary>
  /// ウィンドウクローズ
  /// </summary>
  protected override void Close() {

    IsActive = false;
    IsView = false;
    IsInput = false;
  }




  /// <summary>
  /// 通知イベントハンドラ
  /// </summary>
  /// <param name="eventType">Event type.</param>
  /// <param name="data">Data.</param>
  public override void OnNotify(MenuEvent eventType, object data) {

    switch (eventType) {

      case MenuEvent.OnPropertyModelReferenceData:
        // Each pass starts from Model's selected weapons with both flags cleared, so restrictions
        // from a previous quest do not carry over.
        ViewReference[0].Id = Model.ViewModelReference.SelectedWeapon1;
        ViewReference[1].Id = Model.ViewModelReference.SelectedWeapon2;

        ViewReference[0].TrainingUsedWeapon = true;
        ViewReference[1].TrainingUsedWeapon = true;

        ViewReference[0].TrainingLimitWeapon = false;
        ViewReference[1].TrainingLimitWeapon = false;

        if (questSelectMenuViewModel.ViewReference.MenuMode == QuestSelectMenuMode.QuestConfirm) {
          QuestInfo selectedQuestInfo = questSelectMenuViewModel.ViewReference.QuestInfoList[questSelectMenuViewModel.ViewReference.SelectedQuestIndex];

          // A value of -1 in a designation, restriction or limit field skips that check.
          // Designated IDs replace both slots only when both are designated, and they come from
          // the quest select view model's reference data. The boss check runs only when that
          // replacement did not happen.
          if (selectedQuestInfo.Weapon1Designation != -1 && selectedQuestInfo.Weapon2Designation != -1) {

            ViewReference[0].Id = questSelectMenuViewModel.ViewReference.Weapon1Designation;
            ViewReference[1].Id = questSelectMenuViewModel.ViewReference.Weapon2Designation;
          }
          else if (selectedQuestInfo.MainType == QuestStates.BossQuest && selectedQuestInfo.EnergyRestriction != -1) {

            // For example, a SelectedWeapon1 of 1500 flags slot 1, while 1000 or 2000 does not;
            // the range is 1001 through 1999.
            if (Model.ViewModelReference.SelectedWeapon1 >= 1001 && Model.ViewModelReference.SelectedWeapon1 < 2000) {
              ViewReference[0].TrainingLimitWeapon = true;
            }

            if (Model.ViewModelReference.SelectedWeapon2 >= 1001 && Model.ViewModelReference.SelectedWeapon2 < 2000) {
              ViewReference[1].TrainingLimitWeapon = true;
            }
          }

          if (selectedQuestInfo.UseWeapon == false) {
            ViewReference[0].TrainingUsedWeapon = false;
            ViewReference[1].TrainingUsedWeapon = false;
          }

          // The check is per slot: a slot without its own designation is flagged when its weapon's
          // level exceeds the limit, so a limit of 10 flags level 12 but not level 10.
          if (selectedQuestInfo.LimitWeaponLevel != -1) {

            if (selectedQuestInfo.Weapon1Designation == -1) {
              if (selectedQuestInfo.LimitWeaponLevel < questSelectMenuViewModel.CheckWeaponLevel(Model.ViewModelReference.SelectedWeapon1)) {
                ViewReference[0].TrainingLimitWeapon = true;
              }
            }

            if (selectedQuestInfo.Weapon2Designation == -1) {
              if (selectedQuestInfo.LimitWeaponLevel < questSelectMenuViewModel.CheckWeaponLevel(Model.ViewModelReference.SelectedWeapon2)) {
                ViewReference[1].TrainingLimitWeapon = true;
              }
            }
          }
        }

        // Names and titles are built last so they match the final IDs, including designated ones.
        ViewReference[0].NameString = GetWeaponName(ViewReference[0].Id);
        ViewReference[1].NameString = GetWeaponName(ViewReference[1].Id);

        ViewReference[0].EquipmentTitle = GetText("Weapon") + "1";
        ViewReference[1].EquipmentTitle = GetText("Weapon") + "2";

        Subject.Notify(MenuEvent.OnPropertySelectedInformation, 0);
        break;

      case MenuEvent.OnEventEquipmentWindowActive:
        IsActive = true;
        IsInput = true;
        // The assignment goes through the setter, so OnPropertyEquipmentWeaponListSelectedItem is
        // raised unless the selection is already EquipmentFirst.
        SelectedItemIndex = EquipmentNo.EquipmentFirst;
        break;

      case MenuEvent.OnEventEquipmentWindowNoActive:
        IsInput = false;
        IsActive = false;
        break;

      case MenuEvent.OnEventEquipmentWindowOpen:
        Open();
        break;

      case MenuEvent.OnEventEquipmentWindowClose:
        Close();
        break;

      case MenuEvent.OnPropertySelectedInformation:
        // Unlike the model-reference handler, this reloads IDs straight from Model, dropping any
        // quest-designated IDs, and leaves TrainingLimitWeapon as it was.
        ViewReference[0].Id = Model.ViewModelReference.SelectedWeapon1;
        ViewReference[1].Id = Model.ViewModelReference.SelectedWeapon2;

        ViewReference[0].NameString = GetWeaponName(ViewReference[0].Id);
        ViewReference[1].NameString = GetWeaponName(ViewReference[1].Id);

        ViewReference[0].TrainingUsedWeapon = true;
        ViewReference[1].TrainingUsedWeapon = true;
        Subject.Notify(MenuEvent.OnPropertySelectedInformation, 0);
        break;

        //Down
      case MenuEvent.OnInputDownUp:
      case MenuEvent.OnInputTriggerUp:
        if (IsActive == true && IsInput == true) {

          // The setter clamps, so pressing up on the first slot or down on the last keeps the same
          // slot.
          SelectedItemIndex = SelectedItemIndex - 1;
        }
        break;

        //Up
      case MenuEvent.OnInputDownDown:
      case MenuEvent.OnInputTriggerDown:
        if (IsActive == true && IsInput == true) {

          SelectedItemIndex = SelectedItemIndex + 1;
        }
        break;

      case MenuEvent.OnInputDownEnter:
        if (IsActive == true && IsInput == true) {

          // The broadcast carries the slot chosen before the selection is cleared. IsActive goes
          // false while IsInput stays true, so input is ignored until the window is activated
          // again.
          Subject.Notify(MenuEvent.OnEventEquipmentWindowEnter, SelectedItemIndex);

          ClearSelectItemIndex();
          IsActive = false;
        }

        break;

      case MenuEvent.OnInputDownCancel:
        if (IsActive == true && IsInput == true) {

          Subject.Notify(MenuEvent.OnEventEquipmentWindowCancel, 0);

          ClearSelectItemIndex();
          IsActive = false;
        }
        break;

      default:
        break;
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  protected override void Initialize() {

    IsActive = false;
    IsView = false;
    IsInput = false;
  }

  /// <summary>
  /// 参照アイテムNO非公開変数
  /// </summary>
  public EquipmentNo SelectedItemIndex {
    get {
      return selectedItemIndex;
    }
    set {
      // 値が変わらないときは何もしない
      if (selectedItemIndex == value) {
        // The equality test runs before clamping, so a clamped value equal to the current one is
        // still stored and notified; Equipment2 plus one clamps back to Equipment2 and notifies
        // again.
        return;
      }

      // 許可しない値の場合
      if (value < EquipmentNo.EquipmentFirst) {
        value = EquipmentNo.EquipmentFirst;
      }

      if (EquipmentNo.Equipment2 <= value) {
        value = EquipmentNo.Equipment2;
      }

      selectedItemIndex = value;

      Subject.Notify(MenuEvent.OnPropertyEquipmentWeaponListSelectedItem, 0);
    }
  }


  /// <summary>
  /// 後始末
  /// </summary>
  void ClearSelectItemIndex() {
    // Writing the field directly skips the clamp, so the invalid value stays stored;
    // EquipmentCursorView hides its cursor for anything but EquipmentFirst and Equipment2.
    selectedItemIndex = EquipmentNo.TargetInvalidFirst;

    Subject.Notify(MenuEvent.OnPropertyEquipmentWeaponListSelectedItem, 0);
  }


  /// <summary>
  /// 参照データ取得
  /// </summary>
  public ViewReferenceData[] ViewReference {
    get {
      if (viewReference == null) {

        viewReference = new ViewReferenceData[EquipmentWeaponMax];
        for (int i = 0; i < EquipmentWeaponMax; i++) {
          viewReference[i] = new ViewReferenceData();
        }
      }
      return viewReference;
    }
  }
}
