/*
 * Spaces this object's active children evenly around a horizontal circle centred on its own
 * position, then redraws the sibling Line. The radius comes from the nearest SphereCollider on
 * this object or a parent. Deploy runs after every inspector edit while the object is active, and
 * can also be run from the context menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleDeployer1 : MonoBehaviour
{
    [SerializeField]
    private int childCount;

    /// <summary>
    /// Radius is the collider radius times its x scale, so radius 0.5 at scale 4 gives 2. An
    /// inactive collider object gives -1, which puts each child 1 unit away on the opposite side.
    /// </summary>
    private float _radius {
        get{
            if (GetComponentInParent<SphereCollider>().gameObject.activeInHierarchy)
            {
                return GetComponentInParent<SphereCollider>().transform.localScale.x * GetComponentInParent<SphereCollider>().radius;
            }
            else
            {
                return -1;
            }
        }
    }

    void Awake()
    {
    }

    [ContextMenu("CreateChild")]
    private void CreateChild()
    {
        for (int i = 0; i < childCount; i++)
        {
            var obj = new GameObject();
            obj.name = i.ToString();
            obj.transform.parent = transform;
        }
    }

    private void OnValidate()
    {
        if (gameObject.activeInHierarchy)
        {
            Deploy();
        }
    }

    [ContextMenu("Deploy")]
    public void Deploy()
    {
        List<GameObject> child = new List<GameObject>();

        foreach (Transform x in transform)
        {
            if (x.gameObject.activeSelf)
            {
                child.Add(x.gameObject);
            }
        }
        // Angle step in degrees: four active children give 90, placing them at 0, 90, 180 and 270.
        var space = 360f / child.Count;
        for (int i = 0; i < child.Count; i++)
        {
            var pos = transform.position;
            var t = space * i * Mathf.Deg2Rad;
            pos.x += _radius * Mathf.Cos(t);
            pos.z += _radius * Mathf.Sin(t);
            child[i].transform.position = pos;
        }
        GetComponent<Line>().View();
    }
}
