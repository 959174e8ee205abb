/*
 * Moves a cursor image toward the menu item that the game-over view model has selected. UpdateView
 * shows the cursor and records the selected item's anchored position as the target, and Update
 * eases the cursor there each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameOverMenuCursorView : ViewBase<GameOverMenuViewModel>
{
	[SerializeField]
	List<RectTransform> Items = new List<RectTransform>();			//Itemのリスト
	RectTransform rootRect;											//トランスフォーム
	Image cursorImage;												//カーソルのイメージ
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
				CursorImage.enabled = true;
			}
			else
			{
				CursorImage.enabled = false;
			}
			
			isView = value;
		}
	}


	/// <summary>
	/// RectTransformゲット本体
	/// </summary>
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


	/// <summary>
	/// Imageゲット本体
	/// </summary>
	Image CursorImage
	{
		get
		{
			if( null == cursorImage )
			{
				cursorImage = GetComponent<Image>();
			}
			
			return cursorImage;
		}
	}


	#region Viewメンバ関数

	protected override void Start()
	{
		//初期化処理
		base.Start();
	}

	protected override void Update()
	{
		//カーソルの移動処理
		if( RootRect.anchoredPosition.x != TargetRect.x ||
			RootRect.anchoredPosition.y != TargetRect.y	)
		{
			// Each frame covers half the remaining gap: moving from x 0 to 100, the cursor goes to
			// 50, 75, 87.5 and so on, until the gap is under 2 and it snaps to the target.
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

	protected override void UpdateView( object data )
	{
		IsView = true;
		
		//移動先のItemのヘッダーRectを取得
		TargetRect.x = Items[ ViewModelObject.ViewReference.SelectedMenuIndex ].anchoredPosition.x;
		TargetRect.y = Items[ ViewModelObject.ViewReference.SelectedMenuIndex ].anchoredPosition.y;
	}

	#endregion

}
