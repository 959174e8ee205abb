/*
 * Shows one of the error window's menu labels on this Text, chosen by an index set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class ErrorWindowYesNoTextView : ViewTextBase<ErrorWindowViewModel>
{
	[SerializeField]
	DefaultSettingWindowViewModel.ViewReferenceData.DefaultSettingMenu index;//描画するメニューのインデックス

	protected override bool IsView
	{
		get { return isView; }

		set
		{
			isView = value;
		}
	}

	public DefaultSettingWindowViewModel.ViewReferenceData.DefaultSettingMenu Index
	{
		get { return index; }
		set { index = value; }
	}

	#region UpdateView処理

	protected override void UpdateView( object data )
	{
		// The enum value is cast to int and used directly as the position in MenuTitle, which
		// holds two entries.
		TextString = ViewModelObject.ViewReference.MenuTitle[(int)Index];
	}

	#endregion

}
