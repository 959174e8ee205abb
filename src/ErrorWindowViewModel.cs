/*
 * Runs a two-choice yes/no dialog. Open and close requests switch its active, view and input
 * flags, left and right input moves the selection, and enter or cancel closes it and broadcasts
 * the result through Subject. Each change to the selection or labels is followed by
 * OnPropertyViewModelReferenceData so the bound views redraw. The selection setter clamps the
 * index and sends OnEventMoveCursor only when the index actually moves.
 */
using UnityEngine;

/// <summary>
/// エラーウィンドウのViewModel
/// </summary>
public class ErrorWindowViewModel : ViewModelBase
{
	#region メンバ変数

	Animator windowAnimator;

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
		
		//初期化処理
		ViewReference.SelectedMenuIndex = (int)ViewReferenceData.ErrorMenuMenu.NO;
		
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
		case MenuEvent.OnEventErrorWindowOpen:
		
			Open();
			break;
			
			//クローズリクエスト
		case MenuEvent.OnEventErrorWindowClose:
		
			Close();
			break;
			
			//左移動
		case MenuEvent.OnInputDownLeft:
		case MenuEvent.OnInputTriggerLeft:

			// Input is ignored unless the window is both active and accepting input; after Close
			// both flags are false.
			if( IsActive && IsInput )
			{
				// Decrementing from YES (0) gives -1, which the setter raises back to 0 without a
				// cursor-move event.
				ViewReference.SelectedMenuIndex--;
				
				//ViewReferenceが変更されたことを通知する
				Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;
			
			//右移動
		case MenuEvent.OnInputDownRight:
		case MenuEvent.OnInputTriggerRight:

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
				// YES closes before notifying, while NO notifies before closing, so listeners to
				// the NO events still see IsActive true.
				switch( (ViewReferenceData.ErrorMenuMenu)ViewReference.SelectedMenuIndex )
				{
					//YESを選択した場合
					case ViewReferenceData.ErrorMenuMenu.YES:
					
					Close();
					Subject.Notify( MenuEvent.OnEventErrorWindowYes, 0 );
					Subject.Notify( MenuEvent.OnEventEnter, 0 );
					break;
					
					//NOを選択した場合
					case ViewReferenceData.ErrorMenuMenu.NO:
					
					Subject.Notify( MenuEvent.OnEventErrorWindowNo, 0 );
					Subject.Notify( MenuEvent.OnEventCancel, 0 );
					Close();
					break;
				}
			}		
			break;
			
			//キャンセル
		case MenuEvent.OnInputDownCancel:
			// Cancel sends the same OnEventErrorWindowNo as choosing NO, then sends OnEventCancel
			// after the window has closed.
			if( IsActive && IsInput )
			{
				Subject.Notify( MenuEvent.OnEventErrorWindowNo, 0 );
				Close();
				
				Subject.Notify( MenuEvent.OnEventCancel, 0 );
			}		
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
		ViewReference.MenuTitle[0] = GetText("ErrorWindow/Yes");
		ViewReference.MenuTitle[1] = GetText("ErrorWindow/No");
		
		ViewReference.TitleText = "えらーろぐ";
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
		public enum ErrorMenuMenu
		{
			YES,
			NO,

			Total,
		}

		private ErrorWindowViewModel Parent;

		/// <summary>
		/// タイトルメニュー文字列
		/// </summary>
		public string[] MenuTitle = new string[(int)ErrorMenuMenu.Total];

		public string TitleText;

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
				// Values are clamped, not wrapped: below 0 becomes YES (0) and 2 or more becomes
				// NO (1), so the cursor stops at either end.
				if( value < (int)ErrorMenuMenu.YES ){
					value = (int)ErrorMenuMenu.YES;
				}
				if( (int)ErrorMenuMenu.Total <= value ){
					value = (int)ErrorMenuMenu.NO;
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

		public ViewReferenceData( ErrorWindowViewModel parent )
		{
			Parent = parent;
		}
	}

	#endregion
}
