using UnityEngine;
using ShootingEngine;

/// <summary>
/// レールを参照して移動するオブジェクト
/// </summary>
public class InterpObject : TimeObject
{
	/// <summary>
	/// 終了フレーム数の設定・取得（このクラスは終了フレーム数を設定できない）
	/// </summary>
	public override int TimeLength { get { return timeLength; } set { timeLength = value; } }

    // コンストラクタ
    public InterpObject()
    {
        // The setter is virtual; this class overrides it to write timeLength.
        TimeLength = 60;    // 終了フレーム数を設定
    }
}
