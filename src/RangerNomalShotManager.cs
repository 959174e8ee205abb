/*
 * Collects this object's direct children into nomalShotObj on Awake; another Initialize call
 * appends them again, since the list is never cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangerNomalShotManager : MonoBehaviour
{
    public List<GameObject> nomalShotObj = new List<GameObject>();

    void Awake()
    {        
        Initialize();
    }

    public void Initialize()
    {   


        //子を取得したリストとして扱う
        for(int i = 0;i < this.transform.childCount; i++)
        {
            nomalShotObj.Add(this.transform.GetChild(i).gameObject);
        }
    }
}
