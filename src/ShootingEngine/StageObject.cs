using UnityEngine;

namespace ShootingEngine
{
    /// <summary>
    /// ステージオブジェクト
    /// </summary>
    [DisallowMultipleComponent]
    public class StageObject : MoveObject
    {
    }
}
