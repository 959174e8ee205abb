/*
 * Runs the quest confirmation window. Menu events open and close it, and the Animator "IsOpen"
 * bool follows IsView. Each Open resets three public flags, then recomputes them from the selected
 * quest's weapon limit and designations and the two weapons chosen in MenuManager. limitOverFlag
 * and IxionUsed are read by views such as the title text, which hides itself when either is set.
 * The flags reflect only the most recent Open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// このスクリプトは、各QuestInfoで返ってきたBoolの値を検索して
/// 限界値を超える武装を制限したり、クエストによって、解放するゲートをロックするやつ
/// </summary>
public class ConfirmQuestMenuViewRootManager : MenuManagerBase
{
	/// <summary>
	/// Cached by the WindowAnimator getter on first use; an Animator must sit on the same
	/// GameObject for IsView to work.
	/// </summary>
	private Animator windowAnimator;

	#region インスペクタ設定
	/// <summary>
	/// QuestInfoを参照する
	/// </summary>
	[SerializeField]
	private QuestSelectMenuViewModel ViewModel;
	/// <summary>
	/// モデルを参照する
	/// </summary>
	[SerializeField]
	private MenuManager menuManager;
	#endregion インスペクタ設定

	#region メンバ変数
	/// <summary>
	/// 制限武装を超えたかどうか
	/// </summary>
	public bool limitOverFlag;
	/// <summary>
	/// 指定武装が既定数に達したかどうか
	/// </summary>
	public bool WeaponDesignation;
	public bool IxionUsed;
	#endregion メンバ変数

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
			WindowAnimator.SetBool("IsOpen", value);
			isView = value;
		}
	}
	
	/// <summary>
	/// ウィンドウのアニメーター
	/// </summary>
	private Animator WindowAnimator
	{
		get
		{
			if (null == this.windowAnimator)
			{
				this.windowAnimator = GetComponent<Animator>();
			}
			return this.windowAnimator;
		}
	}
	#endregion プロパティ
	
	#region メソッド
	#region Notify
	/// <summary>
	/// 通知されたときの処理
	/// </summary>
	/// <param name='eventType'>
	/// イベントタイプ
	/// </param>
	public sealed override void OnNotify(MenuEvent eventType, System.Object data )
	{
		switch ( eventType )
		{
		case MenuEvent.OnEventConfirmQuestMenuViewRootManagerOpen:
			Open();
			break;
		case MenuEvent.OnEventConfirmQuestMenuViewRootManagerClose:
			Close();
			break;
			
		// Activation here keeps input off, unlike Open, which enables it.
		case MenuEvent.OnEventConfirmQuestMenuViewRootManagerActive:
			IsActive = true;
			IsInput = false;
			break;
		case MenuEvent.OnEventConfirmQuestMenuViewRootManagerNoActive:
			IsActive = false;
			IsInput = false;
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// 閉じた時に画像を閉じ機機能を無効化
	/// </summary>
	protected sealed override void Close()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected sealed override void Initialize()
	{

	}
	
	/// <summary>
	/// 開いた時のステータス設定
	/// </summary>
	protected sealed override void Open()
	{
		
		IsActive = true;
		IsView = true;
		IsInput = true;
		
		//表示状態を初期化
		this.limitOverFlag = false;
		this.WeaponDesignation = false;
		this.IxionUsed = false;

		//比較用に取ってくる
		int Limit = ViewModel.ViewReference.QuestInfoList[ViewModel.ViewReference.SelectedQuestIndex].LimitWeaponLevel;
		int[] selectWeapon = { ViewModel.ViewReference.QuestInfoList[ViewModel.ViewReference.SelectedQuestIndex].Weapon1Designation,
			ViewModel.ViewReference.QuestInfoList[ViewModel.ViewReference.SelectedQuestIndex].Weapon2Designation };

		//ストーリークエストかのクエストなら、指定武器が使えるかだけを確かめて使えなければ制限をかける
		//それ以外は、利用できる武器だった場合は、指定武器＞防衛武装＞オールラウンドの順に確認して
		//制限を超えた場合分ける
		if (ViewModel.ViewReference.QuestInfoList[ViewModel.ViewReference.SelectedQuestIndex].MainType == QuestStates.EndureQuest
			|| ViewModel.ViewReference.QuestInfoList[ViewModel.ViewReference.SelectedQuestIndex].MainType == QuestStates.MoveQuest)
		{
			// Endure and Move quests stop here with only WeaponDesignation set, so limitOverFlag
			// and IxionUsed stay false.
			this.WeaponDesignation = true;
			return;
		}
		else if (Limit != -1 && selectWeapon[0] != -1 || selectWeapon[1] != -1)
		{
			this.WeaponDesignation = true;
			return;
		}
		else if (Limit != -1 && Limit < ViewModel.CheckWeaponLevel(menuManager.ViewModelReference.SelectedWeapon1) ||
			Limit < ViewModel.CheckWeaponLevel(menuManager.ViewModelReference.SelectedWeapon2))
		{
			if (ViewModel.ViewReference.
				QuestInfoList[ViewModel.ViewReference.SelectedQuestIndex].MainType
				== QuestStates.EndureQuest || Limit == -1)
			{
				return;
			}
			// Reached only when a real limit (not -1) is below one of the selected weapons'
			// levels, e.g. Limit 3 and a weapon at level 4.
			this.limitOverFlag = true;
		}

		if (ViewModel.ViewReference.QuestInfoList[ViewModel.ViewReference.SelectedQuestIndex].MainType == QuestStates.BossQuest)
		{
			// On Boss quests, a weapon ID from 1001 up to but not including 2000 in either slot
			// sets IxionUsed.
			if (((menuManager.ViewModelReference.SelectedWeapon1 >= 1001) && ((menuManager.ViewModelReference.SelectedWeapon1 < 2000))) 
				|| (menuManager.ViewModelReference.SelectedWeapon2 >= 1001) && menuManager.ViewModelReference.SelectedWeapon2 < 2000)
			{
				this.IxionUsed = true;
			}
		}
		// A designated weapon, or a quest with UseWeapon false, clears both warning flags and sets
		// WeaponDesignation, whatever the earlier checks found.
		if(selectWeapon[0] != -1 || selectWeapon[1] != -1 
			|| ViewModel.ViewReference.QuestInfoList[ViewModel.ViewReference.
			    SelectedQuestIndex].UseWeapon == false)
		{
			if(this.limitOverFlag)
				this.limitOverFlag = false;
			if(this.IxionUsed)
				this.IxionUsed = false;
			this.WeaponDesignation = true;
		}
		return;
	}
	
	/// <summary>
	/// ランタイムでもエディタ上でもない、生成直後に１度だけ実行
	/// </summary>
	protected sealed override void Start()
	{
		// Starts hidden and inactive; setting IsView here also pushes "IsOpen" false to the
		// Animator.
		IsActive = false;
		IsView = false;
	}

	protected override void Update()
	{
		base.Update();
	}
	#endregion
}
