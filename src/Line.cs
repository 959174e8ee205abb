/*
 * Copies the local positions of this object's children, in hierarchy order, into the assigned
 * LineRenderer on every render callback.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    [SerializeField]
    LineRenderer line;

    void OnRenderObject()
    {
        View();
    }

    [ContextMenu("View")]
    public void View()
    {
        line.positionCount = transform.childCount;
        for (int i = 0; i < transform.childCount; i++)
        {
            line.SetPosition(i, transform.GetChild(i).transform.localPosition);
        }
    }
}
