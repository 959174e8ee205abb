using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using UnityEngine.UI;


/// <summary>
/// Operations select panel view.
/// </summary>
public class OperationsSelectPanelView : ViewBase<OperationsHeadquartersMenuViewModel>, IScrollListItem {
	// Animation Componentを扱う為の参照
	[SerializeField]
	private Animator panelAnimator;

	bool isSelected;
	bool isEnter;
	bool isOpen;

	[SerializeField]
	private Text TextString;
	[SerializeField]
	private Text NewText;

	public ScrollList scrollList;
	[SerializeField]
	int index = -1;

	/// <summary>
	/// Gets or sets a value indicating whether this panel is view.
	/// </summary>
	/// <value><c>true</c> if view; otherwise, <c>false</c>.</value>
	protected override bool IsView {
		get {
			return isView;
		}
		set {
			if (!value) {
				panelAnimator.ResetTrigger ("IsEnter");
			}
			panelAnimator.SetBool ("IsView", value);
			isView = value;
		}
	}
	/// <summary>
	/// パネルのアニメーションを取得
	/// </summary>
	/// <value>The panel animator.</value>
	public Animator PanelAnimator {
		get { 
			if (null == panelAnimator) {
				panelAnimator = GetComponent<Animator> ();
			}
			return panelAnimator;
		}
		set {
			panelAnimator = value;
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this panel is selected.
	/// </summary>
	/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
	public bool IsSelected {
		get {
			return isSelected;
		}
		set {
			panelAnimator.SetBool ("IsSelected", value);
			isSelected = value;
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this panel is enter.
	/// </summary>
	/// <value><c>true</c> if this instance is enter; otherwise, <c>false</c>.</value>
	public bool IsEnter {
		get {
			return isEnter;
		}
		set {
			isEnter = value;
			if (isEnter) {
				panelAnimator.SetTrigger ("IsEnter");
			}
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this Operation select panel is open.
	/// </summary>
	/// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
	public bool IsOpen {
		get {
			return isOpen;
		}
		set {
			isOpen = value;
			if (!isOpen) {
				panelAnimator.SetBool ("IsView", false);
				panelAnimator.SetBool ("IsSelected", false);
				panelAnimator.ResetTrigger ("IsEnter");
			}
		}
	}

	//IScrollListItem
	public int Index {
		get { 
			return index; 
		}
		set {
			index = value;
		}
	}

	//IScrollListItem
	public ScrollList ScrollList {
		get {
			return scrollList; 
		}
		set {
		}
	}

	/// <summary>
	/// ビュー更新
	/// </summary>
	protected override void UpdateView (object data)
	{
		// A row outside the list shows nothing, but during the enter sequence it still hides
		// itself. Its index can never equal a valid selection.
		if (Index < 0
			|| ViewModelObject.ViewReference.MenuTitle.Count <= Index) {
			if (ViewModelObject.ViewReference.IsEnter) {
				if (Index != ViewModelObject.ViewReference.SelectedMenuIndex) {
					IsEnter = false;
					IsView = false;
				}
			} 
			return;
		}
		if (ViewModelObject.ViewReference.MenuTitle != null) {
			string[] value = ViewModelObject.ViewReference.MenuTitle.Values.ToArray ();
			TextString.text = value [index];
		}

		IsView = true;
		if (Index == ViewModelObject.ViewReference.SelectedMenuIndex) {
			IsSelected = true;
		} else {
			IsSelected = false;
		}
		if (ViewModelObject.ViewReference.IsEnter) {
			if (Index == ViewModelObject.ViewReference.SelectedMenuIndex) {
				IsEnter = true;
			} else {
				IsEnter = false;
				IsView = false;
			}
			// Every visible panel waits for the hide animation and then reports to SetAnimeStop.
			// The view model needs one report for each menu entry before it can switch screens.
			StartCoroutine ("WaitAnimationEnd", "ProtoTypePanelHide");
		}
		if (ViewModelObject.ViewReference.IsOpen == false) {
			IsOpen = false;
		}
		if (ViewModelObject.ViewReference.MenuType != null) {

			if( SystemManager.Instance.ChackAddContent_Steam() ) {
				// MenuType is read with the same index as MenuTitle, so the two lists must stay in
				// step.
				if (ViewModelObject.ViewReference.MenuType [index] == OperationsHeadquartersMenu.QuestMenu) {
					// The NEW label is cleared only when quest levels 0 to 5 are all no longer
					// brandNew. Any brandNew level sets it again in the loop below.
					if(Singleton<SaveData>.Instance.GetQuestLevelState(0) != SaveData.QuestLevelStates.brandNew
						&& Singleton<SaveData>.Instance.GetQuestLevelState(1) != SaveData.QuestLevelStates.brandNew
						&& Singleton<SaveData>.Instance.GetQuestLevelState(2) != SaveData.QuestLevelStates.brandNew
						&& Singleton<SaveData>.Instance.GetQuestLevelState(3) != SaveData.QuestLevelStates.brandNew
						&& Singleton<SaveData>.Instance.GetQuestLevelState(4) != SaveData.QuestLevelStates.brandNew
						&& Singleton<SaveData>.Instance.GetQuestLevelState(5) != SaveData.QuestLevelStates.brandNew)
					{
						NewText.text = string.Empty;
					}
					for( int i = 0; i < 6; i++ ) {
						if (Singleton<SaveData>.Instance.GetQuestLevelState (i) == SaveData.QuestLevelStates.brandNew) {
							NewText.text = "NEW";
						} 
					}

				} else {
					NewText.text = string.Empty;
				}
			} else {
				NewText.text = string.Empty;
			}


		}
	}

	public void ItemUpdate (int index, GameObject obj)
	{
		Index = index;

		// Only indexes inside the current list are drawn; rows past the end of the scroll list are
		// hidden.
		if( 0 <= Index && Index < ViewModelObject.ViewReference.MenuTitle.Count ) {
			IsView = true;
			UpdateView (obj);
		} else {
			IsView = false;
		}
	}

	/// <summary>
	/// Waits the animation end.
	/// </summary>
	/// <returns>The animation end.</returns>
	/// <param name="animatorName">Animator name.</param>
	private IEnumerator WaitAnimationEnd(string animatorName) {

		bool finish = false;

		// One frame is skipped first, so that the IsEnter or IsView change can start a transition
		// before the state is checked.
		yield return null;

		while (!finish) {
			AnimatorStateInfo nowState = PanelAnimator.GetCurrentAnimatorStateInfo(0);
			if(nowState.IsName(animatorName)) {
				finish = true;
				ViewModelObject.IsEnterAnimeEnd = true;
				IsView = false;
				IsSelected = false;
				break;
			} 
			yield return null;
		}
		// This is reached only after the loop has seen the hide state, which then counts this
		// panel as stopped.
		ViewModelObject.SetAnimeStop ();
	}
}
