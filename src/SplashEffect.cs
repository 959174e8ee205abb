/*
 * Each frame, casts a ray straight down onto water or stage and emits water or dust particles
 * where it lands, scaled smaller the deeper the surface lies. In rapier mode with a LineRenderer,
 * the probe starts above the line's second point instead of this object. Rapier emission is also
 * throttled to the frame rate through a timer shared by every instance.
 */
using UnityEngine;

public class SplashEffect : MonoBehaviour {
    [SerializeField]
    ParticleSystem water;
    [SerializeField]
    ParticleSystem dust;
    [SerializeField]
    bool rapier = false;
    [SerializeField]
    float maxDistance = 30;
    [SerializeField]
    int emitCount = 1;
    LineRenderer lineRenderer;
    /// <summary>
    /// Static, so the throttle is shared by all rapier instances: at 60 fps, at most one rapier
    /// emission happens per 1/60 s of real time in total.
    /// </summary>
    static float nextTime = 0;
    // Use this for initialization
    void Start() {
        lineRenderer = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update() {
        Vector3 position = this.transform.position;
        if (lineRenderer != null && rapier) {

            if (nextTime > Time.realtimeSinceStartup) return; // ParticleSystemが消えてしまうのでパーティクルが発生しない場合は何も処理しないようにしています
            nextTime = Time.realtimeSinceStartup + 1f / ShootingEngine.TimeManager.Fps;

            position = this.transform.localToWorldMatrix.MultiplyPoint(lineRenderer.GetPosition(1));
            // Starting half of maxDistance above the beam end lets the ray find surfaces from 15
            // units above to 15 units below it with the default of 30.
            position += Vector3.up * maxDistance / 2;
        }
        RaycastHit hit;
        // The first water or stage collider wins, so a stage surface not tagged Dust that lies
        // above water yields no particles.
        if (Physics.Raycast(position, Vector3.down, out hit, maxDistance, CollisionUtil.WaterMask | CollisionUtil.StageMask)) {
            ParticleSystem ps = null;
            if (hit.collider.gameObject.layer == CollisionUtil.WaterLayer) {
                ps = water;
            } else if (hit.collider.gameObject.tag == "Dust") {
                ps = dust;
            }
            if (ps != null) {

                if (rapier) {
                    ps.transform.localScale = Vector3.one; // particle scaleが 0になってバグる対策です。0では表示されないので仕方ない
                } else {
                    // Scale falls linearly with depth: with maxDistance 30, a hit 12 units below
                    // gives 1 - 12/30 = 0.6.
                    ps.transform.localScale = Vector3.one * (1f - (hit.distance / maxDistance));
                }
                ps.transform.position = hit.point;
                // Rotating -90° about X turns the system's forward axis to world up.
                ps.transform.rotation = Quaternion.Euler(-90, 0, 0);
                ps.Emit(emitCount);
            }
        }
    }
}
