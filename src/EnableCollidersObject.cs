using UnityEngine;
using ShootingEngine;

/// <summary>
/// タイムラインのコマンドオブジェクト[コライダーの制御]
/// </summary>
public class EnableCollidersObject : CommandObject, ISkippable
{
    /// <summary>オブジェクトのインデックス</summary>
    [SerializeField]
    private int objectIndex;
    /// <summary>オブジェクトのインデックスの取得・設定</summary>
    public int ObjectIndex { get { return objectIndex; } set { objectIndex = value; } }

    /// <summary>コライダーを有効化するか</summary>
    [SerializeField]
    private bool enabled = true;
    /// <summary>コライダーを有効化するかの取得・設定</summary>
    public bool Enabled { get { return enabled; } set { enabled = value; } }

    /// <summary>
	/// コマンド実行
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">時間</param>
	public override void Do(TimeManager tm, TimeLineObject tlo, int time)
    {
        // objectIndex is used here, not tlo.ObjectIndex, so the child can differ from the timeline
        // object that owns this command. An out-of-range index throws.
        var C = tm.transform.GetChild(objectIndex).GetComponentsInChildren<Collider>();// コライダーの取得

        // Includes colliders on nested children; inactive children are not returned by
        // GetComponentsInChildren by default.
        foreach (var c in C)
        {
            c.enabled = enabled;    // 有効化する
        }
    }
    /// <summary>
    /// コマンドスキップ
    /// </summary>
    /// <param name="tm">時間管理</param>
    /// <param name="tlo">タイムラインのオブジェクト</param>
    /// <param name="time">再生中の時刻</param>
    public void Skip(TimeManager tm, TimeLineObject tlo, int time)
    {
        // Setting enabled is already instant, so skipping and running give the same result.
        Do(tm, tlo, time);
    }
}
