/*
 * Moves a cursor toward the selected game-setting item and shows an effect panel while the
 * selection is valid. UpdateView takes the target from the view model's ItemRect list and turns
 * the child EffectPanel on. If the index is out of range or the data is inactive, it turns the
 * panel off instead. Update eases the cursor toward the target each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingWindowCursorView : ViewBase<GameSettingWindowViewModel>
{
	RectTransform rootRect;											//トランスフォーム
	CanvasGroup cursorCanvasGroup;									//CanvasGroup
	GameObject effectPanel;
	Vector2 TargetRect = new Vector2();								//目標位置を取得
	

	// プロパティ
	protected override bool IsView
	{
		get { return isView; }
		
		set
		{
			//Viewの反映を行う
			if( value )
			{
				CursorCanvasGroup.alpha = 1.0f;
			}
			else
			{
				CursorCanvasGroup.alpha = 0.0f;
			}
			
			isView = value;
		}
	}

	public RectTransform RootRect
	{
		get
		{
			if( null == rootRect )
			{
				rootRect = GetComponent<RectTransform>();
			}
			
			return rootRect;
		}
	}


	CanvasGroup CursorCanvasGroup
	{
		get
		{
			if( null == cursorCanvasGroup )
			{
				cursorCanvasGroup = GetComponent<CanvasGroup>();
			}
			
			return cursorCanvasGroup;
		}
	}


	GameObject EffectPanel
	{
		get
		{
			if( effectPanel == null )
			{
				// Needs a direct child named EffectPanel; the lookup result is cached after the
				// first call.
				effectPanel = transform.Find( "EffectPanel" ).gameObject;
			}

			return effectPanel;
		}
	}

	#region Viewメンバ関数

	protected override void Update()
	{
		//カーソルの移動処理
		if( RootRect.anchoredPosition.x != TargetRect.x ||
		   RootRect.anchoredPosition.y != TargetRect.y	)
		{
			// Halves the gap each frame and snaps once it is under 2 units, the same easing the
			// game-over cursor uses.
			float x = ( RootRect.anchoredPosition.x + TargetRect.x ) / 2;
			float y = ( RootRect.anchoredPosition.y + TargetRect.y ) / 2;
			
			//移動距離の調整
			if( Mathf.Abs( RootRect.anchoredPosition.x - TargetRect.x ) < 2 )
			{
				x = TargetRect.x;
			}
			if( Mathf.Abs( RootRect.anchoredPosition.y - TargetRect.y ) < 2 )
			{
				y = TargetRect.y;
			}
			
			RootRect.anchoredPosition = new Vector2( x, y );
		}
	}

	/// <summary>
	/// 描画
	/// </summary>
	protected override void UpdateView( object data )
	{
		// A bad index or inactive data only hides the effect panel; the cursor keeps its alpha and
		// its last target.
		if( 0 <= ViewModelObject.ViewReference.SelectedMenuIndex && ViewModelObject.ViewReference.SelectedMenuIndex < ViewModelObject.ViewReference.ItemRect.Count &&
			ViewModelObject.ViewReference.IsActive)
		{
			IsView = true;
			
			//移動先のItemのヘッダーRectを取得
			TargetRect.x = ViewModelObject.ViewReference.ItemRect[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.x;
			TargetRect.y = ViewModelObject.ViewReference.ItemRect[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.y;

			EffectPanel.SetActive( true );
		}
		else
		{
			EffectPanel.SetActive( false );
		}
	}
	
	#endregion
}
