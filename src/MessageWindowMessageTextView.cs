/*
 * Shows the message window's current text and, on each visibility change, sets the Image
 * component's enabled state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageWindowMessageTextView : ViewTextBase<MessageWindowViewModel> {

	protected override bool IsView {
		get {
			return isView;
		}
		set {
			GetComponent<Image>().enabled = value ? value : value;

			isView = value;
		}
	}

	protected override void UpdateView(object data) {
		TextString = ViewModelObject.ViewReference.MessageText;
				
	}

}
