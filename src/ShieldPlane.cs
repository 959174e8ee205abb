/*
 * Treats a shield as a horizontal plane through the child transform and answers ray queries
 * against it. RayHit gives the crossing's distance from the child, and IsInsideCircle tests that
 * distance against a radius. GetPoint returns the crossing point and GetSide tells a point's side.
 * Update, RayHit and IsInsideCircle rebuild the plane, while GetPoint and GetSide use the last one
 * built.
 */
using UnityEngine;

public class ShieldPlane : MonoBehaviour
{
    [SerializeField]
    ParticleSystem ps;
    [SerializeField]
    private Plane p;
    [SerializeField]
    private GameObject parent;

    public GameObject Parent
    {
        get { return parent; }
    }
    [SerializeField]
    private Transform child;
    
    /// <summary>
    /// Collider radius times x scale, so it assumes uniform scale.
    /// </summary>
    public float radius
    {
        get
        {
            return transform.localScale.x * GetComponent<SphereCollider>().radius;
        }
    }

    private void Update()
    {
        p = new Plane(Vector3.up, child.position);
        GetComponent<SphereCollider>().center = Vector3.zero;
    }

    public float RayHit(Ray ray, out float enter)
    {
        p = new Plane(Vector3.up, child.position);
        if (p.Raycast(ray, out enter))
        {
            var pos = ray.GetPoint(enter);
            var rayDistance = Vector3.Distance(child.position, pos);
            return rayDistance;
        }

        // A ray that misses the plane also returns 0.
        return 0;
    }

    public bool IsInsideCircle(Ray ray, float radius)
    {
        p = new Plane(Vector3.up, child.position);
        float enter;
        if (p.Raycast(ray, out enter))
        {

            var pos = ray.GetPoint(enter);
            var rayDistance = Vector3.Distance(child.position, pos);
            return (rayDistance <= radius);
        }
        return false;
    }

    public Vector3 GetPoint(Ray ray)
    {
        float enter;
        if(p.Raycast(ray, out enter))
        {
            return ray.GetPoint(enter);
        }
        return Vector3.zero;
    }

    public bool GetSide(Vector3 pos)
    {
        return p.GetSide(pos);
    }

    public void Hit(Vector3 position,Vector3 normal)
    {
        // Moves the effect to the hit point and aims it along the normal before emitting 10
        // particles.
        ps.transform.position = position;
        ps.transform.rotation = Quaternion.LookRotation(normal);
        ps.transform.localScale = Vector3.one;
        ps.Emit(10);
    }
}
