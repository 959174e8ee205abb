/*
 * Shows the title of one system-setting menu button by setting its Text to MenuTitle[(int)Index]
 * on each view update. Index is set in the inspector or through the property, and IsView only
 * stores the flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューのテキスト
/// </summary>
[RequireComponent(typeof(Text))]
public class SystemSettingWindowMenuTextView : ViewTextBase<SystemSettingWindowViewModel>
{
	#region プロパティ
	/// <summary>
	/// これはどのボタンか
	/// </summary>
	[SerializeField]
	SystemSettingWindowViewModel.ViewReferenceData.SystemSettingMenu index;

    /// <summary>
    /// 表示フラグ
    /// </summary>
    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            // 表示切り替え
            isView = value;
        }
    }

	/// <summary>
	/// これはどのボタンか
	/// </summary>
	public SystemSettingWindowViewModel.ViewReferenceData.SystemSettingMenu Index{
		get { return index; }
		set { index = value; } 
	}
	#endregion

	/// <summary>
	/// ビューの更新処理
	/// </summary>
	/// <param name="data">値</param>
	protected override void UpdateView(object data)
	{
			// The enum value is used as a list index, so MenuTitle must follow the declaration
			// order of SystemSettingMenu.
			TextString = ViewModelObject.ViewReference.MenuTitle[(int)Index];
	}
}
