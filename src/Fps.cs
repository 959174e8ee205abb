/*
 * Measures frame rate and the rate of render callbacks over half-second windows and draws both in
 * a box near the top right of the screen.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    int frameCount;
    int renderCount;
    float nextTime;
    float fps;
    float renderFps;

    const float interval = 0.5f;

    void Start()
    {

    }

    void Update()
    {
        ++frameCount;
        if (Time.time >= nextTime)
        {
            // Counts are taken over 0.5 seconds, so 30 frames give 60; render callbacks are halved
            // on top, so 120 calls give 120.
            fps = frameCount / interval;
            renderFps = renderCount / interval / 2f;

            frameCount = 0;
            renderCount = 0;
            nextTime = Time.time + interval;
        }
    }

    void OnRenderObject()
    {
        ++renderCount;
    }

    void OnGUI()
    {
        // The box starts 210 pixels from the right edge and is 200 pixels wide, leaving a 10 pixel
        // margin.
        GUI.Box(new Rect( Screen.width - 50 - 160, 10, 200, 20), "FPS:" + fps.ToString() + " RenderFPS:"+renderFps.ToString());
    }
}
