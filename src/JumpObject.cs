using UnityEngine;
using ShootingEngine;

/// <summary>
/// ジャンプをするオブジェクト
/// </summary>
public class JumpObject : TimeObject
{
	/// <summary>
	/// 終了フレーム数の設定・取得（このクラスは終了フレーム数を設定できない）
	/// </summary>
	public override int TimeLength { get { return timeLength; } set { timeLength = value; } }

    // コンストラクタ
    public JumpObject()
    {
        // Default length of 60 frames, set through the overridden property.
        TimeLength = 60;    // 終了フレーム数を設定
    }
}
