/*
 * Turns menu events into UI sound effects and BGM changes through UISound; its other overrides are
 * empty.
 */
using UnityEngine;

public class MenuSoundManager : MenuManagerBase {
	protected override bool IsView {
		set;
		get;
	}
	public override void OnNotify(MenuEvent eventType, object data) {
		switch (eventType){
			case MenuEvent.OnEventMoveCursor:
                UISound.PlayCursorSound();
				break;
			case MenuEvent.OnEventSelect:
                UISound.PlaySelectedSound();
				break;
			case MenuEvent.OnEventEnter:
                UISound.PlayEnterSound();
                break;
			case MenuEvent.OnEventCancel:
                UISound.PlayCancelSound();
                break;
			case MenuEvent.OnEventChangeMenterValue:
				UISound.PlayCursorSound();
				break;
			case MenuEvent.OnEventFirst:
                // Both the first menu event and opening the result menu start the menu BGM.
                UISound.PlayMenuBGM();
				break;
            case MenuEvent.OnEventResultMenuOpen:
                UISound.PlayMenuBGM();
                break;
            case MenuEvent.OnEventLoadingScreenOpen:
                UISound.StopBGM(2.0f);
                break;
            default:
                break;
            }
        }
	protected override void Close() {
    }
	protected override void Initialize() {
    }
	protected override void Open() {
    }
	/// <summary>
	/// Subscribes in Start, by which time the other menus have added themselves to its ObserverList
	/// during their Awake.
	/// </summary>
	protected override void Start() {
		SetObserver();
	}
	protected override void Update() {
    }
}
