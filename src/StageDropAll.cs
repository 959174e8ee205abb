/*
 * Drops the whole stage as soon as it starts. It hides the listed objects, moves every manual
 * pillar and part onto the ignore-raycast layer, breaks or drops each one, and shakes the mission
 * camera. Once 3.5 seconds of its own time have passed, it deactivates the pillars and parts.
 */
using UnityEngine;

public class StageDropAll : MonoBehaviour {

    /// <summary>自動/手動に関わらず落下する前に必ず非アクティブにする石柱</summary>
    [SerializeField] private GameObject[] inactiveObjects;
    /// <summary>手動で落下する石柱</summary>
    [SerializeField] private StageDropPartPillar[] dropPillers;
    /// <summary>手動で落下する石柱付きパーツ</summary>
    [SerializeField] private StageDropPart[] dropParts;

    private float time;

    private void Start() {
        foreach (var go in inactiveObjects) {
            go.SetActive(false);
        }
        foreach (var pillar in dropPillers) {
            // Enabling comes first because StageDropPartPillar.Break does nothing on a disabled
            // component.
            pillar.enabled = true;
            // The layer is applied to every child before the break, so falling pieces stop taking
            // raycasts.
            SetLayer(pillar.transform, CollisionUtil.IgnoreRaycastLayer);
            pillar.Break();
        }
        foreach (var part in dropParts) {
            part.enabled = true;
            SetLayer(part.transform, CollisionUtil.IgnoreRaycastLayer);
            part.Drop();
        }

        var camera = UiUtil.FindComponent<ShootingEngine.CameraObject>("MissionCommon:EnemyTimeManager/Camera");
        camera.ShakeCamera(2.0f, Vector3.one * 5);
    }

    private void Update() {
        time += Time.deltaTime;
        // DeactiveAll runs on every frame after the limit. Later SetActive(false) calls change
        // nothing.
        if (time >= 3.5f) {
            DeactiveAll();
        }
    }

    private void SetLayer(Transform t, int layer) {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; ++i) {
            SetLayer(t.GetChild(i), layer);
        }
    }

    /// <summary>
    /// フェードアウト時に呼び、落下した石柱を非アクティブにしてパフォーマンスを高める
    /// </summary>
    public void DeactiveAll() {
        foreach (var pillar in dropPillers) {
            pillar.gameObject.SetActive(false);
        }
        foreach (var part in dropParts) {
            part.gameObject.SetActive(false);
        }
    }
}
