// Plain stand-in of Unity 5's NavMeshAgent: no navigation mesh; the agent moves straight toward its destination at its speed.
using System;

namespace UnityEngine
{
    public sealed class NavMeshAgent : Behaviour
    {
        [NonSerialized] Vector3? destination;
        [NonSerialized] bool stopped;

        [field: SerializeField] public float speed { get; set; } = 3.5f;
        [field: SerializeField] public float angularSpeed { get; set; } = 120f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void ResetPath() { destination = null; }

        /// <summary>Halts movement along the path until the agent is disabled and enabled again.</summary>
        public void Stop() { stopped = true; }

        void OnDisable()
        {
            destination = null;
            stopped = false;
        }

        void Update()
        {
            if (destination == null || stopped) return;
            transform.position = Vector3.MoveTowards(transform.position, destination.Value, speed * Time.deltaTime);
            if (transform.position == destination.Value) destination = null;
        }
    }
}
