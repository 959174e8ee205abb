/*
 * Moves a chain of UI images clockwise around the inside edge of the parent rect, so that they
 * form a trail that fades toward the tail. Start works out the movement limits from the parent
 * rect and the prototype's width. It then clones EffectMax copies at the top-left corner with
 * rising alpha and reverses the list so index 0 is the opaque head. Each Update first shifts every
 * element onto the position its predecessor held last frame, working from the tail forward. It
 * then moves only the head through MoveEffect, whose direction state turns at each corner.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;


public class CursorEffectManager : MonoBehaviour
{

    [ SerializeField ] private GameObject ProtoType;
    [ SerializeField ] private float Speed           = 2.0f;
    /// <summary>
    /// Number of clones made in Start; it also sets the alpha step, 1 / EffectMax.
    /// </summary>
    [ SerializeField ] private int EffectMax         = 0;

    private List<GameObject> EffectObject;
    private float MoveLimitTop;
    private float MoveLimitBottom;
    private float MoveLimitLeft;
    private float MoveLimitRight;
	/// <summary>
	/// Starts as Right, the enum's first value, so the head first runs along the top edge.
	/// </summary>
	private MoveType MoveDirection;

	/// <summary>
	/// 移動方向を管理するフラグ。
	/// </summary>
	private enum MoveType
	{
		Right,
		Down,
		Left,
		Up,
	}

	/// <summary>
	/// エフェクトの移動
	/// </summary>
	/// <param name="target"></param>
	private void MoveEffect( GameObject target )
    {

        Vector2 oldPosition = target.GetComponent< RectTransform >().anchoredPosition;

		// Each case steps Speed units and clamps any overshoot to the limit before turning, so
		// corners are hit exactly and the leftover distance is dropped. For example, with Speed 2
		// and MoveLimitRight 100, x 99 becomes 101, is clamped to 100, and the direction becomes
		// Down.
		switch( this.MoveDirection )
		{
			// 右に移動
			case MoveType.Right:
			{
				Vector2 newPosition = new Vector2( oldPosition.x + Speed , oldPosition.y );

                //移動限界チェック右
				if( newPosition.x > this.MoveLimitRight )
				{
					newPosition.x = this.MoveLimitRight;
					this.MoveDirection = MoveType.Down;
				}

				target.GetComponent< RectTransform >().anchoredPosition = newPosition;
				break;
			}

			// 下に移動
			case MoveType.Down:
			{
				Vector2 newPosition = new Vector2( oldPosition.x , oldPosition.y - Speed );

				//移動限界チェック下
				if( newPosition.y < this.MoveLimitBottom )
				{
					newPosition.y = this.MoveLimitBottom;
					this.MoveDirection = MoveType.Left;
				}

				target.GetComponent< RectTransform >().anchoredPosition = newPosition;
				break;
			}

			// 左に移動
			case MoveType.Left:
			{
				Vector2 newPosition = new Vector2( oldPosition.x - Speed , oldPosition.y );

				//移動限界チェック左
				if( newPosition.x < this.MoveLimitLeft )
				{
					newPosition.x = this.MoveLimitLeft;
					this.MoveDirection = MoveType.Up;
				}

				target.GetComponent< RectTransform >().anchoredPosition = newPosition;
				break;
			}

			// 上に移動
			case MoveType.Up:
			{
				Vector2 newPosition = new Vector2( oldPosition.x , oldPosition.y + Speed );

				//移動限界チェック上
				if( newPosition.y > this.MoveLimitTop )
				{
					newPosition.y = this.MoveLimitTop;
					this.MoveDirection = MoveType.Right;
				}

				target.GetComponent< RectTransform >().anchoredPosition = newPosition;
				break;
			}

			default:
			{
				break;
			}

		}
	}

    // 開始
    void Start()
    {

        //移動限界を求める
        Rect myRect             = GetComponentInParent< RectTransform >().rect;
        // The width is used as the inset on both axes, and the limits are inset by half of it on
        // every side. For example, a 400x300 parent and a 20-wide prototype give top 140, bottom
        // -140, left -190 and right 190.
        float cloneSize         = ProtoType.GetComponent< RectTransform >().rect.width;
        this.MoveLimitTop       = ( myRect.height / 2.0f ) - ( cloneSize / 2.0f );
        this.MoveLimitBottom    = -( myRect.height / 2.0f ) - ( -( cloneSize / 2.0f ) );
        this.MoveLimitLeft      = -( myRect.width / 2.0f ) + ( cloneSize / 2.0f );
        this.MoveLimitRight     = ( myRect.width / 2.0f ) - ( cloneSize / 2.0f );

        //エフェクト配列
        this.EffectObject = new List<GameObject>();

        //エフェクトの数だけ準備
        for( int i = 0; i < EffectMax; i++ )
        {

            GameObject clone = Clone( ProtoType );

            // 初期位置設定
            clone.GetComponent< RectTransform >().anchoredPosition = new Vector2( this.MoveLimitLeft , this.MoveLimitTop );

            // 透明度を連続して変更させる
            Color cloneCol      = clone.GetComponent< Image >().color;
            // Alpha rises with the loop index; for EffectMax 4 it is 0.25, 0.5, 0.75 and 1.0.
            // After the Reverse below, index 0 has alpha 1 and the tail has the faintest alpha.
            float alpha         = (float)( i + 1 ) / (float)this.EffectMax;
            clone.GetComponent< Image >().color = new Color( cloneCol.r , cloneCol.g , cloneCol.b , alpha );

            //リストに格納
            this.EffectObject.Add( clone );
        }

        //リストをひっくり返す
        this.EffectObject.Reverse();

        //プロトタイプを非表示
        ProtoType.SetActive( false );

    }


    // 更新
    void Update()
    {
        //エフェクトの移動
        for( int i = EffectMax - 1; 0 < i; i-- )
        {
            // The loop runs from the tail down to index 1, so each element copies its
            // predecessor's position before that predecessor is overwritten. This gives each clone
            // the spot the one ahead held one frame earlier.
            Vector2 oldPos = this.EffectObject[ i - 1 ].GetComponent< RectTransform >().anchoredPosition;
            this.EffectObject[ i ].GetComponent< RectTransform >().anchoredPosition = oldPos;

        }

        // 一番前のエフェクトのみ移動
        MoveEffect( this.EffectObject[ 0 ] );

    }


    // クローンで複製したものを返す
    public static GameObject Clone( GameObject go )
    {
        // SetParent keeps the world position by default, so the local position and scale are
        // copied again afterwards to match the source's local values under the same parent.
        GameObject ret = GameObject.Instantiate( go ) as GameObject;
        ret.transform.SetParent( go.transform.parent );
        ret.transform.localPosition = go.transform.localPosition;
        ret.transform.localScale    = go.transform.localScale;
        return ret;
    }


}
