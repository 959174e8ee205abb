/*
 * Holds one ActiveObjectManager pool per prefab in parts, built in Start in the same order, so
 * Start must run before any call here. CreateParts takes one piece from each pool listed in the
 * first PartList entry. It resets each piece with this manager, then places, tints and launches
 * it. Pieces later call DestroyPart to go back.
 */
using UnityEngine;

public class RangerPartsManager : MonoBehaviour
{
    [SerializeField]
    private Transform[] parts;
    [SerializeField]
    private PartList[] partsList;
    private ActiveObjectManager<RangerPart>[] objectManagers;
    private const int maxVelocity = 300;

    void Start()
    {
        objectManagers = new ActiveObjectManager<RangerPart>[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            objectManagers[i] = new ActiveObjectManager<RangerPart>();
            objectManagers[i].Init(parts[i], null);
        }
    }

    public void DestroyPart(RangerPart part)
    {
        foreach (var x in objectManagers)
        {
            // The piece is handed to every pool, because it keeps no record of which pool it came
            // from.
            x.DestroyObject(part);
        }
    }

    public void CreateParts(Vector3 position, Quaternion rotation, Vector3 force, Material[] materials, bool destroyFlag, Vector3 angle)
    {
        int i = 0;
        RangerPart[] createParts = new RangerPart[partsList[i].partNo.Length];

        for (int f = 0; f < partsList[i].partNo.Length; f++)
        {
            createParts[f] = objectManagers[partsList[i].partNo[f]].FetchObject();
        }
        foreach (var x in createParts)
        {
            if (x == null)
            {
                continue;
            }
            x.Reset(this);
            x.DestoryFlag = destroyFlag;
            x.transform.position = position;
            x.transform.rotation = rotation;

            x.GetComponentInChildren<Renderer>().materials = materials;

            // Velocity is the force plus the rotation's up vector, or points from the piece to the
            // main camera when questFlag is set. Either way it is capped at 300, so a 600-long
            // vector is halved.
            var vel = force + rotation * Vector3.up;
            if (QuestSelectMenuViewModel.questFlag)
            {
                vel = Camera.main.transform.position - x.transform.position;
            }

            if (vel.magnitude > maxVelocity)
            {
                vel = vel.normalized * maxVelocity;
            }


            var r = x.GetComponentsInChildren<Rigidbody>();
            foreach (var rx in r)
            {
                rx.velocity = vel;
                rx.angularVelocity = angle;
            }
        }
    }
}
