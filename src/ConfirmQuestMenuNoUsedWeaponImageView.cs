/*
 * Shows or hides this object's images based on the equipment slot picked by `index`. The images
 * are hidden when that slot's TrainingUsedWeapon flag is set and shown otherwise. The same check
 * runs every frame in Update and on every UpdateView call. Setting IsView switches every child
 * Image and ImageObject together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmQuestMenuNoUsedWeaponImageView : ViewImageBase<EquipmentWindowViewModel>
{
	#region インスペクタ設定
	/// <summary>
	/// 装備種類
	/// </summary>
	[SerializeField]
	EquipmentNo index;
	#endregion インスペクタ設定

	#region プロパティ
	
	/// <summary>
	/// 表示フラグ
	/// </summary>
	protected override bool IsView
	{
		get { return isView; }
		set 
		{
			// GetComponentsInChildren also returns Images on this GameObject itself, so
			// ImageObject may be set twice.
			foreach (Image RecursiveImage in GetComponentsInChildren<Image>())
			{
				RecursiveImage.enabled = value;
			}
			this.ImageObject.enabled = value;
		}
	}
	public EquipmentNo Index
	{
		get
		{
			return index;
		}
		set
		{
			this.index = value;
		}
	}
	#endregion プロパティ
	
	#region メソッド
	
	protected override void Update()
	{
		// The inspector value is one-based: an EquipmentNo of 1 reads ViewReference[0] and 2 reads
		// ViewReference[1].
		if (ViewModelObject.ViewReference[((int)this.index)-1].TrainingUsedWeapon)
		{
			IsView = false;
		}
		else
		{
			IsView = true;
		}

	}
	
	/// <summary>
	/// 表示更新
	/// </summary>
	protected sealed override void UpdateView(System.Object data)
	{
		if (ViewModelObject.ViewReference[((int)this.index)-1].TrainingUsedWeapon)
		{
			IsView = false;
		}
		else
		{
			IsView = true;
		}
	}
	#endregion メソッド
}
