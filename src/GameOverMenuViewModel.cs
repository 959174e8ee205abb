/*
 * Runs the game-over menu with two choices, re-sortie and retreat, moved by up and down input and
 * confirmed by enter. Opening and closing also open and close the armor window when the model's
 * armor has risen. Each Open refreshes the labels and sends OnPropertyViewModelReferenceData so
 * the views redraw. Choosing re-sortie closes this menu, marks it and opens the period select
 * menu, and a later OnEventGameOverMenuActive reopens the menu only in that case. Retreat closes
 * the menu and asks the PauseMenuManager to retreat, using the quest variant when the quest flag
 * is set.
 */
using UnityEngine;

public class GameOverMenuViewModel : ViewModelBase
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

		// The armor window is opened only on an increase, the same comparison the armor view model
		// uses to fill its texts.
		if( ModelObject.ViewModelReference.PrevArmor < ModelObject.ViewModelReference.Armor )
		{
			Subject.Notify( MenuEvent.OnEventAromorWindowOpen, 0 );
		}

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
		if( ModelObject.ViewModelReference.PrevArmor < ModelObject.ViewModelReference.Armor )
		{
			Subject.Notify( MenuEvent.OnEventAromorClose, 0 );
		}
	}

	/// <summary>
	/// 通知処理
	/// </summary>
	public override void OnNotify( MenuEvent eventType, object data )
	{
		switch( eventType )
		{
			//オープンリクエスト
		case MenuEvent.OnEventGameOverMenuOpen:
			
			// The payload is unboxed as a MenuManager.MenuEntryType, and a Cancel entry leaves the
			// menu closed.
			if( (MenuManager.MenuEntryType)data == MenuManager.MenuEntryType.Cancel )
			{
				break;
			}
			
			Open();
			break;
			
			//クローズリクエスト
		case MenuEvent.OnEventGameOverMenuClose:
			
			Close();
			break;
			
			//メニュー操作を行える状態に設定
		case MenuEvent.OnEventGameOverMenuActive:
			
			// Only a menu that was left for period select is reopened; Open clears the flag again,
			// so one re-sortie allows one reopen.
			if( IsPeriodSelect ){
				Open();
			}
			break;
			
			//メニュー操作を行えない状態に設定
		case MenuEvent.OnEventGameOverMenuNoActive:
			
			break;
			
			//上移動
		case MenuEvent.OnInputDownUp:
		case MenuEvent.OnInputTriggerUp:
			
			if( IsActive && IsInput )
			{
				// The setter clamps at 0 and 1, so pressing up at the top or down at the bottom
				// keeps the cursor in place and sends no cursor-move event.
				ViewReference.SelectedMenuIndex--;
				
				//ViewReferenceが変更されたことを通知する
				Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;
			
			//下移動
		case MenuEvent.OnInputDownDown:
		case MenuEvent.OnInputTriggerDown:
			
			if( IsActive && IsInput )
			{
				ViewReference.SelectedMenuIndex++;
				
				//ViewReferenceが変更されたことを通知する
				Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;
			
			//決定
		case MenuEvent.OnInputDownEnter:
			
			if( IsActive && IsInput )
			{
				switch( (ViewReferenceData.PauseMenu)ViewReference.SelectedMenuIndex )
				{
					//コンティニューを選択した場合
				case ViewReferenceData.PauseMenu.ReSortie:
					
					// The flag is set before Close, and Close leaves it untouched, so it survives
					// until the next Open.
					IsPeriodSelect = true;
					Close();
					Subject.Notify( MenuEvent.OnEventPeriodSelectMenuOpen, 0 );
					Subject.Notify( MenuEvent.OnEventEnter, 0 );
					break;
					
					//リトリートを選択した場合
				case ViewReferenceData.PauseMenu.Retreat:
					
					Close();
					if( !QuestSelectMenuViewModel.questFlag )
					{
						Model.PauseRetreat();
					}
					else
					{
						Model.PauseRetreat_Quest();
					}
					Subject.Notify( MenuEvent.OnEventEnter, 0 );
					break;
				}
			}		
			break;
			
			//キャンセル
		case MenuEvent.OnInputDownCancel:
			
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
		ViewReference.GameOverTitle= GetText( "GameOverMenu/Title" );
		ViewReference.MenuTitle[0] = GetText( "GameOverMenu/ReSortie" );
		ViewReference.MenuTitle[1] = GetText( "GameOverMenu/Retreat" );
	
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
		public enum PauseMenu
		{
			ReSortie,
			Retreat,

			Total,
		}

		private GameOverMenuViewModel Parent;

		public string GameOverTitle;

		/// <summary>
		/// タイトルメニュー文字列
		/// </summary>
		public string[] MenuTitle = new string[(int)PauseMenu.Total];

		//選択中のメニューのインデックス
		int selectedMenuIndex;

		public int SelectedMenuIndex
		{
			get
			{
				return selectedMenuIndex;
			}
			set
			{
				// Clamps to 0..1: -1 becomes ReSortie and 2 becomes Retreat, and only an actual
				// change sends OnEventMoveCursor through the parent.
				if( value < (int)PauseMenu.ReSortie ){
					value = (int)PauseMenu.ReSortie;
				}
				if( (int)PauseMenu.Total <= value ){
					value = (int)PauseMenu.Retreat;
				}

				if( selectedMenuIndex != value )
				{
					//SelectMenuが移動したことを通知
					Parent.Subject.Notify( MenuEvent.OnEventMoveCursor, 0 );
				}

				selectedMenuIndex = value;
			}
		}

		private ViewReferenceData() : this( null )
		{
			
		}

		public ViewReferenceData( GameOverMenuViewModel parent )
		{
			Parent = parent;
		}
	}

	#endregion
}
