/*
 * Drives the key-assignment menu. It builds one row per KeySettingMenu entry from a prototype
 * object and fills a shared ViewReferenceData table with action labels and gamepad button names.
 * It then moves a wrapping cursor over those rows as menu events arrive through OnNotify. Each
 * change to the table is announced with OnPropertyViewModelReferenceData so the row views can
 * redraw. Cursor, Enter and Cancel input is acted on only while both IsActive and IsInput are
 * true. Opening the key-input window or the default-reset window clears both flags, and the reset
 * window's Yes or No reply sets them again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コンフィグ画面View model.
/// </summary>
public class KeySettingWindowViewModel : ViewModelBase
{
	#region Member
	// -------------------------------------------------------------
	/// <summary>
	/// メニュー項目プロトタイプ.
	/// </summary>
	[SerializeField]
	private GameObject			ItemProtoType								= null;
	
	/// <summary>
	/// 窓の開閉用Animatorオブジェクト.
	/// </summary>
	private Animator		windowAnimator								= null;
	
	/// <summary>
	/// 参照用テーブル.
	/// </summary>
	private ViewReferenceData	viewReference								= null;
	// -------------------------------------------------------------
	#endregion
	
	#region Constructor
	// -------------------------------------------------------------
	/// <summary>
	/// 基本コンストラクタ.
	/// </summary>
	public KeySettingWindowViewModel()
	{
	}
	// -------------------------------------------------------------
	#endregion
	
	#region MonoBehaviour
	// -------------------------------------------------------------
	#endregion

	#region Operater
	// -------------------------------------------------------------
	/// <summary>
	/// 表示/非表示の切り替え.
	/// </summary>
	protected override bool IsView
	{
		get
		{
			return this.isView;
		}
		set
		{
			// Pushes the new visibility into the Animator's IsOpen bool before caching it, so the
			// getter reports the last value written here.
			this.WindowAnimator.SetBool( "IsOpen", value );
			this.isView = value;
		}
	}
	// -------------------------------------------------------------
	
	/// <summary>
	/// コンフィグ画面オブジェクトの初期化処理.
	/// </summary>
	protected void
		InitializePanel()
	{

		// Creates one row per KeySettingMenu entry; Total is 9 (MoveUp through DEFAULT). Items is
		// indexed by the same i, so it must hold at least Total entries in enum order.
		for( int i = 0; i < (int)ViewReferenceData.KeySettingMenu.Total; i ++ )
		{
			var item = MenuManagerBase.Clone( this.ItemProtoType );
			// Only the y of the anchored position comes from the table, and x keeps the
			// prototype's value. For example, row 1 (MoveDown) sits at y = -68, which is 60 units
			// below MoveUp at -8.
			Vector2 temp						= item.GetComponent<RectTransform>().anchoredPosition;
			temp.y							= this.ViewReference.Items[i].Ypos;
			item.GetComponent<RectTransform>().anchoredPosition = temp;
			
			// The row's action-text view and input-text view get the same KeySettingIndex, so both
			// refer to one menu slot.
			item.GetComponentInChildren<KeySettingWindowActionTextView>().Index = this.ViewReference.Items[i].KeySettingIndex;
			item.GetComponentInChildren<KeySettingWindowInputTextView>().Index = this.ViewReference.Items[i].KeySettingIndex;;
			
			// Rows are added in creation order, and Items[i].KeySettingIndex equals i, so
			// ItemRect[i] is the row for menu index i.
			this.ViewReference.ItemRect.Add( item.GetComponent<RectTransform>() );
		}
		// The prototype is hidden after the loop, leaving it as a template while its clones
		// display the rows.
		this.ItemProtoType.SetActive( false );
	}
	
	/// <summary>
	/// ウィンドウの開閉用アニメーターオブジェクト.
	/// </summary>
	/// <value>The window animator.</value>
	private Animator WindowAnimator
	{
		get
		{
			// Fetches the Animator on this GameObject on first use and caches it. If none is
			// attached, GetComponent returns null and the lookup is repeated on the next access.
			if( null == this.windowAnimator )
			{
				this.windowAnimator = GetComponent<Animator>();
			}
			return this.windowAnimator;
		}
	}
	// -------------------------------------------------------------
	#endregion
	
	#region Create/Open/Close/Destroy
	// -------------------------------------------------------------
	/// <summary>
	/// コンフィグ画面モデルのスタートイベント.
	/// </summary>
	/// 
	protected override void Start()
	{
	}
	// -------------------------------------------------------------
	#endregion
	
	#region Update
	// -------------------------------------------------------------
	/// <summary>
	/// コンフィグ画面オブジェクトの更新処理.
	/// </summary>
	protected override void Update()
	{
		// Only forwards to the base update; this view model adds no per-frame work of its own.
		base.Update();
	}
	// -------------------------------------------------------------
	#endregion
	
	#region Inherited
	// -------------------------------------------------------------
	/// <summary>
	/// 開く.
	/// </summary>
	protected override void Open()
	{
		
		// Opening enables the window, raises IsOpen through IsView and accepts input. It then
		// reloads labels and button names so the current assignment is shown before the views are
		// told to redraw.
		this.IsActive										= true;
		this.IsView											= true;
		this.IsInput										= true;

		this.InitializeViewReference();
		
		this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
	}
	
	/// <summary>
	/// 閉じる.
	/// </summary>
	protected override void Close()
	{
		// Closing clears all three flags; setting IsView to false also sets the Animator's IsOpen
		// to false.
		this.IsActive										= false;
		this.IsView											= false;
		this.IsInput										= false;
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Initialize()
	{
		// Starts hidden and inactive. The table texts are filled before the rows are built.
		this.IsActive										= false;
		this.IsView											= false;
		this.IsInput										= false;

		this.InitializeViewReference();
		this.InitializePanel();

	}
	
	/// <summary>
	/// 受信通知.
	/// </summary>
	/// <param name='eventType'>イベントタイプ.</param>
	/// <param name='data'>受信データ.</param>
	public override void OnNotify( MenuEvent eventType, object data )
	{
		switch( eventType )
		{
		case MenuEvent.OnPropertyModelReferenceData:
			
			// A data change on the model side reloads the labels and button names and passes the
			// refresh on to the views.
			this.InitializeViewReference();
			this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			
			break;

		case MenuEvent.OnEventKeySettingMenuOpen:
			
			this.Open();
			
			break;

		case MenuEvent.OnEventKeySettingMenuClose:
			
			this.Close();
			
			break;

		case MenuEvent.OnEventKeySettingMenuActive:
			
			// Re-enabling the menu restores input without touching IsView, so only control returns
			// to this window.
			this.IsActive									= true;
			this.IsInput									= true;
			this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			
			break;
			
		case MenuEvent.OnEventKeySettingMenuNoActive:
			
			// Unlike Close, going inactive leaves IsView alone, so the window stays open while
			// another window takes input.
			this.IsInput									= false;
			this.IsActive									= false;
			
			break;
		// -------------------------------------------------------------------------
		// 方向キー上.
		case MenuEvent.OnInputDownUp:
		case MenuEvent.OnInputTriggerUp:
			
			if( true == this.IsActive &&
			    true == this.IsInput )
			{
				// Moving up wraps: from index 0 the setter turns -1 into DEFAULT (8), the last
				// row.
				this.ViewReference.SelectedMenuIndex		-= 1;
				
				this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;

		// -------------------------------------------------------------------------
		// 方向キー下.
		case MenuEvent.OnInputDownDown:
		case MenuEvent.OnInputTriggerDown:
			
			if( true == this.IsActive &&
			    true == this.IsInput )
			{
				// Moving down wraps: from DEFAULT (8) the value 9 reaches Total and becomes 0.
				this.ViewReference.SelectedMenuIndex		+= 1;
				
				this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;

		// -------------------------------------------------------------------------
		// 方向キー左.
		case MenuEvent.OnInputDownLeft:
		case MenuEvent.OnInputTriggerLeft:
			
			if( true == this.IsActive &&
			    true == this.IsInput )
			{
				var index								= this.ViewReference.SelectedMenuIndex;

				
				this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;

		// -------------------------------------------------------------------------
		// 方向キー右.
		case MenuEvent.OnInputDownRight:
		case MenuEvent.OnInputTriggerRight:
			
			if( true == this.IsActive &&
			    true == this.IsInput )
			{
				var index								= this.ViewReference.SelectedMenuIndex;

				
				this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;

		// -------------------------------------------------------------------------
		// 決定キー.
		case MenuEvent.OnInputDownEnter:
			
			if( true == this.IsActive &&
			    true == this.IsInput )
			{
				var index								= this.ViewReference.SelectedMenuIndex;
				
				// Any row other than DEFAULT opens the key-input window for that slot. This menu
				// gives up input, copies the slot's label and current button name into the single
				// texts, and sends the slot index as the event data.
				if( index != (int)ViewReferenceData.KeySettingMenu.DEFAULT )
				{
					// Key入力
					this.IsActive							= false;
					this.IsInput							= false;
					this.ViewReference.InputTitleText		= this.ViewReference.InputTitle[this.ViewReference.SelectedMenuIndex];
					this.ViewReference.MenuTitleText		= this.ViewReference.MenuTitle[this.ViewReference.SelectedMenuIndex];
					this.Subject.Notify( MenuEvent.OnEventKeyInputOpen, this.ViewReference.SelectedMenuIndex );
					this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
					this.Subject.Notify( MenuEvent.OnEventEnter, 0 );
				}
				else
				{
					// The DEFAULT row opens the confirmation for restoring the default assignment
					// instead. Its reply is handled below as OnEventDefaultSettingMenuYes or
					// OnEventDefaultSettingMenuNo.
					this.IsActive							= false;
					this.IsInput							= false;
					this.Subject.Notify( MenuEvent.OnEventDefaultSettingMenuOpen, DefaultTextType.Normal );
					this.Subject.Notify( MenuEvent.OnEventEnter, 0 );
					this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
				}
			}
			break;

		// -------------------------------------------------------------------------
		// キャンセルキー.
		case MenuEvent.OnInputDownCancel:
			
			if( true == this.IsActive &&
			    true == this.IsInput )
			{
				// Cancel closes this window and hands control back to the game settings menu.
				this.Close();
				
				this.Subject.Notify( MenuEvent.OnEventGameSettingMenuOpen, 0 );
				
				this.Subject.Notify( MenuEvent.OnEventCancel, 0 );
			}
			break;

		// -------------------------------------------------------------------------
		// デフォルト設定確認yes.
		case MenuEvent.OnEventDefaultSettingMenuYes:
			
			// Replies are handled only while this window is visible; otherwise the event is
			// ignored.
			if( true == this.IsView )
			{
				this.IsActive									= true;
				this.IsInput									= true;
				
				this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
				
				// Resets the gamepad to its default assignment. When the pad is a
				// GameInputStgInput, its Assign is also copied into the save data's KeyAssigns;
				// other pad types are reset without being stored there.
				SystemManager.Instance.GamePad.SetDefaultKeyAssign();
				
				if( SystemManager.Instance.GamePad is GameInputStgInput )
				{
					var tempInput									= SystemManager.Instance.GamePad as GameInputStgInput;
					
					Singleton<SaveData>.Instance.KeyAssigns			= tempInput.Assign;
				}
				
				// Button names are reloaded after the reset, and a second notification redraws the
				// rows with them. The first notification only reflected the restored flags.
				this.InitializeViewReference();
				this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
				
			}
			break;

		// -------------------------------------------------------------------------
		// デフォルト設定確認no.
		case MenuEvent.OnEventDefaultSettingMenuNo:
			
			if( true == this.IsView )
			{
				// Declining only returns control to this menu; this code leaves the assignment as
				// it was.
				this.IsActive									= true;
				this.IsInput									= true;
				this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;

		// -------------------------------------------------------------------------
		default:
			break;
		}
	}
	
	/// <summary>
	/// 参照用テーブルの初期化処理.
	/// </summary>
	private void
		InitializeViewReference()
	{
		
		// MenuTitle holds the action labels from GetText and InputTitle holds the current button
		// names, both indexed by KeySettingMenu. DEFAULT gets a label but no button name here.
		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.MoveUp]				= this.GetText( "KeySettingMenu/MoveUp" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.MoveDown]			= this.GetText( "KeySettingMenu/MoveDown" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.MoveLeft]			= this.GetText( "KeySettingMenu/MoveLeft" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.MoveRight]			= this.GetText( "KeySettingMenu/MoveRight" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.Pause]			= this.GetText( "KeySettingMenu/Pause" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.Attack]			= this.GetText( "KeySettingMenu/Attack" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.WeaponSelect]		= this.GetText( "KeySettingMenu/WeaponSelect" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.Boost]			= this.GetText( "KeySettingMenu/Boost" );
		
		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.MoveUp]				= this.GetKeyName( InputKeys.Up );

		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.MoveDown]			= this.GetKeyName( InputKeys.Down );

		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.MoveLeft]			= this.GetKeyName( InputKeys.Left );

		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.MoveRight]			= this.GetKeyName( InputKeys.Right );

		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.Pause]				= this.GetKeyName( InputKeys.Pause );

		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.Attack]				= this.GetKeyName( InputKeys.Fire1 );

		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.WeaponSelect]		= this.GetKeyName( InputKeys.ChangeWeapon );

		this.ViewReference.InputTitle[(int)ViewReferenceData.KeySettingMenu.Boost]				= this.GetKeyName( InputKeys.Boost );
		
		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.Pause]			= this.GetText( "KeySettingMenu/Pause" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.Attack]			= this.GetText( "KeySettingMenu/Attack" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.WeaponSelect]		= this.GetText( "KeySettingMenu/WeaponSelect" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.Boost]			= this.GetText( "KeySettingMenu/Boost" );

		this.ViewReference.MenuTitle[(int)ViewReferenceData.KeySettingMenu.DEFAULT]			= this.GetText( "KeySettingMenu/DEFAULT" );
	}

	/// <summary>
	/// デバイスのボタン名を返す
	/// </summary>
	/// <returns>The key name.</returns>
	/// <param name="key">Key.</param>
	private string GetKeyName( InputKeys key )
	{
		// Button names always come from the GamePad1 input group.
		var val							= base.GetInputKeyName( InputGroup.GamePad1, key );
		
		return val;
	}
	// -------------------------------------------------------------
	#endregion
	
	#region Public
	// -------------------------------------------------------------
	/// <summary>
	/// 参照用テーブル.
	/// </summary>
	/// <value>The view reference.</value>
	public ViewReferenceData ViewReference 
	{
		get
		{
			// Created on first access with this view model as its parent. The same instance is
			// then shared by every caller, so rows and texts persist across Open and Close.
			if( null == this.viewReference )
			{
				this.viewReference						= new ViewReferenceData( this );
			}
			return this.viewReference;
		}
	}
	// -------------------------------------------------------------
	#endregion
	
	#region SubClass
	// -------------------------------------------------------------
	/// <summary>
	/// 参照用テーブルクラス.
	/// </summary>
	public class ViewReferenceData
	{
		/// <summary>
		/// 親Modelオブジェクト.
		/// </summary>
		private KeySettingWindowViewModel	Parent						= null;
		
		/// <summary>
		/// 項目RectTransform.
		/// </summary>
		private List<RectTransform>		itemRect					= null;
		
		/// <summary>
		/// 選択されているキーINDEX.
		/// </summary>
		private int						selectedMenuIndex				= 0;
		
		/// <summary>
		/// Row order of the menu. The numeric values index MenuTitle, InputTitle, Items and
		/// ItemRect, and Total (9) is the row count, not a row.
		/// </summary>
		public enum KeySettingMenu
		{
			MoveUp,//上移動
			MoveDown,//下移動
			MoveLeft,//左移動
			MoveRight,//右移動
			Pause,//ポーズ
			Attack,//攻撃
			WeaponSelect,//武器セレクト
			Boost,//ブースター
			DEFAULT,//デフォルトに戻す
			Total,
		}
		
		public class Item
		{
			public KeySettingMenu KeySettingIndex;
			public float Ypos;
			public InputKeys InputKey;
			public Item(KeySettingMenu keySettingIndex,float ypos,InputKeys inputKey)
			{
				this.KeySettingIndex		= keySettingIndex;
				this.Ypos					= ypos;
				this.InputKey				= inputKey;

			}
		}
		
		/// <summary>
		/// Row layout table in enum order, pairing each menu slot with its y position and input
		/// key. The first eight rows are spaced 60 units apart starting at -8, and DEFAULT sits
		/// lower at -639.
		/// </summary>
		public Item[] Items = new Item[]{
			new Item(KeySettingMenu.MoveUp,-8,InputKeys.Up),
			new Item(KeySettingMenu.MoveDown,-68,InputKeys.Down),
			new Item(KeySettingMenu.MoveLeft,-128,InputKeys.Left),
			new Item(KeySettingMenu.MoveRight,-188,InputKeys.Right),
			new Item(KeySettingMenu.Pause,-248,InputKeys.Pause),
			new Item(KeySettingMenu.Attack,-308,InputKeys.Fire1),
			new Item(KeySettingMenu.WeaponSelect,-368,InputKeys.ChangeWeapon),
			new Item(KeySettingMenu.Boost,-428,InputKeys.Boost),
			new Item(KeySettingMenu.DEFAULT,-639,InputKeys.Cancel)
		};
		
		/// <summary>
		/// 項目表示用文章　各部位
		/// </summary>
		public string[] MenuTitle									= new string[(int)KeySettingMenu.Total];
		
		/// <summary>
		/// 項目表示用文章　各ボタン
		/// </summary>
		public string[] InputTitle									= new string[(int)KeySettingMenu.Total];
		
		/// <summary>
		/// 項目表示テキストの内容.
		/// </summary>
		public string MenuTitleText									= string.Empty;
		
		/// <summary>
		/// 値表示テキストの内容.
		/// </summary>
		public string InputTitleText								= string.Empty;
		
		/// <summary>
		/// デフォルトコンストラクタ.
		/// </summary>
		private ViewReferenceData()
		{
		}
		
		/// <summary>
		/// 基本コンストラクタ.
		/// </summary>
		/// <param name="parent">親Modelオブジェクト.</param>
		public ViewReferenceData( KeySettingWindowViewModel parent )
		{
			// The parent supplies IsActive and the Subject used for cursor notifications.
			this.Parent								= parent;
		}
		
		/// <summary>
		/// 被参照変数.
		/// </summary>
		/// <value>The state of the model.</value>
		public bool IsActive														{ get { return this.Parent.IsActive; } }
		
		// 以下CamelCase.
		public List<RectTransform> ItemRect											
		{
			get
			{
				// Created on first access so the list exists before InitializePanel adds rows.
				if( null == this.itemRect )
				{
					this.itemRect				= new List<RectTransform>();
				}
				return this.itemRect;
			}
		}
		
		public int SelectedMenuIndex
		{
			get
			{
				return this.selectedMenuIndex;
			}
			set
			{
				// Out-of-range values wrap instead of being clamped. Anything below 0 becomes
				// DEFAULT (8), so -5 also becomes 8, and anything at or above Total (9) becomes 0.
				if( value < 0 )
				{
					value							= (int)KeySettingMenu.DEFAULT;
				}
				
				if( (int)KeySettingMenu.Total <= value ) 
				{
					value							= 0;
				}
				
				// OnEventMoveCursor is raised only when the index actually changes; setting the
				// same value again raises nothing.
				if( this.selectedMenuIndex != value ) 
				{
					this.Parent.Subject.Notify( MenuEvent.OnEventMoveCursor, 0 );
				}
				
				this.selectedMenuIndex				= value;
			}
		}
		
	}
	// -------------------------------------------------------------
	#endregion
}
