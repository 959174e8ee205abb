/*
 * Pooled debris piece that, while DestoryFlag is set, counts down from ten seconds after each
 * Reset. It returns itself to its manager once time runs out or its child renderer stops being
 * visible.
 */
using UnityEngine;

public class RangerPart : MonoBehaviour
{
    public bool DestoryFlag { get; set; }
    private const float disappearTime = 10.0f;
    private float time = 0;
    private Vector3 pos;
    private RangerPartsManager manager;

    void Awake()
    {
        // Saves the first child's starting offset once, so Reset can undo physics drift.
        pos = transform.GetChild(0).localPosition;
    }

    public void Reset(RangerPartsManager manager)
    {
        this.manager = manager;
        var pa = transform.GetChild(0);
        pa.localPosition = pos;
        pa.localRotation = Quaternion.identity;
        time = disappearTime;
    }

    void Update()
    {
        if (DestoryFlag)
        {
            time -= Time.deltaTime;
            if (time < 0 || !GetComponentInChildren<Renderer>().isVisible)
            {
                manager.DestroyPart(this);
            }
        }
    }
}
