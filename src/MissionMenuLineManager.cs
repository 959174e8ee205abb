/*
 * Controls one line of the mission list. Opening shows it through the Animator "View" bool. When
 * the mission index changes, each line compares its own ItemIndex with the view model's
 * SelectedIndex and sets the "Selected" bool, so exactly the matching line is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionMenuLineManager : MenuManagerBase {

	public int ItemIndex { get {
			return itemIndex;
		} set {
			itemIndex = value;
		}
	}
	public bool IsSelected {
		get {
			return isSelected;
		} set {
			// The Animator parameter is set before the field, so the visual state always follows
			// each assignment, even when the value is the same.
			WindowAnimator.SetBool( "Selected", value );
			isSelected = value;
		}
	}

	protected override bool IsView {
		get {
			return isView;
		}
		set {
			WindowAnimator.SetBool( "View", value );
			isView = value;
		}
	}
	[SerializeField] private MissionSelectViewModel sortieMenuManager;

	[SerializeField, Tooltip("PanelLine Index")]
	private int itemIndex; //このLineのindex

	private bool isSelected;
	
	protected override void Close() {
		IsView = false;
	}

	protected override void Initialize() {
		
	}

	protected override void Open() {
		IsView = true;
	
	}

	protected override void Start() {
	}

	protected override void Update() {
	}

	public override void OnNotify( MenuEvent eventType, object data ) {
		
		switch( eventType ) {
			case MenuEvent.OnEventMissionSelectMenuOpen:
				Open();
				break;
			case MenuEvent.OnEventMissionSelectMenuClose:
				break;
			case MenuEvent.OnPropertyMissionIndex://親の値が変わったらLineのスタイルを変更する
				// For example, with SelectedIndex 2, the line whose ItemIndex is 2 becomes
				// selected and every other line is deselected.
				if( ItemIndex == sortieMenuManager.SelectedIndex ) {
					IsSelected = true;
				} else {
					IsSelected = false;
				}
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// Looked up once and cached, because the IsView and IsSelected setters may run before Start.
	/// </summary>
	Animator WindowAnimator {
		get {
			if ((null == windowAnimator)) {
				windowAnimator = GetComponent<Animator>();
			}
			return windowAnimator;
		}
	}

	private Animator windowAnimator;

}
