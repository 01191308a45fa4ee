// Stand-in for the Unity engine (UnityEngine): navigation (NavMeshAgent walking straight toward its destination at its speed each frame, NavMeshPath, NavMesh).
using System;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        // The engine's built-in navigation layers; the project's own ones are not known here.
        static readonly string[] layers = { "Default", "Not Walkable", "Jump" };
        public static int GetNavMeshLayerFromName(string layerName) => Array.IndexOf(layers, layerName);
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool stopped;
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public int avoidancePriority { get; set; } = 50;
        public int walkableMask { get; set; } = -1;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;
        // A new destination sets a stopped agent going again (the engine version the scripts are written for).
        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; stopped = false; return true; }
        public void Stop() => Stop(false);
        public void Stop(bool stopUpdates) { stopped = true; velocity = Vector3.zero; }
        public void Resume() => stopped = false;
        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        // A straight path: from here to the target.
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        internal override bool Ticks => true;
        internal override void Tick(float deltaTime)
        {
            if (!hasPath || stopped) return;
            Vector3 toTarget = target - transform.position;
            float distance = toTarget.magnitude;
            if (distance <= 1e-4f || deltaTime <= 0f) { velocity = Vector3.zero; return; }
            velocity = toTarget / distance * speed;
            transform.position += toTarget / distance * Math.Min(speed * deltaTime, distance);
            Vector3 flat = new Vector3(toTarget.x, 0f, toTarget.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
