using UnityEngine;
using ShootingEngine;

/// <summary>
/// Topの射撃コントロールのデータクラス
/// </summary>
public class MotherShipPartAttackControll : TimeObject
{
    /// <summary>
    /// 終了フレーム数の設定・取得
    /// </summary>
    public override int TimeLength { get { return timeLength; } set { timeLength = value; } }
}
