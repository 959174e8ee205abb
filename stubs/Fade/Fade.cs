// Stand-in for the Fade/FadeImage screen-fade helper (headless): a cut-out range that runs over time and calls back.
using System;
using UnityEngine;

public enum FadeType { Fade, ClearFade }

/// <summary>The fade picture: Range 0 shows the screen, 1 covers it; Type picks the picture's style.</summary>
public class FadeImage : MonoBehaviour
{
    [SerializeField] FadeType type;
    [SerializeField, Range(0f, 1f)] float range;
    public FadeType Type { get => type; set => type = value; }
    public float Range { get => range; set => range = Mathf.Clamp01(value); }
}

/// <summary>
/// Drives the FadeImage on its object. FadeIn covers the screen (cutoutRange to 1), FadeOut uncovers it
/// (to 0), over the given seconds of unscaled time, then calls back.
/// </summary>
public class Fade : MonoBehaviour
{
    [SerializeField, Range(0f, 1f)] float range;
    float from, to, duration, elapsed;
    bool running;
    Action onComplete;

    public float cutoutRange
    {
        get => range;
        set { range = Mathf.Clamp01(value); var img = GetComponent<FadeImage>(); if (img != null) img.Range = range; }
    }

    public void FadeIn(float time, Action action) => Begin(1f, time, action);
    public void FadeOut(float time, Action action) => Begin(0f, time, action);

    void Awake() => cutoutRange = range;

    void Begin(float target, float time, Action action)
    {
        from = range; to = target; duration = Mathf.Max(0f, time); elapsed = 0f;
        onComplete = action; running = true;
        if (duration <= 0f) Step(0f);
    }

    void Update() { if (running) Step(Time.unscaledDeltaTime); }

    void Step(float dt)
    {
        elapsed += dt;
        bool done = elapsed >= duration - 1e-5f;
        cutoutRange = done ? to : from + (to - from) * (elapsed / duration);
        if (!done) return;
        running = false;
        var cb = onComplete;
        onComplete = null;
        cb?.Invoke();
    }
}
