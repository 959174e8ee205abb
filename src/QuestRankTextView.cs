/*
 * Shows the selected rank's description in white when its save state isn't locked, and the shared
 * ClosedText in red when it is.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト難易度の、解説
/// </summary>
public class QuestRankTextView : ViewTextBase<QuestMenuViewModel>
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
		//難易度の解放条件はロックなら赤色（未開放なら白）
		//ランクの説明文はロックと未開放は解説文を
		if (Singleton<SaveData>.Instance.GetQuestLevelState(ViewModelObject.
			ViewReference.QuestInfomationList[ViewModelObject.
			ViewReference.SelectedQuestMenuIndex].Rank) != SaveData.QuestLevelStates.locked
			)
		{
			// Both branches set the color, because the same Text switches between open and locked
			// ranks as the cursor moves.
			GetComponent<Text>().color = Color.white;
			this.TextString = 
				ViewModelObject.ViewReference.QuestInfomationList[ViewModelObject.
				ViewReference.SelectedQuestMenuIndex].Description;
		}
		else
		{
			GetComponent<Text>().color = Color.red;
			TextString = ViewModelObject.ClosedText;
		}
	}
	#endregion メソッド
}
