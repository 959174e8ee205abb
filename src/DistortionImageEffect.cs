/*
 * Full-screen image effect that gives distortionMap to the base class's material as _DistortionMap
 * and blits the camera image through that material.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Displacement/Distortion")]
public class DistortionImageEffect : ImageEffectBase {

    public Texture distortionMap;

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        material.SetTexture("_DistortionMap", distortionMap);
        Graphics.Blit(source, destination, material);
    }

}
