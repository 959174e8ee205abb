/*
 * Shows the selected mission's description from the mission select view model in the attached Text
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DescriptionTextView : ViewTextBase<MissionSelectViewModel> {
	protected override bool IsView {
		get {
			return isView;
		}
		set {
			isView = value;
		}
	}

	protected override void UpdateView(object data) {
		TextString = ViewModelObject.ViewReference.MissionDescription;
	}
}
