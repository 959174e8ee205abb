/*
 * Shows the selected quest's picture, loaded from Resources using its ImagePath. If the path is
 * empty, the Image component is disabled instead.
 */
using UnityEngine.UI;

using UnityEngine;

/// <summary>
/// クエスト選択で押すべきボタンを明示するやつ
/// </summary>
[RequireComponent(typeof(Image))]
public class QuestDescriptionImageView : ViewImageBase<QuestSelectMenuViewModel>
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
			if (value == true)
			{
				ImageObject.enabled = true;
			}
			else
			{
				ImageObject.enabled = false;

			}
		}
	}
	#endregion プロパティ
	
	#region メソッド
	
	/// <summary>
	/// 表示更新
	/// </summary>
	protected sealed override void UpdateView(object data)
	{
		if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].ImagePath != string.Empty)
		{
			this.IsView = true;
			// Resources.Load returns null when no Sprite exists at that path, so a wrong path
			// leaves the Image enabled with no sprite.
			ImageObject.sprite = Resources.Load<Sprite>(ViewModelObject.ViewReference.questInfoList[ViewModelObject.
				ViewReference.SelectedQuestIndex].ImagePath);

		}
		else
		{
			IsView = false;
		}

	}
	#endregion メソッド
}
