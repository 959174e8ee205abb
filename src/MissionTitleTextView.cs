/*
 * Shows the selected mission's title with a full-width space in front of it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MissionTitleTextView : ViewTextBase<MissionSelectViewModel> {
	protected override bool IsView {
		get {
			return isView;
		}
		set {
			isView = value;
		}
	}

	protected override void UpdateView(object data) {
		TextString = "　" + ViewModelObject.ViewReference.MissionTitle;
	}
}
