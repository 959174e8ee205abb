using UnityEngine;

using ShootingEngine;

/// <summary>
/// マザーシップのスホット
/// </summary>
public class MotherShipPartShot : TimeObject
{
    /// <summary>
    /// 終了フレーム数の設定・取得
    /// </summary>
    public override int TimeLength { get { return timeLength; } set { timeLength = value; } }

    /// <summary>射撃開始時間</summary>
    [SerializeField]
    private int emitTime;
    /// <summary>射撃開始時間の取得・設定</summary>
    public override int EmitTime { get { return emitTime; } set { emitTime = value; } }

    /// <summary>射撃ID</summary>
    [SerializeField]
    private int shottId;
    /// <summary>射撃IDの取得・設定</summary>
    public int ShottId { get { return shottId; } set { shottId = value; } }

    //射撃ポイントインデックス
    [SerializeField]
    private int shotPointIndex;
    /// <summary>射撃ポイントインデックスの取得・設定</summary>
    public int ShotPointIndex { get { return shotPointIndex; } set { shotPointIndex = value; } }
}
