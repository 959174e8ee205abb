/*
 * Shows the mission title for the list line that contains this text, found two levels up the
 * transform hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MissionMenuMissionTextView : ViewTextBase<MissionSelectViewModel> { //MissionSelectとMissionMenuLineに依存しているので再利用性なし


	private MissionMenuLineManager parent;
	protected override bool IsView {
		get {
			return isView;
		}
		set {
			isView = value;
		}
	}

	private MissionMenuLineManager 	Parent {
		get {
			if( null == parent ) {
				// The grandparent transform must carry MissionMenuLineManager; the result is
				// cached after the first lookup that finds one.
				parent = transform.parent.gameObject.transform.parent.GetComponent<MissionMenuLineManager>();

			}
			return parent;
		}
	}

	protected override void UpdateView(object data) {

		// The line's ItemIndex must be a valid index into MissionInfomationViewList.
		TextString = ViewModelObject.MissionInfomationViewList[Parent.ItemIndex].MissionTitle;
	}
}
