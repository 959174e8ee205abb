/*
 * Controls the footer bar's text and visibility. Visibility is the CanvasGroup alpha, switched by
 * open and close requests. The text comes either from the current headquarters menu mode, when the
 * model reports a property change, or from a stack of titles that other menus push and pop.
 * Setting the text from the menu mode resets the stack to that single entry, and each text change
 * is followed by OnPropertyViewModelReferenceData so the footer views redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Rewired;

public class FooterPanelViewModel : ViewModelBase
{
	#region Viewメンバ変数

	protected override bool IsView
	{
		get { return isView;  }

		set
		{
			if( value )
			{
				// Hiding only changes the alpha, so the panel stays active; the CanvasGroup is
				// fetched again on each set.
				GetComponent<CanvasGroup>().alpha = 1.0f;
			}
			else
			{
				GetComponent<CanvasGroup>().alpha = 0.0f; 
			}
			isView = value;
		}
	}

	#endregion

	/// <summary>
	/// フッターパネルのテキストスタックゲット本体
	/// </summary>
	public List<string> TextStack
	{
		get
		{
			if ( textStack == null )
			{
				textStack = new List<string>();
				textStack.Clear();
			}

			return textStack; 
		}
	}
	List<string> textStack;

	/// <summary>
	/// 通知処理
	/// </summary>
	public override void OnNotify( MenuEvent eventType, object data )
	{
		switch( eventType )
		{
			//フッターパネルのオープンリクエスト
			case MenuEvent.OnEventFooterPanelOpen:

			Open();
			break;

			//フッターパネルのクローズリクエスト
			case MenuEvent.OnEventFooterPanelClose:

			Close();
			break;

			//フッターパネルのプロパティー反映通知時
			case MenuEvent.OnPropertyModelReferenceData:

			//メニュー情報を取得
			OperationsHeadquartersSubMenu subMenuData;
			// Any data that is not an OperationsHeadquartersSubMenu falls back to
			// OperationsHeadquartersSubMenu.None.
			if( data is OperationsHeadquartersSubMenu )
			{
				subMenuData = (OperationsHeadquartersSubMenu)data;
			}
			else
			{
				subMenuData = OperationsHeadquartersSubMenu.None;
			}
			//フッターテキストを設定
			SetFooterText( subMenuData );

			//ViewReferenceが変更されたことを通知する
			Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );

			break;

			//フッターパネルにタイトルを積むリクエスト
			case MenuEvent.OnEventFooterPanelPushTitle:

			// A null or non-string payload pushes an empty string, so the footer is blanked rather
			// than the push being skipped.
			TextStack.Add( data as string ?? string.Empty );
			ViewReference.FooterText = TextStack.Last();
			
			//ViewReferenceが変更されたことを通知する
			Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			break;

			//フッターパネルのテキストスタックから一つ戻るリクエスト
			case MenuEvent.OnEventFooterPanelPopTitle:

			// The last remaining entry is never popped; with a stack of one, the request does
			// nothing and no notification is sent.
			if( 1 < TextStack.Count )
			{
				TextStack.RemoveAt( TextStack.Count - 1 );
				ViewReference.FooterText = TextStack.Last();
				//ViewReferenceが変更されたことを通知する
				Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
			}
			break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		// The panel starts hidden, and FooterText stays unset until a property change or a push
		// arrives.
		IsView = false;
	}

	/// <summary>
	/// Open処理
	/// </summary>
	protected override void Open()
	{
		IsView = true;
	}

	/// <summary>
	/// Close処理
	/// </summary>
	protected override void Close()
	{
		IsView = false;
	}

	#region ViewReferenceData

	//ViewReferenceData(内部クラス)
	private ViewReferenceData viewReferenceData;

	/// <summary>
	/// ビューリファレンスデータ
	/// </summary>
	public ViewReferenceData ViewReference
	{
		get
		{
			if( viewReferenceData == null )
			{
				viewReferenceData = new ViewReferenceData();
			}
			return viewReferenceData;
		}
	}

	/// <summary>
	/// ビューリファレンスデータを初期化
	/// </summary>
	void InitializeViewReference()
	{
		ViewReference.FooterText = GetText( "FooterPanel" );

		Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
	}

	/// <summary>
	/// 引数に応じたフッターパネルのテキストを設定する
	/// </summary>
	void SetFooterText( OperationsHeadquartersSubMenu data )
	{
		// Each listed menu mode maps to its own text key; NowLoading blanks the footer, and any
		// other mode uses the default key.
		switch( ModelObject.ViewModelReference.MenuMode )
		{
			// トップメニューのフッターパネル
			case OperationsHeadquartersMenu.TopMenu:

			ViewReference.FooterText = GetText("FooterPanel/TopMenu");
			break;


			// ミッションセレクトのフッターパネル
			case OperationsHeadquartersMenu.OperationsHeadquartersMenuFirst:

			ViewReference.FooterText = GetText("FooterPanel/MissionSelect");
			break;
				
			//エクストラゲームのフッターパネル
			case OperationsHeadquartersMenu.DifficultyHell:
				
			ViewReference.FooterText = GetText("FooterPanel/ExtraMode");
			break;

			//兵装選択のフッターパネル
			case OperationsHeadquartersMenu.WeponSelect:

			ViewReference.FooterText = GetText("FooterPanel/WeponSelect");
			break;

			// ゲーム設定画面のフッターパネル
			case OperationsHeadquartersMenu.GameSetting:

			ViewReference.FooterText = GetText("FooterPanel/GameSetting");
			break;

			// システム設定画面のフッターパネル
			case OperationsHeadquartersMenu.SystemSetting:
				
			ViewReference.FooterText = GetText("FooterPanel/SystemSetting");
			break;

			// スコア公開画面
			case OperationsHeadquartersMenu.ScoreMenu:
				
			ViewReference.FooterText = GetText("FooterPanel/ScoreMenu");
			break;
				
			// リザルト公開画面
			case OperationsHeadquartersMenu.ResultMenu:
				
			ViewReference.FooterText = GetText("FooterPanel/ResultMenu");
			break;

			// ランキング画面のフッターパネル
			case OperationsHeadquartersMenu.Ranking:

			ViewReference.FooterText = GetText("FooterPanel/Ranking");
			break;

			//ヘルプ画面のフッターパネル
			case OperationsHeadquartersMenu.Help:

			ViewReference.FooterText = GetText("FooterPanel/Help");
			break;

			// クエスト選択画面のフッターパネル
			case OperationsHeadquartersMenu.QuestMenu:

			ViewReference.FooterText = GetText("FooterPanel/QuestSelect");
			break;

				//ローディング中は何も表示しない
				case OperationsHeadquartersMenu.NowLoading:

				ViewReference.FooterText = string.Empty;
				break;

				//上記以外
				default:

				ViewReference.FooterText = GetText("FooterPanel/Default");
				break;
		}

		//スタックを初期化して現在のテキストを積む
		TextStack.Clear();
		TextStack.Add( ViewReference.FooterText );

		//ViewReferenceが変更されたことを通知する
		Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
	}

	/// <summary>
	/// Holds only the string the footer text views read; unlike the other view models' data, it
	/// keeps no parent link.
	/// </summary>
	public class ViewReferenceData
	{
		/// <summary>
		/// フッターパネルのテキスト
		/// </summary>
		public string FooterText;
	}
	#endregion
}
