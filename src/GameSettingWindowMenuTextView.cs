/*
 * Shows the game-setting label chosen by an inspector-set GameSettingMenu value on this Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class GameSettingWindowMenuTextView : ViewTextBase<GameSettingWindowViewModel>
{
	[SerializeField]
	GameSettingWindowViewModel.ViewReferenceData.GameSettingMenu index;//描画するメニューのインデックス

	protected override bool IsView
	{
		get { return isView; }

		set
		{
			isView = value;
		}
	}

	public GameSettingWindowViewModel.ViewReferenceData.GameSettingMenu Index
	{
		get { return index; }
		set { index = value; }
	}

	#region UpdateView処理

	protected override void UpdateView( object data )
	{
		// The enum value is cast to int and used as the index into MenuTitle, so the enum order
		// must match the array.
		TextString = ViewModelObject.ViewReference.MenuTitle[(int)Index];
	}

	#endregion

}
