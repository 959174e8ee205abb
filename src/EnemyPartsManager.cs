/*
 * Pools debris pieces and throws a random set of them. Each entry in parts gets its own object
 * pool, and partsList names groups of pool indices. CreateParts picks one group at random, takes
 * one piece from each listed pool, places it at the given pose, optionally changes its material
 * and launches its rigidbody. Init, run from Start, must come before CreateParts or DestroyPart.
 */
using UnityEngine;

/// <summary>
/// Holds indices into parts; a repeated index takes two pieces from the same pool.
/// </summary>
[System.Serializable]
public class PartList {
    public int[] partNo;
}
public class EnemyPartsManager : MonoBehaviour {
    [SerializeField]
    private Transform[] parts;
    [SerializeField]
    private PartList[] partsList;
    private ActiveObjectManager<EnemyPart>[] objectManagers;

    /// <summary>
    /// Speed cap applied before the multiplier and 1.25 factor.
    /// </summary>
    private const float maxVelocity = 25;
    public void Init() {
        objectManagers = new ActiveObjectManager<EnemyPart>[parts.Length];
        for (int i = 0; i < parts.Length; i++) {
            objectManagers[i] = new ActiveObjectManager<EnemyPart>();
            objectManagers[i].Init(parts[i]);
        }
    }

    void Start() {
        Init();
    }

    /// <summary>
    /// パーツを破棄する
    /// </summary>
    /// <param name="part"></param>
    public void DestroyPart(EnemyPart part) {
        // The part is handed to each pool's DestroyObject in turn.
        foreach (var e in objectManagers) {
            e.DestroyObject(part);
        }
    }

    /// <summary>
    /// 位置とパーティクルが発射される方向からパーツを生成する
    /// </summary>
    /// <param name="position"></param>
    /// <param name="force"></param>
    public void CreateParts(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 force, Material material, float multiplier = 1, float cameraVibration = 0) {
        var no = Random.Range(0, partsList.Length);
        EnemyPart[] ps = new EnemyPart[partsList[no].partNo.Length];
        for (int j = 0; j < partsList[no].partNo.Length; j++) {
            ps[j] = objectManagers[partsList[no].partNo[j]].FetchObject();
        }
        foreach (var p in ps) {
            // A null fetch from a pool is skipped.
            if (p != null) {
                p.Reset(this, cameraVibration);
                p.transform.position = position;
                p.transform.rotation = rotation;
                p.transform.localScale = scale;
                // The first child's rotation is cleared, because the pool may hand back a piece its
                // last use turned; Reset has put its offset back.
                p.transform.GetChild(0).localRotation = Quaternion.identity;
                if (material != null && p.DoNotChangeMaterial==false) {
                    p.GetComponentInChildren<Renderer>().material = material;
                }
                var rigidbody = p.GetComponentInChildren<Rigidbody>();
                // Force plus 5 to 10 along the rotated up axis, capped at 25: force (0,20,0) with
                // a roll of 8 gives 28, capped to 25, then ×1.25 at multiplier 1 gives 31.25.
                var z = force + rotation * Vector3.up * (Random.Range(5.0f, 10.0f));
                if (z.magnitude > maxVelocity) {
                    z = z.normalized * maxVelocity;
                }
                rigidbody.velocity = z * multiplier * 1.25f;
                rigidbody.angularVelocity = new Vector3(Random.Range(-45.0f, 45.0f), Random.Range(-45.0f, 45.0f), 0) * multiplier * 1.5f;
            }
        }
    }
}
