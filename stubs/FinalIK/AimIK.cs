// Stand-in for Final IK (headless): the AimIK component as a plain holder of its solver settings; no pose solving.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKSolverAim
    {
        /// <summary>The transform that should point at the target.</summary>
        public Transform transform;
        /// <summary>What the aim transform should point at.</summary>
        public Transform target;
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();

        /// <summary>An aim transform left unset defaults to this component's own transform.</summary>
        protected virtual void Awake()
        {
            if (solver == null) solver = new IKSolverAim();
            if (solver.transform == null) solver.transform = transform;
        }
    }
}
