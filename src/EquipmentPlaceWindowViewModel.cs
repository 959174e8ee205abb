/*
 * Runs the equipment place window, a three-row menu of weapon slot 1, weapon slot 2 and color
 * select. OnNotify is the entry point. Open and close events show the window through the animator,
 * input events move a wrapping row index or act on the chosen row, and model change events rebuild
 * the display strings. ViewReferenceData holds those strings and the selection, and after changing
 * them the code broadcasts OnPropertyViewModelReferenceData. Confirming a row hands off to the
 * weapon or color select window and closes this one; cancelling takes a path chosen by MenuMode.
 */
using UnityEngine;

public class EquipmentPlaceWindowViewModel : ViewModelBase {

  
  #region define

  #endregion

  #region serialize
  /// <summary>
  /// Must be assigned in the inspector, because InitializeViewReference and the Enter and Cancel
  /// handlers dereference it, and Initialize already runs InitializeViewReference.
  /// </summary>
  [SerializeField]
  [Tooltip("MenuManager")]
  MenuManager Model = null;      // Viewが利用するModelのReference(※)

  #endregion

  #region field

  Animator windowAnimator;              // ウィンドウ開閉アニメーター

  ViewReferenceData viewReference;

  #endregion

  protected override bool IsView {

    get {
      return isView;
    }

    set {
      // Showing and hiding go only through the animator's "IsOpen" bool, so the GameObject needs
      // an Animator.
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

    IsActive = true;
    IsView = true;
    IsInput = true;

    InitializeViewReference();

    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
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
        InitializeViewReference();

        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
        break;

      // Open runs first and the mode is set afterwards. QuestWeaponData supplies the mode, the
      // limit level and UseIxion. Any other argument sets the mode to Default and keeps the limit
      // level and UseIxion from an earlier open. A SourceType argument then replaces that Default,
      // so passing SourceType.Quest ends with MenuMode Quest.
      case MenuEvent.OnEventEquipmentPlaceOpen:
        Open();

        if (data is QuestWeaponData) {
          QuestWeaponData openData = (QuestWeaponData)data;

          ViewReference.MenuMode = openData.Type;
          ViewReference.LimitLevel = openData.LimitWeaponLevel;
          ViewReference.UseIxion = openData.UseIxion;
        }
        else {
          ViewReference.MenuMode = SourceType.Default;
        }

        if (data is SourceType) {
          ViewReference.MenuMode = (SourceType)data;
        }
        break;

      case MenuEvent.OnEventEquipmentPlaceClose:
        Close();
        break;

      case MenuEvent.OnEventEquipmentPlaceActive:
        this.IsActive = true;
        this.IsInput = true;
        break;

      case MenuEvent.OnEventEquipmentPlaceNoActive:
        this.IsInput = false;
        this.IsActive = false;
        break;

        //Down
      case MenuEvent.OnInputDownUp:
      // Moving up past row 0 wraps to row 2 through the setter, which also raises
      // OnEventMoveCursor when the row changes.
      case MenuEvent.OnInputTriggerUp:
        if (this.IsActive == true && this.IsInput == true) {
          ViewReference.SelectedEquipmentPlaceItemIndex --;

          Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
        }
        break;

        //Up
      case MenuEvent.OnInputDownDown:
      case MenuEvent.OnInputTriggerDown:
        if (this.IsActive == true && this.IsInput == true) {
          ViewReference.SelectedEquipmentPlaceItemIndex ++;

          Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
        }
        break;

      case MenuEvent.OnInputDownEnter:
        // 入力可能状態の場合
        if (this.IsActive == true && this.IsInput == true) {

          switch (ViewReference.SelectedEquipmentPlaceItemIndex) {

                    // 武器選択
                    case 0:
            // Rows 0 and 1 are the weapon slots, and the row number is also stored as Model's
            // SelectedEquipmentNo.
            case 1:

              QuestWeaponData questWeaponData = new QuestWeaponData();

              switch (ViewReference.MenuMode) {

                case SourceType.Default:
                  Model.ViewModelReference.SelectedEquipmentNo = ViewReference.SelectedEquipmentPlaceItemIndex;

                  // weaponId is declared in the Default section, but its scope is the whole switch
                  // block, so the Quest section reuses it and assigns it on both branches before
                  // reading it.
                  int weaponId;

                  if (ViewReference.SelectedEquipmentPlaceItemIndex == 0) {
                    // The weapon ID sent comes from the saved data for the slot, not from
                    // ViewReference.Id, which holds Model's selected weapons.
                    weaponId = Singleton<SaveData>.Instance.Weapon1ID;
                  }
                  else {
                    weaponId = Singleton<SaveData>.Instance.Weapon2ID;
                  }

                  questWeaponData.Type = ViewReference.MenuMode;
                  questWeaponData.LimitWeaponLevel = ViewReference.LimitLevel;
                  questWeaponData.UseIxion = ViewReference.UseIxion;
                  questWeaponData.WeaponID = weaponId;

                  Subject.Notify(MenuEvent.OnEventWeaponSelectOpen, questWeaponData);
                  Subject.Notify(MenuEvent.OnEventEnter, 0);
                                
                  UISound.PlaySelectWeaponsVoice();

                  // Closing after the broadcasts sets IsActive and IsInput false, so this window
                  // ignores further input until it is opened or activated again.
                  Close();

                  break;

                // These are the same steps as Default. A MenuMode matching neither section makes
                // Enter on a weapon row do nothing.
                case SourceType.Quest:
                  Model.ViewModelReference.SelectedEquipmentNo = ViewReference.SelectedEquipmentPlaceItemIndex;

                  if (ViewReference.SelectedEquipmentPlaceItemIndex == 0) {

                    weaponId = Singleton<SaveData>.Instance.Weapon1ID;
                  }
                  else {

                    weaponId = Singleton<SaveData>.Instance.Weapon2ID;
                  }

                  questWeaponData.Type = ViewReference.MenuMode;
                  questWeaponData.LimitWeaponLevel = ViewReference.LimitLevel;
                  questWeaponData.UseIxion = ViewReference.UseIxion;
                  questWeaponData.WeaponID = weaponId;

                  Subject.Notify(MenuEvent.OnEventWeaponSelectOpen, questWeaponData);
                  Subject.Notify(MenuEvent.OnEventEnter, 0);
                                
                              UISound.PlaySelectWeaponsVoice();

                  Close();

                              break;
              }

              break;

              // カラー選択
            case 2:
              Subject.Notify(MenuEvent.OnEventColorSelectOpen, ViewReference.MenuMode);
              Subject.Notify(MenuEvent.OnEventEnter, 0);

              Close();

              break;

            default:
              break;
          }
          
        }

        break;

      case MenuEvent.OnInputDownCancel:
        // 入力可能状態の場合
        if (this.IsActive == true && this.IsInput == true) {

          switch (ViewReference.MenuMode) {

            case SourceType.Default:
              Close();

              Model.CancelMenuMode();

              Subject.Notify(MenuEvent.OnEventCancel, 0);
              break;

            // In Quest mode the quest confirm screen and the equipment window are reopened before
            // OnPropertyModelReferenceData goes out. EquipmentWindowViewModel's handler for that
            // event recomputes its slots against the quest selection.
            case SourceType.Quest:

              Subject.Notify(MenuEvent.OnEventConfirmQuestMenuViewRootManagerOpen, 0);
              Subject.Notify(MenuEvent.OnEventQuestSelectMenuOpen, QuestSelectMenuMode.QuestConfirm);

              Subject.Notify(MenuEvent.OnEventEquipmentWindowOpen, 0);
              Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);

              Close();

              Subject.Notify(MenuEvent.OnEventCancel, 0);

              break;
          }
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

    // Starts hidden with input off, but the reference strings are filled at once, so ViewReference
    // already holds text before the first open.
    IsActive = false;
    IsView = false;
    IsInput = false;

    InitializeViewReference();
  }

  /// <summary>
  /// 参照データ初期化
  /// </summary>
  void InitializeViewReference() {
    ViewReference.Id[0] = Model.ViewModelReference.SelectedWeapon1;
    ViewReference.Id[1] = Model.ViewModelReference.SelectedWeapon2;

    ViewReference.WeaponTitle[0] = GetText("Weapon") + "1";
    ViewReference.WeaponTitle[1] = GetText("Weapon") + "2";
    ViewReference.WeaponName[0] = GetWeaponName(ViewReference.Id[0]);
    ViewReference.WeaponName[1] = GetWeaponName(ViewReference.Id[1]);
    // "{1,3}" right-aligns the level in three characters after the label. Level 5 gives two spaces
    // then 5, level 12 gives one space then 12, and 100 or more gets no padding.
    ViewReference.WeaponLevel[0] = string.Format("{0}{1,3}", GetText("WeaponLevel"), Model.GetWeaponDataLevel(ViewReference.Id[0]));
    ViewReference.WeaponLevel[1] = string.Format("{0}{1,3}", GetText("WeaponLevel"), Model.GetWeaponDataLevel(ViewReference.Id[1]));
    ViewReference.ColoSelectTitle = GetText("ColorSelect");
  }

  /// <summary>
  /// 参照データ取得
  /// </summary>
  public ViewReferenceData ViewReference {
    get {
      if (viewReference == null) {

        viewReference = new ViewReferenceData(this);
      }
      return viewReference;
    }
  }


  #region ViewReference

  public class ViewReferenceData {

    EquipmentPlaceWindowViewModel Parent;

    public int[] Id = new int[2];
    public string[] WeaponTitle = new string[2];
    public string[] WeaponName = new string[2];
    public string[] WeaponLevel = new string[2];
    public string ColoSelectTitle;

    /// <summary>
    /// The private parameterless constructor ties every instance to a parent, which the index
    /// setter needs for its notification.
    /// </summary>
    private ViewReferenceData() {
    }

    public ViewReferenceData(EquipmentPlaceWindowViewModel parent) {
      Parent = parent;
    }


    SourceType menuMode;
    int limitLevel;
    bool useIxion;
    int selectedEquipmentPlaceItemIndex;


    /// <summary>
    /// クエストからか
    /// </summary>
    public SourceType MenuMode {
      get {
        return menuMode;
      }
      set {
        menuMode = value;
      }
    }

    /// <summary>
    /// 武器の制限レベル
    /// </summary>
    public int LimitLevel {
      get {
        return limitLevel;
      }
      set {
        limitLevel = value;
      }
    }

    /// <summary>
    /// イクシオン使用検査クエストか
    /// </summary>
    public bool UseIxion {
      get {
        return useIxion;
      }
      set {
        useIxion = value;
      }
    }


    public int SelectedEquipmentPlaceItemIndex {
      get {
        return selectedEquipmentPlaceItemIndex;
      }
      set {
        // 値が変わらないときは何もしない
        if (selectedEquipmentPlaceItemIndex == value) {
          return;
        }

        // 許可しない値の場合
        if (value < 0) {
          // Only one step is corrected: any negative value becomes 2 and any value of 3 or more
          // becomes 0, so -5 gives 2 and 10 gives 0.
          value = 2;
        }

        if (3 <= value) {
          value = 0;
        }

        // 値が変わる場合
        if (selectedEquipmentPlaceItemIndex != value) {

          Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
        }

        selectedEquipmentPlaceItemIndex = value;
      }
    }

  }
  #endregion ViewReference
}
