/*
 * Lets a canvas reset itself by deactivating each of its direct child objects when Init is called.
 */
using UnityEngine;

/// <summary>
/// キャンバスの状態を管理する
/// </summary>
public class CanvasManager : MonoBehaviour
{

    //自身の子オブジェクトを全て無効化する
    public void Init()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
