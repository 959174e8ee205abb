// Stand-in for the CameraFade helper (headless): a full-screen colour overlay that fades over time and calls back.
using System;
using UnityEngine;

/// <summary>
/// While a fade runs, a GameObject named "CameraFade" carries it. It waits the delay, then fades over
/// the duration in scaled time, calls back, and removes itself (and so its overlay) unless the callback
/// started a new fade. A new fade replaces a running one.
/// </summary>
public class CameraFade : MonoBehaviour
{
    static CameraFade instance;
    Color color;
    bool fadeIn;
    float duration, delay, time;
    Action onFinish;
    int generation;

    /// <summary>The overlay colour now drawn over the screen (alpha 0 = nothing visible).</summary>
    public Color CurrentColor { get; private set; }

    /// <summary>isFadeIn: from the colour to clear; otherwise from clear to the colour.</summary>
    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay = 0f, Action OnFadeFinish = null)
    {
        if (instance == null) instance = new GameObject("CameraFade").AddComponent<CameraFade>();
        var f = instance;
        f.generation++;
        f.color = newScreenOverlayColor; f.fadeIn = isFadeIn;
        f.duration = Mathf.Max(0f, fadeDuration); f.delay = Mathf.Max(0f, fadeDelay); f.time = 0f;
        f.onFinish = OnFadeFinish;
        f.CurrentColor = f.At(0f);
    }

    Color At(float k) => new Color(color.r, color.g, color.b, color.a * (fadeIn ? 1f - k : k));

    void Update()
    {
        time += Time.deltaTime;
        if (time < delay) return;
        bool done = time - delay >= duration - 1e-5f;
        CurrentColor = At(done ? 1f : (time - delay) / duration);
        if (!done) return;
        int g = generation;
        var cb = onFinish;
        onFinish = null;
        cb?.Invoke();
        if (g != generation) return;
        if (ReferenceEquals(instance, this)) instance = null;
        Destroy(gameObject);
    }
}
