using UnityEngine;
using ShootingEngine;

/// <summary>
/// カメラの情報をまとめたクラス
/// </summary>
public class CameraPointObject : PointObject
{
    /// <summary>カメラの位置を参照にするか</summary>
    [SerializeField]
    private bool targetPositionEnabled = true;
    /// <summary>
    /// カメラの位置を参照にするかの取得・設定
    /// </summary>
    public bool TargetPositionEnabled { get { return targetPositionEnabled; } set { targetPositionEnabled = value; } }

    /// <summary>カメラの位置</summary>
    [SerializeField]
    private Vector3 targetPosition;
    /// <summary>
    /// カメラ位置の取得・設定
    /// </summary>
    public Vector3 TargetPosition { get { return targetPosition; } set { targetPosition = value; } }

    /// <summary>視野角</summary>
    [SerializeField]
    private float fieldOfView;
    /// <summary>
    /// 視野角の取得・設定
    /// </summary>
    public float FieldOfView { get { return fieldOfView; } set { fieldOfView = value; } }
}
