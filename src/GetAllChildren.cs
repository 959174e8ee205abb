/*
 * Extension that collects every descendant of a GameObject, excluding the object itself, in
 * depth-first order: each child is added before its own children are walked.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GetAllChildren
{
    public static List<GameObject> GetAll(this GameObject obj)
    {
        List<GameObject> allChildren = new List<GameObject>();
        GetChildren(obj, ref allChildren);
        return allChildren;
    }

    public static void GetChildren (GameObject obj, ref List<GameObject> allChildren)
    {
        // GetComponentInChildren checks the object itself first, so this is obj's own Transform.
        Transform children = obj.GetComponentInChildren<Transform>();
        if (children.childCount == 0)
            return;

        foreach (Transform child in children)
        {
            allChildren.Add(child.gameObject);
            GetChildren(child.gameObject, ref allChildren);
        }
    }
}
