/*
 * Places the active children of this object evenly around a circle of a set radius on the
 * horizontal XZ plane, centred on the object's own world position. Placement runs from the context
 * menu and from OnValidate, so children move as soon as the radius is edited in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 指定した円周上にTransformを配置するクラス
/// </summary>
public class CircleDeployer : MonoBehaviour
{
    /// <summary>
    /// 円の半径
    /// </summary>
    [SerializeField] private float _radius;
 
    private void Awake()
    {
    }

    /// <summary>
    /// Unity calls this in the editor whenever a serialized value such as the radius changes, so
    /// the layout follows the edit at once.
    /// </summary>
    private void OnValidate()
    {
        Deploy();
    }
 
    /// <summary>
    /// 円周上に配置する
    /// 開始時とエディター表示中に子オブジェクトの数や有効、無効が変更されたら
    /// 実行すれば常に円上に位置を調整する
    /// </summary>
    [ContextMenu("Deploy")]
    public void Deploy()
    {
        // 有効な子オブジェクトのトランスフォーム
        var children = new List<GameObject>();
        foreach(Transform n in this.transform)
        {
            // Only activeSelf is checked, so inactive children keep their positions and do not
            // take up a slot on the circle.
            if(n.gameObject.activeSelf)
                children.Add(n.gameObject);
        }
 
        // 1つあたりの角度を求める
        var rad = 360f / children.Count;
        // With four active children the step is 90 degrees, so they sit at 0, 90, 180 and 270
        // degrees. With none, the loop does not run.
        for (var i = 0; i < children.Count; ++i)
        {
            Vector3 pos = this.transform.position;
            var angleRad = rad * i * Mathf.Deg2Rad;
            pos.x += _radius * Mathf.Cos(angleRad);
            // Only x and z are offset, so each child takes the height of this object's position.
            pos.z += _radius * Mathf.Sin(angleRad);
 
            children[i].transform.position = pos;
        }
    }
}
