/*
 * Shows one of the two release-condition texts of the selected rank entry, chosen by the inspector
 * `index`. A Rank 0 entry gets empty text and a cleared view flag.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解放条件を表示する
/// </summary>
[RequireComponent(typeof(Text))]
public class QuestMenuReleaseTextView : ViewTextBase<QuestMenuViewModel>
{
	#region インスペクタ設定
	/// <summary>
	/// 解放条件の種類
	/// </summary>
	[SerializeField]
	ReleaseConditionsNo index;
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

	/// <summary>
	/// 解放条件の種類
	/// </summary>
	public ReleaseConditionsNo Index
	{
		get
		{
			return index;
		}
		set 
		{
			index = value;
		}
	}
	#endregion プロパティ

	#region メソッド

	/// <summary>
	/// 表示更新
	/// </summary>
	protected sealed override void UpdateView(object data)
	{
		// Rank 0 is the first-level entry that InitializeQuestInfomationList always lists, so it
		// never shows conditions.
		if (0 == ViewModelObject.ViewReference.QuestInfomationList[ViewModelObject.ViewReference.SelectedQuestMenuIndex].Rank)
		{
			this.TextString = string.Empty;
			IsView = false;
		}
		else
		{
			// An `index` other than the two handled values leaves both the text and the view flag
			// as they were.
			switch (index)
			{
				case ReleaseConditionsNo.ReleaseConditions01:
					IsView = true;
					// ReleaseText01 and ReleaseText02 are localized in QuestMenuViewModel from
					// keys such as "QuestMenu/Level2_ReleaseConditions01".
					this.TextString = ViewModelObject.ViewReference.QuestInfomationList[ViewModelObject.ViewReference.SelectedQuestMenuIndex].ReleaseText01;
					break;
				case ReleaseConditionsNo.ReleaseConditions02:
					IsView = true;
					this.TextString = ViewModelObject.ViewReference.QuestInfomationList[ViewModelObject.ViewReference.SelectedQuestMenuIndex].ReleaseText02;
					break;
			}
		}
	}
	#endregion メソッド
}
