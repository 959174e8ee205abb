/*
 * Draws the WD's laser beam each frame with a LineRenderer and sprays particles where it hits.
 * While activeFlag is off, both line points collapse to zero. While it is on, a raycast of 50
 * units along transform.up is tested against the Enemy and Stage layers. The line ends at the hit
 * point converted into the parent's local space, or 20 units up when nothing is hit, and each hit
 * emits particles.
 */
using UnityEngine;

public class WDIrradiationLazerShot : MonoBehaviour
{
    [SerializeField] private ParticleSystem ps;

    /// <summary>
    /// Fetched in Start from the same GameObject, so Update relies on the component being present.
    /// </summary>
    private LineRenderer line;

    /// <summary>
    /// Set by WDObject when a laser point fires, and cleared in its OnDisable.
    /// </summary>
    public bool           activeFlag;
    
    private void Start()
    {
        line = GetComponent<LineRenderer>();
    }

    private void Update()
    {
        Ray();
    }
    private void Ray()
    {
        if (!activeFlag)
        {
            line.SetPosition(0, Vector3.zero);
            line.SetPosition(1, Vector3.zero);
            return;
        }
        line.SetPosition(0, transform.localPosition);
        RaycastHit hit;
        int mask = LayerMask.GetMask("Enemy", "Stage");
        bool ishit = Physics.Raycast(transform.position, transform.up, out hit, 50, mask);
        if (ishit)
        {
            // The hit point is converted into the parent's space to match the local start point
            // set above.
            line.SetPosition(1, transform.parent.worldToLocalMatrix.MultiplyPoint(hit.point));
            Hit(hit.point, hit.normal);
        }
        else
        {
            line.SetPosition(1, transform.localPosition + Vector3.up * 20f);
        }
    }

    private void Hit(Vector3 pos, Vector3 normal)
    {
        Debug.DrawLine(pos, pos + normal * 5.0f, Color.blue);

        // Emission uses EmitParams positions, so the system transform is reset to the origin
        // first.
        ps.transform.position = Vector3.zero;
        ps.transform.rotation = Quaternion.identity;
        var param = new ParticleSystem.EmitParams();
        // Particles face into the surface, with a random roll around their forward axis.
        Quaternion rotation = Quaternion.LookRotation(-normal);
        Quaternion rot = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward);
        rotation *= rot;
        param.rotation3D = rotation.eulerAngles;
        param.position = pos;
        // Five particles are emitted for every frame the beam hits something.
        ps.Emit(param, 5);    
    }
}
