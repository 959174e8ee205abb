/*
 * Drives a small window that reports an armor increase. When it opens, it compares the model's
 * previous and current armor and fills two strings that the text views read. Open and Close switch
 * the active, view and input flags together, and the view flag also sets the window Animator's
 * IsOpen parameter. After Open refills the strings, it sends OnPropertyViewModelReferenceData so
 * the bound views redraw. The Active and NoActive events are received but change nothing.
 */
using UnityEngine;

/// <summary>
/// アーマー上昇表示窓viewimodel
/// </summary>
public class AromorWindowViewModel : ViewModelBase
{
	#region インスペクタ

	[SerializeField]
	[Tooltip( "MenuManager" )]
	PauseMenuManager Model;

	#endregion

	#region メンバ変数

	Animator windowAnimator;
	bool IsPeriodSelect;
	#endregion

	protected override bool IsView
	{
		get { return isView; }

		set
		{
			//Windowのアニメーターにメニュー開閉情報を通知
			WindowAnimator.SetBool( "IsOpen", value );
			
			isView = value;
		}
	}


	/// <summary>
	/// ゲット本体
	/// </summary>
	Animator WindowAnimator
	{
		get
		{
			if( null == windowAnimator )
			{
				windowAnimator = GetComponent<Animator>();
			}
			
			return windowAnimator;
		}
	}


	protected override void Start()
	{
	
	}

	protected override void Update()
	{
		base.Update();

	}

	protected override void Open()
	{
		IsActive = true;
		IsView = true;
		IsInput = true;
		IsPeriodSelect = false;

		//初期化処理
		InitializeViewReference();
		//ViewReferenceが変更されたことを通知する
		Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
	}

	protected override void Close()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;
	}

	/// <summary>
	/// 通知処理
	/// </summary>
	public override void OnNotify( MenuEvent eventType, object data )
	{
		switch( eventType )
		{
			//オープンリクエスト
			case MenuEvent.OnEventAromorWindowOpen:

			Open();
			break;

			//クローズリクエスト
			case MenuEvent.OnEventAromorClose:

			Close();
			break;

			//メニュー操作を行える状態に設定
			case MenuEvent.OnEventAromorActive:

			break;
			
			//メニュー操作を行えない状態に設定
			case MenuEvent.OnEventAromorNoActive:

			break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;

		InitializeViewReference();
	}

	void InitializeViewReference()
	{
		// Only an increase fills the strings: PrevArmor 10 and Armor 12 gives "10→12", while equal
		// or lower armor leaves both texts empty.
		if( ModelObject.ViewModelReference.PrevArmor < ModelObject.ViewModelReference.Armor )
		{
			ViewReference.ArmorText = GetText("Common/Armor" );
			ViewReference.ArmorValueText = string.Format( "{0}→{1}", ModelObject.ViewModelReference.PrevArmor, ModelObject.ViewModelReference.Armor );
		}
		else
		{
			ViewReference.ArmorText = string.Empty;
			ViewReference.ArmorValueText = string.Empty;
		}
	}

	#region ViewReferenceData

	private ViewReferenceData viewReference;

	/// <summary>
	/// ビューリファレンスデータ
	/// </summary>
	public ViewReferenceData ViewReference
	{
		get
		{
			if( viewReference == null )
			{
				viewReference = new ViewReferenceData( this );
			}
			return viewReference;
		}
	}

	public class ViewReferenceData
	{
		private AromorWindowViewModel Parent;

		public string ArmorText = string.Empty;
		public string ArmorValueText = string.Empty;

		private ViewReferenceData() : this( null )
		{

		}

		public ViewReferenceData( AromorWindowViewModel parent )
		{
			Parent = parent;
		}
	}

	#endregion
}
