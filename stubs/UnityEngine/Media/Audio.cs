// Stand-in for the Unity engine (headless): audio sources, clips, listener and mixer as plain holders (no sound).
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; settable here so that a scene or test can give a clip (art is missing) its length.</summary>
        public float length { get; set; }

        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        bool playing, paused;
        float delay;            // seconds left before a delayed Play starts
        int startFrame = -1;
        List<(float left, int frame)> oneShots = new List<(float, int)>();   // seconds left of each PlayOneShot, and its start frame
        float pos;

        /// <summary>Playback position in seconds within the clip.</summary>
        public float time { get => pos; set => pos = value; }
        public bool isPlaying => (playing && !paused) || oneShots.Count > 0;

        public void Play() { Begin(0f); }
        /// <summary>Without a clip there is nothing to play, as in the engine.</summary>
        void Begin(float wait) { playing = clip != null; paused = false; pos = 0f; delay = wait; startFrame = Time.frameCount; }

        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShots.Add((clip.length, Time.frameCount)); }

        public void Stop() { playing = false; paused = false; pos = 0f; oneShots.Clear(); }

        internal override void OnEngineActiveChanged(bool live) { if (!live) Stop(); else if (playOnAwake && clip != null) Play(); }

        internal override void OnEngineFrame(float dt)
        {
            if (AudioListener.pause) return;
            dt = Time.unscaledDeltaTime;   // sound runs in real time, whatever Time.timeScale is
            float d = dt * System.Math.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if (oneShots[i].frame != Time.frameCount && (oneShots[i] = (oneShots[i].left - d, oneShots[i].frame)).left <= 0f) oneShots.RemoveAt(i);
            if (!playing || paused || startFrame == Time.frameCount) return;
            if (delay > 0f) { delay -= dt; return; }
            pos += d;
            float len = clip != null ? clip.length : 0f;
            if (pos < len) return;
            if (loop && len > 0f) pos %= len;
            else if (!loop) { playing = false; pos = 0f; }
        }

        internal override void OnEngineCopied() { oneShots = new List<(float, int)>(oneShots); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
