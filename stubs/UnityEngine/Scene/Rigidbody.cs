// Stand-in for the Unity engine (headless): a rigid body that integrates its velocity each physics step (no contact response).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        static readonly ComponentSet<Rigidbody> s_All = new ComponentSet<Rigidbody>();

        internal override void OnEngineAttached() { base.OnEngineAttached(); s_All.Add(this); }
        internal override void OnEngineCopied() { base.OnEngineCopied(); s_All.Add(this); }
        internal static List<Rigidbody> Live() => s_All.Snapshot(true);

        Vector3 m_Velocity, m_AngularVelocity, m_Force, m_Torque;
        /// <summary>
        /// Nothing in this stub sets m_Sleeping to true, so a body never falls asleep by itself.
        /// Unity puts a body to sleep once its energy stays below its sleep threshold.
        /// </summary>
        bool m_Sleeping;
        bool m_HasMovePos, m_HasMoveRot; Vector3 m_MovePos; Quaternion m_MoveRot;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_Sleeping = false; } }
        /// <summary>Radians per second.</summary>
        public Vector3 angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = Vector3.ClampMagnitude(value, maxAngularVelocity); m_Sleeping = false; } }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Force += force * mass; break;
                case ForceMode.Impulse: m_Velocity += force / Mathf.Max(mass, 1e-7f); break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        /// <summary>The inertia is taken as the mass about every axis.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Torque += torque; break;
                case ForceMode.Acceleration: m_Torque += torque * mass; break;
                case ForceMode.Impulse: angularVelocity = m_AngularVelocity + torque / Mathf.Max(mass, 1e-7f); break;
                case ForceMode.VelocityChange: angularVelocity = m_AngularVelocity + torque; break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        internal void Integrate(float dt)
        {
            if (m_HasMovePos) { transform.position = m_MovePos; m_HasMovePos = false; }
            if (m_HasMoveRot) { transform.rotation = m_MoveRot; m_HasMoveRot = false; }
            if (isKinematic || dt <= 0f) { m_Force = m_Torque = Vector3.zero; return; }
            if (m_Sleeping) { m_Force = m_Torque = Vector3.zero; return; }

            float invMass = 1f / Mathf.Max(mass, 1e-7f);
            Vector3 v = m_Velocity + m_Force * invMass * dt;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Max(0f, 1f - drag * dt);
            Vector3 w = m_AngularVelocity + m_Torque * invMass * dt;
            w *= Mathf.Max(0f, 1f - angularDrag * dt);
            m_Force = m_Torque = Vector3.zero;

            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            m_Velocity = v;
            m_AngularVelocity = Vector3.ClampMagnitude(w, maxAngularVelocity);

            if (v.sqrMagnitude > 0f) transform.position = transform.position + v * dt;
            float angle = m_AngularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, m_AngularVelocity.normalized) * transform.rotation;
        }
    }
}
