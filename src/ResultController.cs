/*
 * Drives a menu screen for choosing the mission, weapons, difficulty and key bindings, and writes
 * the choices into the shared CommonData singleton. Start replaces unset values with defaults and
 * shows the current weapon names, and Update relabels the weapon menu every frame. Opening a
 * submenu disables the main menu, and confirming or cancelling re-enables it. Picking a difficulty
 * stores it together with the mission number and loads the Startup scene. Key assignment runs a
 * coroutine that waits for a fresh press and rebinds it through StgInput.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Linq;

public class ResultController : MonoBehaviour {

  public Menu mainMenu;
  public Menu weaponMenu;
  public Menu difficultyMenu;
  public Menu missionMenu;
  public Menu keyAssignMenu;
  public Text weapon1Name;
  public Text weapon2Name;
  public Text[] keyAssigns;
  public GameObject pressAnyButton;
  public int[] weaponIds;
  public WeaponMaster weaponMaster;

  void Start()
  {

    Cursor.visible = false;
    // Zero counts as unset, and mission 1, weapon 1001 and weapon 2001 are the fallbacks. This
    // keeps the name lookups below from receiving ID 0.
    if(SingletonMonoBehaviour<CommonData>.Instance.MissionNo == 0) {
      SingletonMonoBehaviour<CommonData>.Instance.MissionNo = 1;
    }
    if(SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID == 0) {
      SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID = 1001;
    }
    if(SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID == 0) {
      SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID = 2001;
    }
    weapon1Name.text = weaponMaster.Find(SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID).Name;
    weapon2Name.text = weaponMaster.Find(SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID).Name;
    // The menu is zero-based while MissionNo starts at 1; for example, mission 3 selects item 2
    // and mission 10 selects item 9.
    missionMenu.Value = SingletonMonoBehaviour<CommonData>.Instance.MissionNo - 1;

  }

  void Update()
  {
    for(int i = 0; i < weaponIds.Length; i++) {
      weaponMenu.SetText(i,weaponMaster.Find(weaponIds[i]).Name);
    }
  }

  public void OnSelectMission()
  {
    mainMenu.Interactable = false;
    difficultyMenu.Interactable = false;
    missionMenu.Interactable = true;
    // Only items 0 to 3 are enabled. Under the mapping in StartMisiion, these are mission 10 and
    // missions 2 to 4.
    missionMenu.IsMenuItemEnabled = (index) => index < 4;
    missionMenu.gameObject.SetActive(true);
  }

  public void OnStart()
  {
    missionMenu.Interactable = false;
    difficultyMenu.Interactable = true;
    // Preselects by the enum's underlying value, so the menu items must follow the Difficulties
    // order.
    difficultyMenu.Value = (int)SingletonMonoBehaviour<CommonData>.Instance.Difficulty;
    difficultyMenu.gameObject.SetActive(true);
  }


  public void OnSelectWeapon1()
  {
    mainMenu.Interactable = false;
    weaponMenu.Interactable = true;
    // Preselects the entry that matches the current weapon. If none matches, weaponMenu.Value
    // keeps its previous value.
    for(int i=0;i<weaponIds.Length;i++) {
      if(SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID == weaponIds[i]) {
        weaponMenu.Value = i;
        break;
      }
    }
    weaponMenu.gameObject.SetActive(true);
  }

  public void OnSelectWeapon2()
  {
    mainMenu.Interactable = false;
    weaponMenu.Interactable = true;
    for(int i = 0; i < weaponIds.Length; i++) {
      if(SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID == weaponIds[i]) {
        weaponMenu.Value = i;
        break;
      }
    }
    weaponMenu.gameObject.SetActive(true);
  }
  public void OnSelectWeapon()
  {
    // The main menu's selected item decides which slot changes: 1 changes weapon 1 and 2 changes
    // weapon 2. Any other value stores nothing and leaves the main menu disabled.
    if(mainMenu.Value == 1) {
      SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID = weaponIds[weaponMenu.Value];
      mainMenu.Interactable = true;
      weapon1Name.text = weaponMaster.Find(SingletonMonoBehaviour<CommonData>.Instance.Weapon1ID).Name;
    }
    if(mainMenu.Value == 2) {
      SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID = weaponIds[weaponMenu.Value];
      mainMenu.Interactable = true;
      weapon2Name.text = weaponMaster.Find(SingletonMonoBehaviour<CommonData>.Instance.Weapon2ID).Name;
    }
  }

  public void OnCancelSubMenu()
  {
    mainMenu.Interactable = true;
    // Only the mission menu is closed here, and only while it is interactable.
    if(missionMenu.Interactable) {
      missionMenu.Close(Menu.CloseMethods.Cancel);
    }
  }

  public void OnEasy()
  {
    StartMisiion(Difficulties.Easy);
  }
  public void OnNormal()
  {
    StartMisiion(Difficulties.Normal);
  }
  public void OnHard()
  {
    StartMisiion(Difficulties.Hard);
  }
  public void OnHardest()
  {
    StartMisiion(Difficulties.Hardest);
  }
  public void OnInferno()
  {
    StartMisiion(Difficulties.Inferno);
  }

  private void StartMisiion(Difficulties difficulties)
  {
    SingletonMonoBehaviour<CommonData>.Instance.Difficulty = difficulties;
    // Item 0 maps to mission 10 and item n maps to mission n + 1; for example, item 2 gives
    // mission 3.
    SingletonMonoBehaviour<CommonData>.Instance.MissionNo = missionMenu.Value == 0 ? 10 : missionMenu.Value + 1;
    SceneManager.LoadScene("Startup");
  }

  public void OnKeyAssign()
  {
    mainMenu.Interactable = false;
    keyAssignMenu.Interactable = true;
    UpateKeyAssignText();
    keyAssignMenu.Open();
  }

  public void OnSelectKey()
  {
    keyAssignMenu.Interactable = false;
    // The key menu stays disabled until the coroutine re-enables it. The item index is cast to
    // InputKeys, so the menu items must follow that enum's order.
    StartCoroutine(AssignKey((InputKeys)keyAssignMenu.Value));
  }

  public void OnCancelKeyAssign()
  {
    mainMenu.Interactable = true;
    keyAssignMenu.Interactable = false;
    keyAssignMenu.Close(Menu.CloseMethods.None);
  }

  private IEnumerator AssignKey(InputKeys key)
  {
    pressAnyButton.SetActive(true);

    // First waits until no key is held, so the press that confirmed the menu is not taken as the
    // new binding.
    while(true){
      yield return null;
      var gpKey = StgInput.Instance.GetAnyGamePadKey();
      var kbKey = StgInput.Instance.GetAnyKeyboardKey();
	if(gpKey == null && kbKey == null) {
        break;
      }
    }

    while(true){
      yield return null;

	  // Checked before the gamepad and keyboard, so on the frame Delete or Backspace goes down,
	  // every default binding is restored instead of that key being bound.
	  if(Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace))
	  {
		  Debug.Log("SetDefaultKeyAssign");
		  StgInput.Instance.SetDefaultKeyAssign();
		  break;
	  }

      var gpKey = StgInput.Instance.GetAnyGamePadKey();
      // If both devices report a key in the same frame, the gamepad wins. The binding goes to the
      // group the key came from.
      if(gpKey != null) {
        StgInput.Instance.AssignKey(InputGroup.GamePad1,key,gpKey);
        break;
      }

      var kbKey = StgInput.Instance.GetAnyKeyboardKey();
      if(kbKey != null) {
        StgInput.Instance.AssignKey(InputGroup.Keyboard,key,kbKey);
        break;
      }
    }
    keyAssignMenu.Interactable = true;
    pressAnyButton.SetActive(false);
    UpateKeyAssignText();
  }

  private void UpateKeyAssignText()
  {
    // Labels are indexed by the key's enum value, and keys whose value falls outside keyAssigns
    // are skipped. Each label shows the keyboard binding followed by the gamepad binding.
    foreach(var key in System.Enum.GetValues(typeof(InputKeys)).Cast<InputKeys>()){
      if((int)key < keyAssigns.Length) {
        keyAssigns[(int)key].text = StgInput.Instance.GetAssignKey(InputGroup.Keyboard,key) + " : " + StgInput.Instance.GetAssignKey(InputGroup.GamePad1,key);
      }
    }
  }

}
