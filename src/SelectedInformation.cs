/*
 * Holds the player's chosen mission, weapons and difficulty. Each setter stores the value and then
 * notifies the owning MenuManager with OnPropertySelectedInformation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedInformation {
	/// <summary>
	/// Being private, this constructor leaves the one taking a MenuManager as the only way to
	/// create an instance, so Model is set before any setter uses it.
	/// </summary>
	private SelectedInformation() { }

	public SelectedInformation(MenuManager menuManager) {
		Model = menuManager;
	}

	//インスタンス更新
	private MenuManager Model;

	public int SelectedMissionNo {
		get {
			return selectedMissionNo;
		}
		set {
			selectedMissionNo = value;
			// The notification is sent on every assignment, even when the value has not changed.
			Model.Notify(MenuEvent.OnPropertySelectedInformation, 0 );
		}
	}
	public int SelectedWeapon1 {
		get {
			return selectedWeapon1;
		}
		set {
			selectedWeapon1 = value;
			Model.Notify(MenuEvent.OnPropertySelectedInformation, 0 );
		}
	}
	public int SelectedWeapon2 {
		get {
			return selectedWeapon2;
		}
		set {
			selectedWeapon2 = value;
			Model.Notify(MenuEvent.OnPropertySelectedInformation, 0 );
		}
	}

	public Difficulties SelectedDifficulty {
		get {
			return selectedDifficulty;
		}
		set {
			selectedDifficulty = value;
			Model.Notify(MenuEvent.OnPropertySelectedInformation, 0);
		}
	}

	private int selectedMissionNo;
	private int selectedWeapon1;
	private int selectedWeapon2;
	private Difficulties selectedDifficulty;
}
