// Stand-in for Unity's navigation (UnityEngine.AI.NavMeshAgent): walks straight toward its destination at its speed
// unless stopped; the whole ground counts as navigation mesh.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3? destination;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool isOnNavMesh => true;
        public Vector3 velocity { get; private set; }

        public float remainingDistance =>
            destination.HasValue ? Vector3.Distance(Flat(destination.Value), Flat(transform.position)) : 0;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            destination = null;
            return true;
        }

        void Update()
        {
            velocity = Vector3.zero;
            if (isStopped || !destination.HasValue || !updatePosition)
            {
                return;
            }

            var way = Flat(destination.Value) - Flat(transform.position);
            var step = speed * Time.deltaTime;
            if (way == Vector3.zero || step <= 0)
            {
                return;
            }

            velocity = way.normalized * speed;
            // The agent faces the way it moves at once. Unity's agent turns toward it at its
            // angular speed.
            transform.rotation = Quaternion.LookRotation(way);
            transform.position += way.magnitude <= step ? way : way.normalized * step;
        }
    }
}
