// Stand-in for the game engine's NavMeshAgent: headless, written from the callers. There is no navigation
// mesh: an enabled agent that is not stopped walks straight to its destination at its speed, one step per
// fixed physics step.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> s_active = new List<NavMeshAgent>();
        private static bool s_hooked;

        private Vector3 _destination;
        private bool _hasPath;

        public float speed { get; set; } = 3.5f;

        private bool _stopped;

        public Vector3 destination
        {
            get { return _destination; }
            set { SetDestination(value); }
        }

        /// <summary>
        /// Always returns true here; Unity's SetDestination returns false when the destination
        /// cannot be requested, for example when the agent is not on a NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            _stopped = false;
            return true;
        }

        public void Stop()
        {
            _stopped = true;
        }

        public void Resume()
        {
            _stopped = false;
        }

        internal override void OnEnableInternal()
        {
            if (!s_hooked)
            {
                s_hooked = true;
                Player.FixedStep += StepAll;
            }
            if (!s_active.Contains(this))
            {
                s_active.Add(this);
            }
        }

        internal override void OnDisableInternal()
        {
            s_active.Remove(this);
        }

        internal override void OnDestroyInternal()
        {
            s_active.Remove(this);
        }

        private static void StepAll()
        {
            foreach (NavMeshAgent agent in s_active.ToArray())
            {
                if (agent != null && agent.isActiveAndEnabled)
                {
                    agent.Step(Time.fixedDeltaTime);
                }
            }
        }

        private void Step(float dt)
        {
            if (_stopped || !_hasPath)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = _destination - position;
            float distance = toTarget.magnitude;
            if (distance < 1e-4f)
            {
                _hasPath = false;
                return;
            }
            // The agent moves at a constant speed and ignores acceleration and stoppingDistance,
            // both of which Unity's agent applies.
            float step = speed * dt;
            transform.position = step >= distance ? _destination : position + toTarget.normalized * step;
        }
    }
}
