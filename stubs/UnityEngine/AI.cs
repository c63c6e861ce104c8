// Stand-in for the Unity engine (not Unity): navigation on a world that is walkable everywhere.
using System;

namespace UnityEngine.AI
{
    /// <summary>While enabled, not stopped and given a destination, moves straight toward it.</summary>
    public class NavMeshAgent : Behaviour
    {
        internal float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        bool hasDestination;
        Vector3 destination;

        public Vector3 velocity { get; set; }
        public bool isOnNavMesh => isActiveAndEnabled;
        public float remainingDistance => hasDestination ? Vector3.Distance(transform.position, destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        internal void Move()
        {
            velocity = Vector3.zero;
            if (!isActiveAndEnabled || isStopped || !hasDestination) return;
            var to = destination - transform.position;
            float distance = to.magnitude;
            if (distance <= stoppingDistance) return;
            velocity = to.normalized * speed;
            transform.position += to.normalized * Math.Min(speed * Time.deltaTime, distance - stoppingDistance);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The whole world is walkable, so the point itself is found.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
