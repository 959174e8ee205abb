/*
 * Animates an arrow and its mirrored partner. Every WaitTime seconds the arrow steps MoveSpeed
 * along x, and the brother is placed at the negated x. When the next step would overlap the target
 * rect, both arrows snap back to the arrow's starting x instead.
 */
using UnityEngine;
using System.Collections;

public class MenuArrowAnime : MonoBehaviour
{
	// 矢印が動く範囲となるオブジェクト
	[ SerializeField ]
	private GameObject TargetObject;

	// 動く方とは反対方向にある矢印のオブジェクト
	[ SerializeField ]
	private GameObject BrotherObject;

	/// <summary>
	/// Read once in Start and reused for every reset.
	/// </summary>
	private float OriginPosX;		// 動く矢印の初期位置の値(x)
	/// <summary>
	/// Half the width is added to the target's half width to make the overlap threshold.
	/// </summary>
	private float OriginSizeX;		// 動く矢印の初期幅の2分の1の値(x)

	// 矢印アニメーションスピード
	[ SerializeField ] private float MoveSpeed	= 1.0f;

	// 動きをゆっくり見せるための待機時間
	[ SerializeField ] private float WaitTime	= 2.0f;


	// 開始
	void Start()
	{

		// 動く矢印のX座標を取得(現在のアンカーポジション)
        OriginPosX = GetComponent<RectTransform>().anchoredPosition.x;
        
		// 動く矢印の幅の半分を取得
        OriginSizeX = GetComponent<RectTransform>().sizeDelta.x / 2.0f;

        // 位置更新処置の呼び出し
        StartCoroutine( UpdatePos() );

	}

	// 更新
	void Update()
	{

	}


	// アニメーション処理(コルーチン)
	IEnumerator UpdatePos()
	{ 
		// One step per WaitTime seconds. For example, a target 200 wide at x 0 and an arrow 40
		// wide give a threshold of 120. A MovePosX of 110 resets both arrows, while 121 moves
		// them. y is always forced to 0.
		while( true )
		{
			// 動く範囲のレクトを取得
			RectTransform targetRect = this.TargetObject.GetComponent< RectTransform >();

            // 動く矢印のアンカー座標を取得
            Vector2 localPosition = GetComponent<RectTransform>().anchoredPosition;

            //　矢印の移動後の位置 (現在の位置プラススピード)
            float MovePosX = localPosition.x + MoveSpeed;
            
            // 矢印と範囲オブジェクトの距離を比較して、動く矢印のアンカー座標を更新
			if( ( targetRect.sizeDelta.x / 2.0f) + this.OriginSizeX >
                                        Mathf.Abs( MovePosX - targetRect.anchoredPosition.x ) )
			{
                // 初期位置に戻す
				GetComponent<RectTransform>().anchoredPosition = new Vector3( OriginPosX , 0 );		// 現在の矢印の横位置
				BrotherObject.GetComponent<RectTransform>().anchoredPosition = new Vector3( - OriginPosX , 0 );	// 反対側の矢印の位置
            }
            else
			{
				// 移動可能な範囲で更新
				GetComponent<RectTransform>().anchoredPosition = new Vector3( MovePosX , 0 );
				BrotherObject.GetComponent<RectTransform>().anchoredPosition = new Vector3( - MovePosX , 0 );
			}

			// 待機
			yield return new WaitForSeconds( WaitTime );

		}
	
	}
}
