using UnityEngine;
using Rewired;

public class RangerNomalShot : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem ps;

    private int moveSpeed = 50;

    // Start is called before the first frame update
    void Start()
    {
        // Starts at the parent's origin, the same as a reused shot.
        transform.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // Above 1.1 on viewport y means past the top edge with margin; the shot resets and
        // deactivates for reuse.
        if (Camera.main.WorldToViewportPoint(transform.position).y > 1.1f)
        {
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(false);
        }

        Move();
    }

    private void Move()
    {
        // Speed is frame-rate independent: 50 units per second along local forward.
        transform.localPosition += Vector3.forward * (Time.deltaTime * moveSpeed);
    }
}
