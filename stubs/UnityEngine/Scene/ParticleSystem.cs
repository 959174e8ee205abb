// Stand-in for the Unity engine (headless): particle systems that keep their settings, count their particles and run for their duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public class ParticleSystem : Component
    {
        enum State { Stopped, Playing, Paused }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }

            /// <summary>The value at a normalised time (0..1); two constants give their middle.</summary>
            public float Evaluate(float time)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants: return (constantMin + constantMax) * 0.5f;
                    case ParticleSystemCurveMode.Curve: return curve != null ? curve.Evaluate(time) * curveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoCurves: return ((curveMin != null ? curveMin.Evaluate(time) : 0f) + (curveMax != null ? curveMax.Evaluate(time) : 0f)) * 0.5f * curveMultiplier;
                    default: return constantMax;
                }
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }

            public Color Evaluate(float time)
            {
                switch (mode)
                {
                    case ParticleSystemGradientMode.Gradient: return gradient != null ? gradient.Evaluate(time) : Color.white;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(colorMin, colorMax, 0.5f);
                    default: return colorMax;
                }
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }


        /// <summary>One live particle: what was given when it was emitted, and its remaining life.</summary>
        internal struct Live
        {
            public Vector3 position, velocity, rotation3D; public Color32 color; public float size, remaining, lifetime;
        }

        public struct EmitParams
        {
            internal bool m_Pos, m_Vel, m_Rot, m_Col, m_Size, m_Life;
            Vector3 m_Position, m_Velocity, m_Rotation3D; Color32 m_Color; float m_StartSize, m_StartLifetime;
            public Vector3 position { get => m_Position; set { m_Position = value; m_Pos = true; } }
            public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_Vel = true; } }
            public Vector3 rotation3D { get => m_Rotation3D; set { m_Rotation3D = value; m_Rot = true; } }
            public Color32 startColor { get => m_Color; set { m_Color = value; m_Col = true; } }
            public float startSize { get => m_StartSize; set { m_StartSize = value; m_Size = true; } }
            public float startLifetime { get => m_StartLifetime; set { m_StartLifetime = value; m_Life = true; } }
        }

        // settings (the modules are views on these, as in the engine)
        internal float m_Duration = 5f, m_StartDelay, m_SimulationSpeed = 1f;
        internal bool m_Loop = true, m_PlayOnAwake = true;
        internal int m_MaxParticles = 1000;
        internal MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f;
        internal MinMaxGradient m_StartColor = Color.white;
        internal bool m_EmissionEnabled = true; internal MinMaxCurve m_RateOverTime = 10f;
        internal bool m_LightsEnabled; internal float m_LightsRatio; internal Light m_LightsLight;

        State m_State = State.Stopped;
        float m_Time, m_Emitted;
        bool m_Emitting;
        List<Live> m_Particles = new List<Live>();

        internal override void OnEngineCopied() { base.OnEngineCopied(); m_Particles = new List<Live>(); m_State = State.Stopped; m_Emitting = false; m_Time = m_Emitted = 0f; }

        /// <summary>Plays when its GameObject becomes active if playOnAwake; deactivation stops and clears it.</summary>
        internal override void OnEngineActiveChanged(bool live)
        {
            if (live) { if (m_PlayOnAwake && gameObject.m_Scene != null) Play(false); }
            else { m_State = State.Stopped; m_Emitting = false; m_Particles.Clear(); m_Time = 0f; }
        }

        public LightsModule lights => new LightsModule(this);

        public bool isPlaying => m_State == State.Playing;

        IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            if (!withChildren) { yield return this; yield break; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) yield return ps;
        }

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var ps in Targets(withChildren)) ps.PlayOne(); }
        void PlayOne()
        {
            if (m_State == State.Stopped) { m_Time = 0f; m_Emitted = 0f; }
            m_State = State.Playing; m_Emitting = true;
        }


        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Targets(withChildren))
            {
                ps.m_Emitting = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Particles.Clear();
                // the system stays playing until its last particle dies, as the engine does
                if (ps.m_Particles.Count == 0 || ps.m_State == State.Paused) { ps.m_State = State.Stopped; ps.m_Time = 0f; }
            }
        }



        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) AddParticle(new EmitParams());
        }
        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++) AddParticle(emitParams);
        }

        /// <summary>
        /// Unless emitParams sets them, each particle starts at the transform's position, moving
        /// along its forward axis at the start speed, and two-constant settings take their middle
        /// value. So every particle from one Emit call is alike, where Unity places particles by
        /// the shape module and picks each particle's value at random between min and max.
        /// </summary>
        void AddParticle(EmitParams p)
        {
            if (m_Particles.Count >= m_MaxParticles) return;
            float t = m_Duration > 0f ? Mathf.Clamp01(m_Time / m_Duration) : 0f;
            float life = p.m_Life ? p.startLifetime : m_StartLifetime.Evaluate(t);
            Vector3 pos = p.m_Pos ? p.position : transform.position;
            m_Particles.Add(new Live
            {
                position = pos,
                velocity = p.m_Vel ? p.velocity : transform.forward * m_StartSpeed.Evaluate(t),
                rotation3D = p.m_Rot ? p.rotation3D : Vector3.zero,
                color = p.m_Col ? p.startColor : (Color32)m_StartColor.Evaluate(t),
                size = p.m_Size ? p.startSize : m_StartSize.Evaluate(t),
                remaining = life, lifetime = life,
            });
        }


        internal override void OnEngineFrame(float dt)
        {
            if (m_State != State.Playing) return;
            Advance(dt * m_SimulationSpeed);
        }

        void Advance(float dt)
        {
            if (dt <= 0f) return;
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                var p = m_Particles[i];
                p.remaining -= dt;
                if (p.remaining <= 0f) { m_Particles.RemoveAt(i); continue; }
                // Particles move in straight lines at their start velocity and keep their size and
                // color. No gravity, drag or over-lifetime module acts on them in this stub.
                p.position += p.velocity * dt;
                m_Particles[i] = p;
            }
            if (m_Emitting)
            {
                float before = m_Time;
                m_Time += dt;
                float active = Mathf.Max(0f, m_Time - m_StartDelay) - Mathf.Max(0f, before - m_StartDelay);
                if (m_EmissionEnabled && active > 0f)
                {
                    m_Emitted += m_RateOverTime.Evaluate(m_Duration > 0f ? Mathf.Repeat(m_Time, m_Duration) / m_Duration : 0f) * active;
                    int n = (int)m_Emitted;
                    if (n > 0) { m_Emitted -= n; Emit(n); }
                }
                if (m_Time >= m_Duration + m_StartDelay)
                {
                    if (m_Loop) m_Time -= m_Duration;
                    else m_Emitting = false;
                }
            }
            if (!m_Emitting && m_Particles.Count == 0 && m_State == State.Playing) { m_State = State.Stopped; m_Time = 0f; }
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
        }

        public struct LightsModule
        {
            readonly ParticleSystem s;
            internal LightsModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_LightsEnabled; set => s.m_LightsEnabled = value; }
        }
    }
}
