/*
 * Drives the message window that explains the currently highlighted headquarters menu entry.
 * Observer notifications open or close it, or refresh its text. IsView hides it through
 * CanvasGroup alpha, and IsOpen starts the matching Animator transition. SetMessageWindowText
 * picks a text key from the headquarters view model's SelectedMenu, stores the resolved string in
 * ViewReference and then notifies so text views can redraw.
 */
using UnityEngine;

public class MessageWindowViewModel : ViewModelBase {
	/// <summary>
	/// OnNotify and SetMessageWindowText read SelectedMenu and IsEnter through this reference, so
	/// it must be assigned before any notification or Open call.
	/// </summary>
	[SerializeField] OperationsHeadquartersMenuViewModel OperationsHeadquartersViewModel;

	private bool isOpen;
	private ViewReferenceData viewReferenceData;

	protected override bool IsView {
		get {
			return isView;
		}
		set {
			//開いているときはVewはtrueになるが、オブジェクトは消さない
			if( value ){
				GetComponent<CanvasGroup>().alpha = 1f;
			}else{//閉じているとき
				GetComponent<CanvasGroup>().alpha = 0f;
			}
						
			isView = value;
		}
	}

	public bool IsOpen {
		get {
			return isOpen; 
		}
		set {
			Animator animator = GetComponent<Animator>();
			// Only layer 0 is checked, and a trigger is set only when that layer is not already in
			// the target state, so a repeated request does not replay the animation.
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			if (value) {
				if (!info.IsName("MessageWindowOpen")) {
					animator.SetTrigger("GoOpen");
					// Clearing the opposite trigger drops any earlier request still queued, so
					// only the latest open or close drives the transition.
					animator.ResetTrigger("GoClose");
					
				}
			} else {
				if (!info.IsName("MessageWindowHide")) {//メッセージウィンドウが隠れてないとき
					animator.SetTrigger("GoClose");
					animator.ResetTrigger("GoOpen");
				}
			}

			// The flag is stored even when no trigger was set because the Animator was already in
			// the requested state.
			isOpen = value;
		}
	}

	//サブジェクトからの処理(Observerパターン)//////////////////////////////////////////////////////////////////////////
	public override void OnNotify( MenuEvent eventType, object data){
		switch( eventType ) {
			case MenuEvent.OnEventMessageWindowOpen:
				Open();
				break;
			case MenuEvent.OnEventMessageWindowClose:
				Close();
				break;
			case MenuEvent.OnPropertyViewModelReferenceData://持ち物が変わったらメッセージを表示する
				SetMessageWindowText();
				if(OperationsHeadquartersViewModel.ViewReference.IsEnter){ //Enterを押したらメッセージウィンドウを閉じる
					Close();
				}
				break;
			default:
				break;
		}
	}
	//MVCパターン ///////////////////////////////////////////////////////////////////////////////////////////////////
	public class ViewReferenceData {
		public string MessageText;
	}

	/// <summary>
	/// Created lazily on first access, so views can read MessageText before Initialize has run
	/// without getting null.
	/// </summary>
	public ViewReferenceData ViewReference {
		get {
			if (viewReferenceData == null) {
				viewReferenceData = new ViewReferenceData();
			}
			return viewReferenceData;
		}
	}

	protected override void Initialize() {
		InitializeViewReference();
	}
	
	protected override void Open() {
		IsView = true;
		IsOpen = true;
		// The text is refreshed after the window is made visible, so it matches whatever menu is
		// selected at the moment of opening.
		InitializeViewReference();
	}
	
	protected override void Close() {
		IsView = false;
		IsOpen = false;
		// Sends data 0 so observers redraw after the window hides.
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
	}

	protected override void Start() {
	}

	protected override void Update() {
		base.Update();
	}

	private void InitializeViewReference() {
		SetMessageWindowText();
	}

	/// <summary>
	/// 表示メッセージの切り替え
	/// </summary>
	private void SetMessageWindowText() {
		// Each menu value maps to one resource key passed to GetText; for example Ranking gives
		// "MessageWindow/Ranking" and QuestMenu gives "MessageWindow/Quest". Values with no case
		// show "No Data".
		switch(OperationsHeadquartersViewModel.ViewReference.SelectedMenu){
			case OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst:
				ViewReference.MessageText = GetText("MessageWindow/MissionSelect");
				break;
			case OperationsHeadquartersMenu.WeponSelect:
				ViewReference.MessageText = GetText("MessageWindow/WeponSelect");
				break;
			case OperationsHeadquartersMenu.DifficultyHell:
				ViewReference.MessageText = GetText("MessageWindow/DifficultyHell");
				break;
			case OperationsHeadquartersMenu.Ranking:
				ViewReference.MessageText = GetText("MessageWindow/Ranking");
				break;
			case OperationsHeadquartersMenu.GameSetting:
				ViewReference.MessageText = GetText("MessageWindow/GameSetting");
				break;
			case OperationsHeadquartersMenu.SystemSetting:
				ViewReference.MessageText = GetText("MessageWindow/SystemSetting");
				break;
			case OperationsHeadquartersMenu.TitleBack:
				ViewReference.MessageText = GetText("MessageWindow/TitleBack");
				break;
			case OperationsHeadquartersMenu.Help:
				ViewReference.MessageText = GetText("MessageWindow/Help");
				break;
			case OperationsHeadquartersMenu.QuestMenu:
				ViewReference.MessageText = GetText("MessageWindow/Quest");
				break;
			
			default:
				ViewReference.MessageText = "No Data";
				break;
		}
		
		// Sent after MessageText is updated, so observers reading ViewReference get the new
		// string.
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
	}

}
