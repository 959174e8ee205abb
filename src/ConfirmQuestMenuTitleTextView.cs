/*
 * Shows the confirmation title from the quest select view model. It shows only while the linked
 * ConfirmQuestMenuViewRootManager has neither limitOverFlag nor IxionUsed set; otherwise the text
 * is emptied and the view flag cleared.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ネクストメニューへ　を切り替える
/// </summary>
[RequireComponent(typeof(Text))]
public class ConfirmQuestMenuTitleTextView : ViewTextBase<QuestSelectMenuViewModel>
{
	#region インスペクタ設定
	/// <summary>
	/// テキストを切り替えるスクリプトを参照する
	/// </summary>
	[SerializeField]
	ConfirmQuestMenuViewRootManager confirmQuestMenuViewRootManager;
	#endregion インスペクタ設定
	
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
		// Both flags are recomputed in the manager's Open, so this text matches the selected quest
		// only after that Open has run.
		if (confirmQuestMenuViewRootManager.limitOverFlag == false && !confirmQuestMenuViewRootManager.IxionUsed)
		{
			this.IsView = true;
			this.TextString = ViewModelObject.ViewReference.ConfirmQuestMenuTitle;
		}
		else
		{
			this.IsView = false;
			this.TextString = string.Empty;
		}
	}
	#endregion メソッド
}
