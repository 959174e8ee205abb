using UnityEngine;
using ShootingEngine;

/// <summary>
/// アニメーションの状態遷移を行うためのクラス
/// </summary>
public class MotionObject : PointObject
{
    /// <summary>アニメーションの状態の名前</summary>
    [SerializeField]
    private string stateName;
    /// <summary>アニメーションの状態の名前の取得・設定</summary>
    public string StateName { get { return stateName; } set { stateName = value; } }

    /// <summary>アニメーションの状態を遷移する時間</summary>
    [SerializeField]
    private float transitionDuration;
    /// <summary>アニメーションの状態を遷移する時間の取得・設定</summary>
    public float TransitionDuration { get { return transitionDuration; } set { transitionDuration = value; } }

    /// <summary>相対座標の取得・設定</summary>
    [SerializeField]
    private Vector3 localPosition;
    /// <summary>相対座標の取得・設定</summary>
    public Vector3 LocalPosition { get { return localPosition; } set { localPosition = value; } }

    /// <summary>相対角度の取得・設定</summary>
    [SerializeField]
    private Vector3 localRotation;
    /// <summary>相対角度の取得・設定</summary>
    public Vector3 LocalRotation { get { return localRotation; } set { localRotation = value; } }

	/// <summary>
	/// 終了フレーム数を設定できるかの取得（動作する物は設定できないようにしておく）
	/// </summary>
	public override int TimeLength { get { return timeLength; } set { timeLength = value; } }

    /// <summary>曲線の取得・設定</summary>
    [SerializeField]
    private AnimationCurve transformCurve;
    /// <summary>曲線の取得・設定</summary>
    public AnimationCurve TransformCurve { get { return transformCurve; } set { transformCurve = value; } }

    /// <summary>クレインのアニメーションパラメータ</summary>
    [SerializeField]
    private int param;
    /// <summary>クレインのアニメーションパラメータの取得・設定</summary>
    public int Param { get { return param; } set { param = value; } }
}
