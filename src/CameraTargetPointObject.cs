using UnityEngine;
using ShootingEngine;

/// <summary>
/// 観察者の移動先をまとめたクラス
/// </summary>
public class CameraTargetPointObject : PointObject
{

}
