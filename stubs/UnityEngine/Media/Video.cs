// Stand-in for the Unity engine (headless): video player and clips that run for the clip's length (no picture).
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public class VideoClip : Object
    {
        /// <summary>Seconds; settable here so that a scene or test can give a clip (art is missing) its length.</summary>
        public double length { get; set; }

        public VideoClip() { }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public RenderTexture targetTexture { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;

        Dictionary<ushort, bool> tracks = new Dictionary<ushort, bool>();
        Dictionary<ushort, AudioSource> targets = new Dictionary<ushort, AudioSource>();
        bool playing, paused, prepared, preparing;
        int startFrame = -1;

        /// <summary>Playback position in seconds.</summary>
        public double time { get; set; }
        public bool isPlaying => playing && !paused;
        /// <summary>
        /// A player given only a url has length 0 here, since no media is read, where Unity reports
        /// the loaded video's length. Once such a player is playing, its first advancing frame
        /// finds time &gt;= 0, so it stops there and fires loopPointReached, whether or not
        /// isLooping is set.
        /// </summary>
        public double length => clip != null ? clip.length : 0.0;

        public void EnableAudioTrack(ushort trackIndex, bool enabled) => tracks[trackIndex] = enabled;
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => targets[trackIndex] = source;

        public void Play()
        {
            if (playing && !paused) return;
            if (!paused && time >= length) time = 0.0;
            playing = true; paused = false; prepared = true; preparing = false;
            startFrame = Time.frameCount;
            started?.Invoke(this);
        }
        public void Pause() { if (playing) paused = true; else { prepared = true; playing = true; paused = true; } }
        public void Stop() { playing = false; paused = false; prepared = false; preparing = false; time = 0.0; }

        internal override void OnEngineActiveChanged(bool live) { if (!live) Stop(); else if (playOnAwake && (clip != null || !string.IsNullOrEmpty(url))) Play(); }

        internal override void OnEngineFrame(float dt)
        {
            if (preparing) { preparing = false; prepared = true; prepareCompleted?.Invoke(this); }
            if (!playing || paused || startFrame == Time.frameCount) return;
            time += dt * playbackSpeed;
            if (time < length) return;
            if (isLooping && length > 0.0) time %= length;
            else { time = length; playing = false; }   // stays at the end, as the last picture does
            loopPointReached?.Invoke(this);
        }

        internal override void OnEngineCopied()
        {
            tracks = new Dictionary<ushort, bool>(tracks);
            targets = new Dictionary<ushort, AudioSource>(targets);
        }
    }
}
