/*
 * Hides every other root object of its own scene when a static flag is set, remembering them so
 * SetActiveAll can show them again later. The list and counter are static, so objects hidden in
 * several scenes build up until SetActiveAll runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The very early execution order lets Start hide the scene before most other scripts' Start runs.
/// </summary>
[DefaultExecutionOrder(-1000)]
public class Inactivator : MonoBehaviour {

    static bool inactivate = false;
    static int inactivateCount = 0;
    static List<GameObject> inactiveObjects = new List<GameObject>();

    public Inactivator() {
    }

    public static bool Inactivate
    {
        set
        {
            inactivate = value;
        }
    }

    public static int InactivateCount {
        get {
            return inactivateCount;
        }
        set {
            inactivateCount = value;
        }
    }

    void Start() {
        if(inactivate) {
            var rootObjects = gameObject.scene.GetRootGameObjects();
            foreach(var rootObject in rootObjects) {
                if (rootObject == gameObject) {
                    continue;
                }
                // Only objects that were active get recorded, so SetActiveAll never turns on
                // anything that began hidden.
                if (rootObject.activeInHierarchy) {
                    rootObject.SetActive(false);
                    inactiveObjects.Add(rootObject);
                }
            }
            ++InactivateCount;
        }
    }

    public static void SetActiveAll() {
        Inactivate = false;

        foreach (var go in inactiveObjects) {
            // Objects destroyed since they were hidden compare equal to null in Unity and are
            // skipped.
            if(go != null) {
                go.SetActive(true);
            }
        }
        inactiveObjects = new List<GameObject>();
        InactivateCount = 0;
    }
}
