/*
 * Timeline point whose FieldRelative override is backed by a serialized flag that defaults to
 * true.
 */
using UnityEngine;
using ShootingEngine;

public class FlyingPointObject : PointObject
{
    /// <summary>移動位置で回転するか</summary>
    [SerializeField]
    private bool fieldRelative = true;
    /// <summary>移動位置で回転するかの取得・設定</summary>
    public override bool FieldRelative { get { return fieldRelative; } set { fieldRelative = value; } }
}
