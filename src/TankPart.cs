/*
 * Pooled debris piece: Reset restores its first child's starting local pose and restarts a
 * ten-second countdown. Update runs that countdown only while DestoryFlag is set and returns the
 * piece to its manager once it drops below zero.
 */
using UnityEngine;

public class TankPart : MonoBehaviour
{
    private const float disappearTime = 10f;

    private float time = 0.0f;

    private Vector3 pos;


    public bool DestoryFlag { get; set; }

    void Awake()
    {
        pos = transform.GetChild(0).localPosition;
    }

    public void Reset(TankPartsManager manager)
    {
        this.manager = manager;

        var tr = transform.GetChild(0);
        tr.localPosition = pos;
        tr.localRotation = Quaternion.identity;
        time = disappearTime;
    }
    // Use this for initialization
    void Start()
    {

    }

    private TankPartsManager manager;

    // Update is called once per frame
    void Update()
    {
        if (DestoryFlag)
        {

            time -= Time.deltaTime;

            if (time < 0f)
            {
                manager.DestroyPart(this);
            }
        }
    }
}
