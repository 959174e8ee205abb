// Stand-in for the Unity engine (headless): legacy Animation playing named clips for their length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        /// <summary>Settable here so that a scene or test can give a clip (art is missing) its length.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationClip() { }
        /// <summary>
        /// Unity's AnimationClip has only a parameterless constructor and a read-only length. This
        /// one sets the name, length and wrap mode directly.
        /// </summary>
        public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        internal int startFrame = -1;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        AnimationState Find(string name)
        {
            foreach (var s in states) if (s.name == name) return s;
            // The default clip counts as one of the clips even when it was not added.
            if (clip != null && clip.name == name) { AddClip(clip, name); return states[states.Count - 1]; }
            return null;
        }

        public AnimationState this[string name] => Find(name);

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);
        public AnimationClip GetClip(string name) => Find(name)?.clip;

        public bool isPlaying { get { foreach (var s in states) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { var s = Find(name); return s != null && s.enabled; }

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => clip != null && Play(clip.name, mode);
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var st = Find(animation);
            if (st == null) return false;   // as the engine does: an unknown clip is not played
            foreach (var s in states)
                if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) { s.enabled = false; s.time = 0f; }
            if (!st.enabled) st.startFrame = Time.frameCount;
            st.enabled = true;
            return true;
        }

        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in states) s.time = 0f; }
        public void Rewind(string name) { var s = Find(name); if (s != null) s.time = 0f; }

        public IEnumerator GetEnumerator() => states.GetEnumerator();

        internal override void OnEngineActiveChanged(bool live) { if (live && playAutomatically && clip != null) Play(); }

        internal override void OnEngineFrame(float dt)
        {
            foreach (var s in states)
            {
                if (!s.enabled || s.startFrame == Time.frameCount) continue;   // a clip starts moving the frame after Play
                // Only time and enabled change here. Weight and layer blending are not applied and
                // no curve is sampled, so playing a clip moves nothing on the object, unlike
                // Unity, which writes the clip's animated values each frame.
                s.time += dt * s.speed;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
                if (w == WrapMode.ClampForever) { if (s.time > s.length) s.time = s.length; continue; }
                if (s.time >= s.length) { s.enabled = false; s.time = 0f; }
            }
        }

        internal override void OnEngineCopied()
        {
            var old = states;
            states = new List<AnimationState>();
            foreach (var s in old)
                states.Add(new AnimationState { clip = s.clip, name = s.name, enabled = s.enabled, time = s.time, speed = s.speed, weight = s.weight, layer = s.layer, wrapMode = s.wrapMode, startFrame = s.startFrame });
        }
    }
}
