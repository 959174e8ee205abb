using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 戦術メニューの、任務状態欄にメダルの獲得状態を出す
/// </summary>
[RequireComponent(typeof(Text))]
public class QuestMedalDescriptionTextView : ViewTextBase<QuestSelectMenuViewModel>
{
	#region インスペクタ設定
	/// <summary>
	/// 戦術メニューの下の部分の設定
	/// </summary>
	[SerializeField]
	MedalType type;
	#endregion インスペクタ設定
	
	#region メンバ変数
	/// <summary>
	/// 表示するテキスト
	/// </summary>
	public string text;
	#endregion メンバ変数
	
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
		// Shows whatever another component has put into the public text field. The MedalType
		// setting is not read here.
		TextString = text;
	}
	#endregion メソッド
}
