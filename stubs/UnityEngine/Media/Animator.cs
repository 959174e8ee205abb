// Stand-in for the Unity engine (headless): Animator with real parameters and a small state machine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int fullHash, shortHash, tag;
        internal float norm, len, spd;
        internal bool looping;

        public int fullPathHash => fullHash;
        public bool loop => looping;
        // A name matches either the short state name or "Layer.State".
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullHash || h == shortHash; }
    }

    public class Animator : Behaviour
    {
        // One parameter: every kind keeps its value as a number (bools and triggers as 0/1).
        sealed class Param { public string name; public int hash; public AnimatorControllerParameterType type; public double v, def; }

        // Kept so that a parameter set by hash only still has a name.
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();
        // The state an animator without a controller stays in.
        static readonly RuntimeAnimatorController.State entry = RuntimeAnimatorController.State.Make("Entry", 1f, false, "Base Layer");

        RuntimeAnimatorController controller;
        List<Param> pars = new List<Param>();
        Dictionary<int, Param> byHash = new Dictionary<int, Param>();
        RuntimeAnimatorController.State cur = entry, next;
        float curTime, nextTime, transTime, transDur;

        public float speed = 1f;
        public bool applyRootMotion;
        /// <summary>UnscaledTime keeps the animator running while Time.timeScale is 0 (a controller description may ask for it).</summary>
        public AnimatorUpdateMode updateMode;

        /// <summary>A deterministic hash of the name (CRC-32 of its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            name = name ?? "";
            lock (hashNames) if (hashes.TryGetValue(name, out int known)) return known;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            int h = unchecked((int)~crc);
            lock (hashNames) { hashNames[h] = name; hashes[name] = h; }
            return h;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                if (value != null && value.unscaledTime) updateMode = AnimatorUpdateMode.UnscaledTime;
                if (value != null)
                    foreach (var d in value.parameters)
                        if (!byHash.ContainsKey(d.nameHash)) { var p = Add(d.name, d.nameHash, d.type); p.v = p.def = Default(d); }
                Enter(value?.DefaultState ?? entry, 0f);
            }
        }

        // ---- parameters ----
        static double Default(AnimatorControllerParameter d) => d.type == AnimatorControllerParameterType.Float ? d.defaultFloat : d.type == AnimatorControllerParameterType.Int ? d.defaultInt : d.defaultBool ? 1 : 0;

        Param Add(string name, int hash, AnimatorControllerParameterType type)
        {
            var p = new Param { name = name, hash = hash, type = type };
            pars.Add(p); byHash[hash] = p;
            return p;
        }

        /// <summary>
        /// An unknown hash creates a new parameter of the setter's kind, and a known one is written
        /// whatever its type. Unity instead warns that the parameter does not exist or has another
        /// type, and leaves it unchanged.
        /// </summary>
        Param Get(int hash, AnimatorControllerParameterType typeIfNew)
        {
            if (byHash.TryGetValue(hash, out var p)) return p;
            string n; lock (hashNames) hashNames.TryGetValue(hash, out n);
            return Add(n ?? hash.ToString(), hash, typeIfNew);
        }

        double Read(int hash) => byHash.TryGetValue(hash, out var p) ? p.v : 0;

        public int parameterCount => pars.Count;
        public AnimatorControllerParameter GetParameter(int index)
        {
            var p = pars[index];
            return new AnimatorControllerParameter { name = p.name, type = p.type, defaultFloat = (float)p.def, defaultInt = (int)p.def, defaultBool = p.def != 0 };
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Get(id, AnimatorControllerParameterType.Bool).v = value ? 1 : 0;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Read(id) != 0;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Get(id, AnimatorControllerParameterType.Float).v = value;
        public float GetFloat(int id) => (float)Read(id);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => Get(id, AnimatorControllerParameterType.Int).v = value;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Get(id, AnimatorControllerParameterType.Trigger).v = 1;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => Get(id, AnimatorControllerParameterType.Trigger).v = 0;

        // ---- states ----
        static AnimatorStateInfo Info(RuntimeAnimatorController.State s, float time) => s == null ? default :
            new AnimatorStateInfo { fullHash = s.FullHash, shortHash = s.ShortHash, tag = s.TagHash, len = s.length, spd = s.speed, looping = s.loop, norm = Norm(s, time) };

        static float Norm(RuntimeAnimatorController.State s, float time) => s.length > 0 ? time / s.length : time > 0 ? 1f : 0f;

        /// <summary>
        /// layerIndex is ignored and a single layer is assumed, whereas Unity reports the state of
        /// the layer it is given.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(cur, curTime);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => Info(next, nextTime);

        RuntimeAnimatorController.State Find(int hash) => controller?.Find(hash);

        void Enter(RuntimeAnimatorController.State s, float normalizedTime)
        {
            cur = s; curTime = normalizedTime * s.length; next = null;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        /// <summary>
        /// The layer argument is ignored, unlike Unity, where it selects the layer the state is
        /// played in.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var s = Find(stateNameHash);
            if (s == null) return;   // as the engine does: an unknown state is not played
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (s == cur && next == null) return;   // already there: it goes on
                normalizedTime = 0f;
            }
            Enter(s, normalizedTime);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset);
        /// <summary>
        /// As in Play, layer is ignored, unlike Unity.
        /// </summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            var s = Find(stateHashName);
            if (s == null) return;
            Start(s, normalizedTransitionDuration * cur.length, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        void Start(RuntimeAnimatorController.State s, float seconds, float offset)
        {
            if (seconds <= 0f) { Enter(s, offset); return; }
            next = s; nextTime = offset * s.length; transTime = 0f; transDur = seconds;
        }

        /// <summary>Steps the animator by deltaTime seconds (scaled by speed).</summary>
        public void Update(float deltaTime) => Step(deltaTime);

        /// <summary>
        /// AnimatePhysics is stepped once per frame like Normal, while Unity steps it with the
        /// physics update. Only this per-frame path applies the scale pose: Update advances the
        /// state machine without touching localScale, whereas Unity's Animator.Update also writes
        /// the evaluated pose.
        /// </summary>
        internal override void OnEngineFrame(float dt) { Step(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : dt); Pose(); }

        // A state with a scale pose moves localScale from where it was on entry to the pose over the state's length.
        RuntimeAnimatorController.State posed;
        Vector3 posedFrom;
        void Pose()
        {
            if (cur.scale == null) { posed = null; return; }
            if (posed != cur) { posed = cur; posedFrom = transform.localScale; }
            transform.localScale = Vector3.Lerp(posedFrom, cur.scale.Value, Norm(cur, curTime));
        }

        void Step(float dt)
        {
            float d = dt * speed;
            float prev = Norm(cur, curTime);
            curTime += d * cur.speed;
            if (next != null)
            {
                nextTime += d * next.speed;
                transTime += Math.Abs(d);
                if (transTime >= transDur) { cur = next; curTime = nextTime; next = null; }
                return;
            }
            if (controller == null) return;
            float now = Norm(cur, curTime);
            foreach (var t in controller.TransitionsFrom(cur))
            {
                if (t.from == null && t.to == cur && !t.toSelf) continue;
                if (t.exitTime.HasValue)
                {
                    float e = t.exitTime.Value;
                    bool reached = cur.loop ? Math.Floor(now - e) > Math.Floor(prev - e) : now >= e;
                    if (!reached) continue;
                }
                bool ok = true;
                foreach (var c in t.conditions) if (!c.Holds(Read(c.hash))) { ok = false; break; }
                if (!ok) continue;
                foreach (var c in t.conditions)
                    if (byHash.TryGetValue(c.hash, out var p) && p.type == AnimatorControllerParameterType.Trigger) p.v = 0;
                Start(t.to ?? controller.DefaultState, t.duration, t.offset);
                break;
            }
        }

        internal override void OnEngineCopied()
        {
            var old = pars;
            pars = new List<Param>(); byHash = new Dictionary<int, Param>();
            foreach (var p in old) { var n = Add(p.name, p.hash, p.type); n.v = p.v; n.def = p.def; }
        }
    }
}
