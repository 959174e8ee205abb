/*
 * Timeline span during which the viewer turns toward a named target, with a 60-frame length set in
 * the constructor. GetWeight gives the blend strength, rising over InFrames, holding at 1 and
 * falling over OutFrames. GetFieldOfView substitutes the caller's default when no angle is set.
 */
using UnityEngine;
using ShootingEngine;

/// <summary>
/// オブジェクトを見るフェードイン・アウトをするオブジェクト
/// </summary>
public class LookAtObject : TimeObject
{
    /// <summary>視聴者の指定対象を見るまでにかかるフレーム数</summary>
    [SerializeField]
    private int inFrames = 20;
    /// <summary>視聴者の指定対象を見るまでにかかるフレーム数の取得・設定</summary>
    public int InFrames { get { return inFrames; } set { inFrames = value; } }

    /// <summary>視聴者の指定対象を見るのを止める前にかかるフレーム数</summary>
    [SerializeField]
    private int outFrames = 20;
    /// <summary>視聴者の指定対象を見るのを止める前にかかるフレーム数の取得・設定</summary>
    public int OutFrames { get { return outFrames; } set { outFrames = value; } }

    /// <summary>視聴対象の名前</summary>
    [SerializeField]
    private string targetName;
    /// <summary>視聴対象の名前の取得・設定</summary>
    public string TargetName { get { return targetName; } set { targetName = value; } }

    /// <summary>視野角</summary>
    [SerializeField]
    private float fieldOfView;
    /// <summary>視野角の取得・設定</summary>
    public float FieldOfView { get { return fieldOfView; } set { fieldOfView = value; } }

	/// <summary>
	/// 終了フレーム数の設定・取得（このオブジェクトは終了フレーム数を設定できない）
	/// </summary>
	public override int TimeLength { get { return timeLength; } set { timeLength = value; } }

    // コンストラクタ
    public LookAtObject()
    {
        TimeLength = 60;    // 終了フレーム数を設定
    }

    /// <summary>
    /// 強さの取得
    /// </summary>
    /// <param name="localTime">再生中の時刻</param>
    /// <returns></returns>
    public float GetWeight(int localTime)
    {
        // Weight is computed relative to the start; times outside StartTime to StartTime +
        // TimeLength are not clamped and give values below 0, such as -0.25 five frames before the
        // start with InFrames 20.
        localTime -= StartTime; // 開始時刻で引く

        float weight = 1.0f;    // 強さ

        // Example with StartTime 100, InFrames 20, OutFrames 20 and TimeLength 60: time 110 gives
        // 10/20 = 0.5, time 125 gives 1, and time 150 is past 40 so gives 1 − 10/20 = 0.5.
        if (localTime < InFrames)    // 見る指定かける時
        {
            weight = (float)localTime / (float)InFrames;
        }
        else if (localTime > TimeLength - OutFrames)  // 見るのを止める時
        {
            weight = 1.0f - (float)(localTime - (TimeLength - OutFrames)) / (float)OutFrames;
        }

        return weight;   // 強さを返す
    }

    /// <summary>
    /// 視野角の取得
    /// </summary>
    /// <param name="defaultFov">基本の視野角</param>
    /// <returns></returns>
    public float GetFieldOfView(float defaultFov)
    {
        // デフォルトを返すか、指定視野角を返すか
        if (fieldOfView == 0) return defaultFov;
        else return fieldOfView;
    }
}
