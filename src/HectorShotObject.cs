/*
 * Shot point whose Type setter also presets timing: choosing Both sets timeLength to 450 frames
 * and EmitTime to 50, while other types leave both unchanged.
 */
using UnityEngine;
using ShootingEngine;

/// <summary>
/// タイムラインのコマンドオブジェクト[ホルファスのショット]
/// </summary>
public class HectorShotObject : ShotPointObject
{
    /// <summary>ショットの種類</summary>
    [SerializeField]
    private ShotPointType type;
    /// <summary>ショットの種類の取得・設定</summary>
    public ShotPointType Type
    {
        get { return type; }
        set
        {
            type = value;

            // 種類による設定
            if (type == ShotPointType.Both)
            {
                timeLength = 450;
                EmitTime = 50;
            }
        }
    }
}
