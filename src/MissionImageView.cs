/*
 * Shows the selected mission's picture by loading a Sprite from Resources using the view model's
 * ImageID.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionImageView : ViewImageBase<MissionSelectViewModel> {

	protected override bool IsView {
		get {
			return isView;
		}
		set {
			isView = value;
		}
	}

	/// <summary>
	/// イメージ画像を表示
	/// </summary>
	/// <param name="data"></param>
	protected override void UpdateView(object data) {
		// Returns null when no Sprite exists at that path.
		ImageObject.sprite = Resources.Load<Sprite>(ViewModelObject.ViewReference.ImageID);
	}
	
	

}
