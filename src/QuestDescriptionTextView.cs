/*
 * Fills the text with the selected quest's Description followed by its conditionText.
 */
using UnityEngine.UI;

using UnityEngine;

/// <summary>
/// 表示中の任務の説明文を画像の下に表示する
/// </summary>
[RequireComponent(typeof(Text))]
public class QuestDescriptionTextView : ViewTextBase<QuestSelectMenuViewModel>
{
	#region プロパティ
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
			isView = value;
		}
	}
	#endregion プロパティ
	
	#region メソッド
	
	/// <summary>
	/// 表示更新
	/// </summary>
	protected sealed override void UpdateView(object data)
	{
		// The two strings are joined with no separator, so any space or line break between them
		// must be inside the texts.
		this.TextString = ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Description+
			ViewModelObject.ViewReference.QuestInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].conditionText;
	}
	#endregion メソッド
}
