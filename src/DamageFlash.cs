/*
 * Swaps a renderer's materials to a flash set when damaged or made invulnerable. Damage blinks on
 * alternate frames for flashCount frames. A timed call holds the flash set until Update counts
 * flashTime down to zero. The materials captured in Start are shown the rest of the time.
 * OnMaterialChanged replaces them and cancels any flash.
 */
using UnityEngine;

public class DamageFlash : MonoBehaviour, IDamageEvent, IMutekiEvent, IMaterialChangedEvent {
    [SerializeField]
    private int flashCount = 1;
    [SerializeField]
    private Material[] flashMaterials;
    [SerializeField]
    private Material[] flashMaterials2;
    private Renderer targetRenderer;

    private Material[] normalMaterials;

    private int flashFrame;

    private float flashTime;

    private Material[] materials;

    public void Flash(float time = 0f, int index = 0) {
        if (time == 0f) {
            // With flashCount 3 at frame 100, flashFrame is 103, so c runs 3, 2, 1 over frames 100
            // to 102 and then stops blinking.
            flashFrame = Time.frameCount + flashCount;
        } else {
            flashTime = time;
        }

        // Index 0 picks the first flash set; any other index picks the second.
        materials = index == 0 ? flashMaterials : flashMaterials2;
    }

    public void OnDamage(float from, float to) {
        Flash();
    }

    public void OnMuteki(float time, int index) {
        Flash(time, index);
    }

    private void Awake() {
        targetRenderer = GetComponent<Renderer>(); 
    }

    private void Start() {
        normalMaterials = targetRenderer.materials; 
    }

    private void Update() {
        flashTime = Mathf.Max(0, flashTime - Time.deltaTime);
    }

    private void OnWillRenderObject() {
        var c = flashFrame - Time.frameCount;
        if (c > 0) {
            // Odd c shows the flash set and even c the normal set, which makes the object blink.
            targetRenderer.materials = ((c % 2) == 0) ? normalMaterials : materials;
        } else if (flashTime > 0) {
            targetRenderer.materials = materials;
        } else {
            targetRenderer.materials = normalMaterials;
        }
    }

    public void OnMaterialChanged(Material[] materials) {
        this.normalMaterials = materials;
        this.flashTime = 0;
        this.flashFrame = 0;
    }
}
