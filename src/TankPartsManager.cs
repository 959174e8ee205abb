/*
 * Pools tank debris. Start creates one ActiveObjectManager for each prefab in parts, and
 * CreateParts fetches pieces and launches them from the tank's pose.
 */
using UnityEngine;
using System;

public class TankPartsManager : MonoBehaviour
{
    [SerializeField]
    private Transform[] parts;

    [SerializeField]
    private PartList[] partsList;

    private ActiveObjectManager<TankPart>[] objectManagers;

    private const float maxVelocity = 25;

    // Use this for initialization
    void Start()
    {
        objectManagers = new ActiveObjectManager<TankPart>[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            objectManagers[i] = new ActiveObjectManager<TankPart>();
            objectManagers[i].Init(parts[i], null);
        }
    }

    public void DestroyPart(TankPart part)
    {
        foreach (var item in objectManagers)
        {
            // A piece does not record which pool it came from, so it is offered to every pool.
            item.DestroyObject(part);
        }
    }

    public void CreateParts(Vector3 position, Quaternion rotation, Vector3 force, Material material, bool destroyFlag)
    {
        int partNo = 0;
        // Only partsList[0] is used; each number in its partNo indexes parts and objectManagers.
        var obj = new TankPart[partsList[partNo].partNo.Length];
        for (int i = 0; i < partsList[partNo].partNo.Length; i++)
        {
            obj[i] = objectManagers[partsList[partNo].partNo[i]].FetchObject();
        }
        foreach (var item in obj)
        {
            // Null entries from FetchObject are skipped.
            if (item != null)
            {
                item.Reset(this);
                item.DestoryFlag = destroyFlag;
                item.transform.position = position;
                item.transform.rotation = rotation;
                if (material != null)
                {
                    item.GetComponentInChildren<Renderer>().material = material;
                }
                var rb = item.GetComponentInChildren<Rigidbody>();
                // The tank's local up is added to the force, and the result is capped at 25; for
                // example, (10, 20, 10) plus (0, 1, 0) has a length of about 25.3 and is scaled
                // down to 25.
                Vector3 force1 = force + rotation * Vector3.up;
                if (force1.magnitude > maxVelocity)
                {
                    force1 = force1.normalized * maxVelocity;
                }
                rb.velocity = force1;
                rb.angularVelocity = new Vector3(UnityEngine.Random.Range(-45f, 45f), UnityEngine.Random.Range(-45f, 45f), 0);

            }
        }
    }
}
