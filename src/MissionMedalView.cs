/*
 * Enables or hides one medal image according to whether the difficulty at MedalIndex is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MissionMedalView : ViewImageBase<MissionSelectViewModel> {
	protected override bool IsView {
		get {
			return isView;
		}
		set {
			
			isView = value;
		}
	}
	public int MedalIndex {
		get {
			return medalIndex;
		}
		set {
			medalIndex = value;
		}
	}

	[SerializeField, Tooltip("メダル難易度index")]
	private int medalIndex;

	protected override void UpdateView(object data) {
		
		// MedalIndex must be a valid index into IsClearDifficulty; each medal object is set in the
		// inspector.
		if( ViewModelObject.ViewReference.IsClearDifficulty[MedalIndex]){
			ImageObject.enabled = true;
		}else{
			ImageObject.enabled = false;
		}

	}

}
