using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// When enabled, fills nomalShotObj with its child GameObjects, but only if the list is empty, so
/// entries already present are kept. WDShot toggles entry 0 for the laser.
/// </summary>
public class WDNomalShotManager : MonoBehaviour {
    public List<GameObject> nomalShotObj = new List<GameObject>();
	
    private void OnEnable()
    {
        Initialize();
    }
    
    public void Initialize()
    {
        if (nomalShotObj.Count == 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                nomalShotObj.Add(transform.GetChild(i).gameObject);
                }
            }
    }
}
