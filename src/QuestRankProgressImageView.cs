/*
 * Draws a progress bar and a "count/total" text from save data, recounted on every UpdateView. In
 * Normal mode, it shows how many visible quests are cleared in the rank equal to the selected list
 * index. In Complete mode, it shows clears plus weapon and armor medals across all master records
 * out of 180.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストのランクを同じステージ数ならイメージを切り替えるやつ
/// </summary>
[RequireComponent(typeof(Image))]
public class QuestRankProgressImageView : ViewImageBase<QuestSelectMenuViewModel>
{
	#region インスペクタ設定
	public enum ProgerssType
	{
		Normal,
		Complete
	}
	/// <summary>
	/// 表示の設定
	/// </summary>
	[SerializeField]
	ProgerssType type;
	/// <summary>
	/// モデルでリストを参照する
	/// </summary>
	[SerializeField]
	private MenuManager ModelObject;
	/// <summary>
	/// 各ランクのクリア状態を調べる
	/// </summary>
	[SerializeField]
	private QuestMenuViewModel questMenuViewModel;
	/// <summary>
	/// P数値
	/// </summary>
	[SerializeField]
	private Text percentText;
	[SerializeField]
	private Text title;
	#endregion インスペクタ設定

	#region メンバ変数
	private int count;
	/// <summary>
	/// Reused between updates and cleared each time; only Normal mode fills it.
	/// </summary>
	List<QuestInfo> questInfoList = new List<QuestInfo>(0);
	#endregion

	#region プロパティ
	/// <summary>
	/// 表示フラグ
	/// </summary>
	protected sealed override bool IsView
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
		this.count = 0;
		questInfoList.Clear();
		foreach (QuestInformationMasterRecord cMasterData in ModelObject.QuestInformationMaster)
		{
			QuestInfo info = new QuestInfo();
			info.Id = cMasterData.ID;
			info.Rank = cMasterData.Rank;
			info.IsView = cMasterData.IsView;
			info.IsClear = Singleton<SaveData>.Instance.IsQuestCleared(cMasterData.ID);
			info.IsWeaponMedal = Singleton<SaveData>.Instance.IsWeaponMedalCleared(cMasterData.ID);
			info.IsArmorMedal = Singleton<SaveData>.Instance.IsAromrMedalCleared(cMasterData.ID);
			switch (type)
			{
			case QuestRankProgressImageView.ProgerssType.Normal:
				// Compares the list position directly with the record's Rank, treating the
				// selected index as the rank number.
				if (questMenuViewModel.ViewReference.SelectedQuestMenuIndex == info.Rank)
				{
					if (info.IsClear && info.IsView)
					{
						count++;
					}
					if (info.IsView)
					{
						questInfoList.Add(info);
					}
				}
					break;
			case QuestRankProgressImageView.ProgerssType.Complete:
					if (info.IsClear)
						count++;
					if (info.IsWeaponMedal)
						count++;
					if (info.IsArmorMedal)
						count++;
					break;
			}
		}
		switch (type)
		{
		case QuestRankProgressImageView.ProgerssType.Normal:
			// ProgressText[0] gets a one-based rank: index 2 shows 3.
			title.text = string.Format(questMenuViewModel.ViewReference.ProgressText[0], questMenuViewModel.ViewReference.SelectedQuestMenuIndex+1);
			if (Singleton<SaveData>.Instance.GetQuestLevelState(questMenuViewModel.ViewReference.SelectedQuestMenuIndex) == SaveData.QuestLevelStates.locked)
			{
				// A locked rank always shows zero progress.
				this.count = 0;
			}
			// If the rank has no visible quests, this is 0f/0, which gives NaN fill and the text
			// "0/0".
			ImageObject.fillAmount = (float)this.count / questInfoList.Count;
			percentText.text = count + "/" + questInfoList.Count;
			break;
		case QuestRankProgressImageView.ProgerssType.Complete:
			title.text = questMenuViewModel.ViewReference.ProgressText[1];
			// Fixed total: 90 marks give 0.5 fill and "90/180".
			ImageObject.fillAmount = this.count / 180.0f;
			percentText.text = count + "/" + "180";
			break;
		}

	}
	#endregion メソッド
}
