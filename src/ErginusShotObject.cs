using UnityEngine;
using ShootingEngine;

/// <summary>
/// タイムラインのコマンドオブジェクト[エリニュス]
/// </summary>
public class ErginusShotObject : CommandObject
{
    /// <summary>角番号</summary>
    [SerializeField]
    private int hornNo;
    /// <summary>角番号の取得・設定</summary>
    public int HornNo { get { return hornNo; } set { hornNo = value; } }

    /// <summary>射撃ID</summary>
    [SerializeField]
    private int shotID = 610;
    /// <summary>射撃IDの取得・設定</summary>
    public int ShotID { get { return shotID; } set { shotID = value; } }

    /// <summary>
    /// コマンド実行
    /// </summary>
    /// <param name="tm">時間管理</param>
    /// <param name="tlo">タイムラインのオブジェクト</param>
    /// <param name="time">時間</param>
    public override void Do(TimeManager tm, TimeLineObject tlo, int time)
    {
        // Always targets child 0 of the TimeManager, whatever tlo is, and that child must carry an
        // ErginusObject or a null reference is thrown.
        tm.transform.GetChild(0).GetComponent<ErginusObject>().Shot(hornNo, shotID);
    }
}
