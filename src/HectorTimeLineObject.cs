using UnityEngine;
using ShootingEngine;

/// <summary>
/// ホルファスのデータクラス
/// </summary>
public class HectorTimeLineObject : TimeLineObject
{
    /// <summary>後ろ歩きか</summary>
    [SerializeField]
    private bool backWalk;
    /// <summary>後ろ歩きかの取得・設定</summary>
    public bool BackWalk { get { return backWalk; } set { backWalk = value; } }

    /// <summary>左手武器の種類</summary>
    [SerializeField]
    private HectorWeaponType leftWeaponType;
    /// <summary>左手武器の種類の取得・設定</summary>
    public HectorWeaponType LeftWeaponType { get { return leftWeaponType; } set { leftWeaponType = value; } }

    /// <summary>右手武器の種類</summary>
    [SerializeField]
    private HectorWeaponType rightWeaponType;
    /// <summary>右手武器の種類の取得・設定</summary>
    public HectorWeaponType RightWeaponType { get { return rightWeaponType; } set { rightWeaponType = value; } }
}
