// Stand-in for Unity's old-API NavMeshAgent: moves straight toward its destination at `speed` each frame, no navmesh or avoidance; written from this project's callers.
namespace UnityEngine
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public class NavMeshAgent : Behaviour
    {
        const float ArriveEpsilon = 0.05f;

        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public float height = 2f;
        public int avoidancePriority = 50;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool isStopped;
        Vector3 target;
        Vector3 simulated;
        Vector3 currentVelocity;
        bool path;
        bool placed;

        Vector3 Simulated
        {
            get
            {
                if (!placed)
                {
                    simulated = transform.position;
                    placed = true;
                }
                return simulated;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            path = true;
            return true;
        }

        public void Stop()
        {
            isStopped = true;
            currentVelocity = Vector3.zero;
        }

        public void Resume()
        {
            isStopped = false;
        }

        public void ResetPath()
        {
            path = false;
            currentVelocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            simulated = newPosition;
            placed = true;
            transform.position = newPosition;
            currentVelocity = Vector3.zero;
            return true;
        }

        public Vector3 nextPosition
        {
            get { return Simulated; }
            set
            {
                simulated = value;
                placed = true;
                if (updatePosition)
                    transform.position = value;
            }
        }

        public Vector3 velocity
        {
            get { return currentVelocity; }
            set { currentVelocity = value; }
        }

        float ArriveDistance
        {
            get { return Mathf.Max(stoppingDistance, ArriveEpsilon); }
        }

        bool Arrived
        {
            get { return Vector3.Distance(Simulated, target) <= ArriveDistance; }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!path || isStopped || !isActiveAndEnabled || Arrived)
                    return Vector3.zero;
                return (target - Simulated).normalized * speed;
            }
        }

        public float remainingDistance
        {
            get { return path ? Vector3.Distance(Simulated, target) : 0f; }
        }

        public bool hasPath
        {
            get { return path; }
        }

        public bool pathPending
        {
            // Always false here, because the destination is set at once; in Unity it can be true
            // for some frames after SetDestination while the path is computed.
            get { return false; }
        }

        public NavMeshPathStatus pathStatus
        {
            get { return NavMeshPathStatus.PathComplete; }
        }

        public Vector3 pathEndPosition
        {
            get { return path ? target : Simulated; }
        }

        void OnEnable()
        {
            simulated = transform.position;
            placed = true;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            if (updatePosition)
                simulated = transform.position;
            placed = true;
            currentVelocity = Vector3.zero;
            if (!path || isStopped || dt <= 0f || Arrived)
                return;
            Vector3 to = target - simulated;
            float distance = to.magnitude;
            // acceleration is ignored, so the agent moves at full speed from its first frame;
            // Unity speeds up by acceleration. The step is clamped to end stoppingDistance from
            // the target.
            float step = Mathf.Min(speed * dt, distance - stoppingDistance);
            if (step <= 0f)
                return;
            Vector3 dir = to / distance;
            simulated += dir * step;
            currentVelocity = dir * (step / dt);
            if (updatePosition)
                transform.position = simulated;
            var flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}

namespace UnityEngine.AI
{
    internal static class NamespacePlaceholder
    {
    }
}
