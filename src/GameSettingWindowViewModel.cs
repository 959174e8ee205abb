/*
 * Drives the sound-settings window, whose rows are BGM, SE and VOICE meters plus DEFAULT and
 * KEYCONFIG entries. OnNotify takes menu events, and input events act only while both IsActive and
 * IsInput are set. Input moves the selection or changes a meter value, the meter value is written
 * back to the model as a volume of meter / 10, and views are told to redraw through
 * OnPropertyViewModelReferenceData. Initialize builds the rows once from the item prototype, and
 * Open reads the volumes from the model again. The nested ViewReferenceData holds the selection
 * and the meter values, and it forwards its volume properties to the parent's model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


// 設定ウィンドウのビューモデル
public class GameSettingWindowViewModel : ViewModelBase
{

	// Prototype取得
	[SerializeField] private GameObject ItemProtoType;

	/// <summary>
	/// Upper bound for meter values. The /10.0f conversions assume this scale, so meter 7 maps to
	/// volume 0.7.
	/// </summary>
	private const int MaxMeter = 10;


	[SerializeField, Tooltip( "MenuManager" )]
	private MenuManager Model;		// 設定ウィンドウのModel
	/// <summary>
	/// Filled lazily by WindowAnimator.
	/// </summary>
	private Animator windowAnimator = null;						// ウィンドウのアニメーター

	// ビューモデル参照用のデータ
	private ViewReferenceData viewReference = null;

	// コンストラクタ
	public GameSettingWindowViewModel( )
	{
	}
    /// <summary>
    /// Every assignment, including the false set in Initialize, pushes the value to the "IsOpen"
    /// bool of the Animator on this GameObject before storing it.
    /// </summary>
    protected override bool IsView
    {
		get{ return isView; }
		set
		{ 
			// ウィンドウが開いている場合はWindowAnimatorにOpenフラグを立てる
			WindowAnimator.SetBool( "IsOpen", value );

			this.isView = value;

		}
    }

	// BGMなどのメニュー初期化
	protected void InitializePanel()
	{
		// GameSettingMenuの全て分処理
		for(int i =0; i < (int)ViewReferenceData.GameSettingMenu.Total; i++)
		{
			// プロトタイプを複製して位置情報を当てはめる
			GameObject clone = MenuManagerBase.Clone(ItemProtoType);

			// 新しいアンカー座標を取得（※ローカル座標ではないため要注意）
			Vector2 pos = clone.GetComponent<RectTransform>().anchoredPosition;

			// Yの値だけ変更
			pos.y = ViewReference.Items[i].Ypos;

			// 新しい座標を反映
			clone.GetComponent<RectTransform>().anchoredPosition = pos;

			// メニューテキストにインデックスを設定
			clone.GetComponentInChildren<GameSettingWindowMenuTextView>().Index = ViewReference.Items[i].GameSettingIndex;

            // タイプ設定
            clone.GetComponentInChildren<MeterPanelView>().Type = ViewReference.Items[i].MeterType;




			// ゲージを使うかどうか
			if (ViewReference.Items[i].UsePanel)
            {
                // ゲージを使う場合は表示
                clone.transform.Find("MeterPanel").gameObject.SetActive(true);
            }
            else
            {
                // ゲージを使わない場合は非表示
                clone.transform.Find("MeterPanel").gameObject.SetActive(false);
            }


			// 項目のRectTransformをリストに追加
			ViewReference.ItemRect.Add(clone.GetComponent<RectTransform>());

		}

		// プロトタイプは非表示
		ItemProtoType.SetActive( false );
	}


	/// <summary>
	/// Fetched on first use, so IsView can be set before anything else has looked up the Animator.
	/// </summary>
	private Animator WindowAnimator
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

	// 開始
	protected override void Start()
	{
	}

	// 更新
	protected override void Update()
	{
		base.Update();
	}

	// 開く
	protected override void Open()
	{
		IsActive = true;
		IsView = true;
		IsInput = true;			// 入力の可
		// Reads the volumes from the model again so the meters match the current values before
		// views are told to redraw.
		InitializeViewReference();
		Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );
	}

	// 閉じる
	protected override void Close()
	{
		// Clears all three flags, and setting IsView to false also drops the animator's IsOpen
		// bool.
		IsActive = false;
		IsView = false;
		IsInput = false;
	}

	// 通知
	public override void OnNotify( MenuEvent eventType , object data )
	{
		// Open and Close also change visibility, while Active and NoActive only toggle input and
		// leave the window shown.
		switch( eventType )
		{
			case MenuEvent.OnPropertyModelReferenceData:	// モデルからの通知
			{
				break;
			}

			case MenuEvent.OnEventGameSettingMenuOpen:		// BGM音量など音量設定のメニューを開く
			{
				Open();

				break;

            }

			case MenuEvent.OnEventGameSettingMenuClose:		// BGM音量など音量設定のメニューを閉じる
            {
				Close();

				break;
			}

			case MenuEvent.OnEventGameSettingMenuActive:	// BGM音量など音量設定のメニューをアクティブにする
			{
				IsActive = true;
				IsInput  = true;
				break;
			}

			case MenuEvent.OnEventGameSettingMenuNoActive:	//  BGM音量など音量設定のメニューを非アクティブにする
			{
				IsInput = false;
				IsActive = false;
				break;
			}


            //　以下　入力イベント
            //------------------------------------------------------------------------------------------------

			// [上選択]が入力された時
			case MenuEvent.OnInputDownUp:
			// The Down and Trigger variants share one handler. The SelectedMenuIndex setter wraps
			// the value, so decrementing from 0 lands on 4 (KEYCONFIG).
			case MenuEvent.OnInputTriggerUp:
            {
				if( IsActive && IsInput )
				{
					ViewReference.SelectedMenuIndex--;	// 上のメニューに移動
					Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );
				}
				break;
			}

			// [下選択]が入力された時
			case MenuEvent.OnInputDownDown:
			case MenuEvent.OnInputTriggerDown:
			{
				if( IsActive && IsInput )
				{
					ViewReference.SelectedMenuIndex++;	// 下のメニューに移動
					Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );
				}
				break;
			}

			// [左選択]が入力された時
			case MenuEvent.OnInputDownLeft:
			case MenuEvent.OnInputTriggerLeft:
			{
				if( IsActive && IsInput )
				{
					// Only rows 0–2 have meters. For example, meter 5 becomes 4 after DecVolume,
					// and the volume becomes 0.4. On rows 3 and 4 nothing changes, but views are
					// still notified.
					switch( ViewReference.SelectedMenuIndex )
					{
						case 0: //BGMの時に左ボタンが押されたら
							{
                                DecVolume();
                                ViewReference.BGMVolume = (float)ViewReference.MeterValue[ViewReference.SelectedMenuIndex] / 10.0f;
                                break;
						    }
						case 1://SEの時に左ボタンが押されたら
							{
								DecVolume();
								ViewReference.SEVolume = (float)ViewReference.MeterValue[ViewReference.SelectedMenuIndex] / 10.0f;
								break;
						    }
						case 2://VOICEの時に左ボタンが押されたら
                            {
                                DecVolume();
                                ViewReference.VOICEVolume = (float)ViewReference.MeterValue[ViewReference.SelectedMenuIndex] / 10.0f;
								break;
						    }
						default:
                            {
								break;
                            }
					}

					Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );
				}

				break;
			}

			// [右選択]が入力された時
			case MenuEvent.OnInputDownRight:
			case MenuEvent.OnInputTriggerRight:
			{
				if( IsActive && IsInput )
				{
					switch( ViewReference.SelectedMenuIndex )
					{
						// The fixed indexes 0, 1 and 2 equal SelectedMenuIndex in each case, so
						// they read the meter that IncVolume just changed.
						case 0: //BGMの時に右ボタンが押されたら
                            {
                                IncVolume();
                                ViewReference.BGMVolume = (float)ViewReference.MeterValue[ 0 ] / 10.0f;
                                break;
						    }
						case 1://SEの時に右ボタンが押されたら
							{
								IncVolume();
								ViewReference.SEVolume = (float)ViewReference.MeterValue[ 1 ] / 10.0f;
								break;
						    }
						case 2://VOICEの時に右ボタンが押されたら
							{
								IncVolume();
								ViewReference.VOICEVolume = (float)ViewReference.MeterValue[ 2 ] / 10.0f;
                                break;
						    }
						default:
                            {
								break;
                            }
					}
					   
					Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );
				}

				break;
			}

			// [決定]が入力された時
            case MenuEvent.OnInputDownEnter:
            {
				if( IsActive && IsInput )
				{
					switch( ViewReference.SelectedMenuIndex )
					{


						//-----------------------------------------------------------------------------
						// Defaultイベント
						//-----------------------------------------------------------------------------
						// DEFAULTの時にCrossが押されたら
						case 3:
						{
							// Input is switched off while the confirmation dialog is open. The
							// dialog's answer comes back as OnEventDefaultSettingMenuYes or No,
							// and those cases turn input back on.
							IsActive = false;
							IsInput  = false;
							

							//↓ デフォルト確認イベントへ移行
							Subject.Notify( MenuEvent.OnEventDefaultSettingMenuOpen , DefaultTextType.Normal );
							Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );
							Subject.Notify( MenuEvent.OnEventEnter  , 0 );

							break;
                        }



						//-----------------------------------------------------------------------------
						// キーコンフィグイベント
						//-----------------------------------------------------------------------------
						// KEYCONFIGの時にCrossが押されたら
						case 4:
						{
							// The window closes entirely before the key settings menu opens. Close
							// also resets the flags that these two lines set.
							IsActive = false;
							IsInput  = false;
							Close();
							Subject.Notify( MenuEvent.OnEventKeySettingMenuOpen , 0 );
							Subject.Notify( MenuEvent.OnEventEnter , 0 );
							break;
						}

						default:
						{
							break;
						}
					
					}
				}
				break;
			}

			// [キャンセル]が入力された時
            case MenuEvent.OnInputDownCancel:
            {
				if( IsActive && IsInput )
				{
					// Hides this window, then hands control back to the model and raises the
					// cancel event.
					Close();
					this.Model.CancelMenuMode();
					Subject.Notify( MenuEvent.OnEventCancel , 0 );
				}
				break;
			}


			// [ダイアログから帰還時　「YES」を選択]デフォルト確認ウィンドウから返ってきたから
			case MenuEvent.OnEventDefaultSettingMenuYes:
			{

                // 自分のウィンドウを表示しているかチェック
                if ( IsView)
                {

					//----------------------------------------------------------------------------------
					// ボタンを操作できるようにする
					IsActive = true;
					// Runs only if this window is shown. InitSoundVolumes runs before
					// InitializeViewReference, so the meters are recomputed from the model's
					// volumes after the reset. The second notify redraws with those values.
					IsInput = true;

					//----------------------------------------------------------------------------------
					// ビューを表示させる
					Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );


					//----------------------------------------------------------------------------------
					// 音量設定を初期値に戻す
					Singleton< SaveData >.Instance.InitSoundVolumes();

					//----------------------------------------------------------------------------------
					// ビュー参照データを再取得
					InitializeViewReference();

					//----------------------------------------------------------------------------------
					// ビューを表示させる
					Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );

				}
				break;
			}

			// [ダイアログから帰還時　「NO」を選択]デフォルト確認ウィンドウから返ってきたから
			case MenuEvent.OnEventDefaultSettingMenuNo:
			{

				// 自分のウィンドウを表示しているかチェック
				if( IsView )
				{

                    //----------------------------------------------------------------------------------
                    // ボタンを操作できるようにする
                    IsActive = true;
                    // The "No" answer only restores input and redraws, and leaves the volumes as
                    // they were.
                    IsInput = true;
					
                    //----------------------------------------------------------------------------------
                    // ビューを表示させる
                    Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData , 0 );

                }
                break;
			}


			default:
	        {
				break;
            }
		}
	}


	/// <summary>
	/// All flags start off, and the volumes are read before InitializePanel builds the rows from
	/// ViewReference.Items.
	/// </summary>
	protected override void Initialize()
	{
		IsActive = false;	// アクティブフラグ OFF
		IsView   = false;	// ビューフラグ OFF
		IsInput  = false;	// キー入力の受付も OFF
		InitializeViewReference();


		//　タイトルの文字描写　初期化
		InitializePanel();
	}

	// ビューへの反映データ参照用をセット
	void InitializeViewReference()
	{
		// 各メニューの文字取得
		ViewReference.MenuTitle[ 0 ] = GetText( "GameSettingMenu/BGM" );
		ViewReference.MenuTitle[ 1 ] = GetText( "GameSettingMenu/SE" );
        ViewReference.MenuTitle[ 2 ] = GetText( "GameSettingMenu/VOISE" );
        ViewReference.MenuTitle[ 3 ] = GetText( "GameSettingMenu/DEFAULT" );
        ViewReference.MenuTitle[ 4 ] = GetText( "GameSettingMenu/KEYCONFIG" );


		// BGM音量の情報をViewReferenceに送る
		ViewReference.BGMVolume	 = ModelObject.ViewModelReference.BGMVolume ;
		// The meter is the volume times 10 rounded to an int. For example, 0.74 gives 7 and 0.76
		// gives 8.
		ViewReference.MeterValue[ 0 ] = (int)Mathf.Round( ViewReference.BGMVolume * 10.0f );

		// SE音量の情報をViewReferenceに送る
		ViewReference.SEVolume = ModelObject.ViewModelReference.SEVolume;
		ViewReference.MeterValue[ 1 ] = (int)Mathf.Round( ViewReference.SEVolume * 10.0f );

		// VOICE音量の情報をViewReferenceに送る
		ViewReference.VOICEVolume  = ModelObject.ViewModelReference.VOICEVolume ;
		ViewReference.MeterValue[ 2 ] = (int)Mathf.Round( ViewReference.VOICEVolume * 10.0f );
	}

	// ビューへの反映データ参照用
	public ViewReferenceData ViewReference { get
	{
		// Created on first access with this object as parent, because its volume properties and
		// cursor notification go through the parent.
		if( null == viewReference )
		{
			viewReference = new ViewReferenceData( this );
		}
		return viewReference;
	} }

    // 音量の数値を増す
    private void IncVolume()
    {
        // The selected meter goes up by one and is clamped to 0..MaxMeter.
        // OnEventChangeMenterValue is raised only if the value actually changed, so pressing right
        // at 10 raises no event. Callers use it only for rows 0–2, which match the three
        // MeterValue slots.
        int oldVolume = ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ];
        
        // 値を1増やす
        ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ]++;

        // 負の数なら0を設定  値の補正
        if ( ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] < 0 )
        {
            ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] = 0;
        }
        
        // 十以上なら10を設定  値の補正
        if ( MaxMeter < ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] )
        {   
            ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] = MaxMeter;
        }

        // 値に変動があったらSEを送る
        if ( oldVolume != ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] )
        {
            Subject.Notify( MenuEvent.OnEventChangeMenterValue, 0 );
        }
    }

    // 音量の数値を減らす
    private void DecVolume()
    {
        // Mirrors IncVolume. At 0 the value stays 0 and no change event is raised.
        int oldVolume = ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ];

		// 値を1減らす
        ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ]--;

		// 負の数なら0を設定  値の補正
		if( ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] < 0 )
        {
            ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] = 0;
        }

		// 十以上なら10を設定  値の補正
		if( MaxMeter < ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] )
		{
			ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] = MaxMeter;
		}

		// 値に変動があったらSEを送る
		if ( oldVolume != ViewReference.MeterValue[ ViewReference.SelectedMenuIndex ] )
        {
            Subject.Notify( MenuEvent.OnEventChangeMenterValue, 0 );
        }
    }

    // 「音量設定」のビューモデル参照用格納データ
    public class ViewReferenceData
	{
        // 外側のクラスを参照
        private GameSettingWindowViewModel Parent;

        /// <summary>
        /// Created lazily by ItemRect. InitializePanel adds one RectTransform per row, in row
        /// order.
        /// </summary>
        private List< RectTransform > itemRect = null;
		/// <summary>
		/// Starts at 0, the BGM row.
		/// </summary>
		private int selectedMenuIndex = 0;				// 選択しているメニューのインデックス
	


		// ゲーム設定メニューの項目
		public enum GameSettingMenu
        {
            BGM,
            SE,
            VOISE,
            DEFAULT,
            KEYCONFIG,

            /// <summary>
            /// Total (5) sizes MenuTitle and sets where SelectedMenuIndex wraps.
            /// </summary>
            Total,
        }

        // メーターの種類
        public enum Meter
        {
            BGM,
            SE,
            VOISE,

            /// <summary>
            /// Total (3) sizes MeterValue. It is also used as the "no meter" type for the DEFAULT
            /// and KEYCONFIG rows.
            /// </summary>
            Total,
        }

        // 項目ごとのインデックス、Y座標、パネル使用有無、メーター種類を持つ
        public class Item
        {
            // コンストラクタ
            public Item( GameSettingMenu gameSettingIndex , float ypos , bool usePanel , Meter type )
            {
                this.GameSettingIndex   = gameSettingIndex;
                this.Ypos        = ypos;
                this.UsePanel     = usePanel;
                MeterType = type;
            }

            public GameSettingMenu  GameSettingIndex;	// ゲーム設定選択肢のインデックス
            public float              Ypos;		// Y座標
			public bool               UsePanel;         // パネル使うか
			public Meter              MeterType;    // メーター種類  
        }

        /// <summary>
        /// The order matches GameSettingMenu. InitializePanel uses Ypos as each row's
        /// anchoredPosition.y and hides MeterPanel where UsePanel is false.
        /// </summary>
        public Item[] Items = new Item[] 
        {
            // ゲーム設定選択肢の記述
            new Item( GameSettingMenu.BGM         ,  -8.0f, true  , Meter.BGM ),	// BGM音量
            new Item( GameSettingMenu.SE          ,  -68.0f, true  , Meter.SE ),	// SE音量
            new Item( GameSettingMenu.VOISE       , -128.0f, true  , Meter.VOISE ),	// 音声音量
            new Item( GameSettingMenu.DEFAULT     , -561.0f, false , Meter.Total ),	// デフォルト設定に戻す
            new Item( GameSettingMenu.KEYCONFIG   , -639.0f, false , Meter.Total ),	// キーコンフィグ

        };


        // メニューのタイトル（InitializeViewReferenceでGetTextにより設定）
        public string[] MenuTitle = new string[ ( int )GameSettingMenu.Total ];
        /// <summary>
        /// Each slot holds a value from 0 to MaxMeter, indexed by Meter.
        /// </summary>
        public int[]    MeterValue = new int[ ( int )Meter.Total ];			// メーターの値


		// コンストラクタ
        private ViewReferenceData()
        {
        }
        /// <summary>
        /// The parent is required because IsActive, the volume properties and the cursor
        /// notification all forward to it.
        /// </summary>
        public ViewReferenceData( GameSettingWindowViewModel parent )
        {
            Parent = parent;
        }
        public bool IsActive { get { return Parent.IsActive; } }

		public List< RectTransform > ItemRect { get {
			if( null == itemRect )
			{
				itemRect = new List< RectTransform >();
			}
			return itemRect;
		} }

		// 選択しているメニューのインデックス
        public int SelectedMenuIndex
        {
			get{ return selectedMenuIndex; }
			set
			{
				// 上に行きすぎの対応
				if( value < 0 )
				{
					// Wrapping works in both directions. For example, 5 becomes 0 and -1 becomes
					// 4. OnEventMoveCursor is raised only when the stored index actually changes.
					value = ( int )GameSettingMenu.Total - 1;		// 一番下の選択肢に移動
				}

				// 一番下に行きすぎの対応
				if( ( int )GameSettingMenu.Total <= value )
				{
					value = 0;		// 一番上の選択肢に移動

				}

				// カーソル移動処理
				if( selectedMenuIndex != value  )
				{
					Parent.Subject.Notify( MenuEvent.OnEventMoveCursor , 0 );
				}
				selectedMenuIndex = value;
			}
		}

		// BGM音量
        public float BGMVolume
        {
			// No volume is stored here; these read and write the parent model's ViewModelReference
			// directly.
			get{ return Parent.ModelObject.ViewModelReference.BGMVolume; }
			set{ Parent.ModelObject.ViewModelReference.BGMVolume = value; }
		}

		// SE音量
        public float SEVolume
        {
			get{ return Parent.ModelObject.ViewModelReference.SEVolume; }
			set{ Parent.ModelObject.ViewModelReference.SEVolume = value; }
		}

		// 音声音量
        public float VOICEVolume
        {
			get{ return Parent.ModelObject.ViewModelReference.VOICEVolume; }
			set{ Parent.ModelObject.ViewModelReference.VOICEVolume = value; }
		}
	}
}
