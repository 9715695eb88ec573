// Stand-in for Unity's physics (UnityEngine: Collider, BoxCollider, Rigidbody, ForceMode, Physics, Ray, RaycastHit):
// axis-aligned boxes, trigger enter events (Host.PhysicsStep), velocity from forces, no collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }

        internal virtual void Bounds(out Vector3 min, out Vector3 max) => min = max = transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Bounds here ignore the transform's rotation and scale, so the box stays axis-aligned
        /// with its local size, whereas Unity's BoxCollider rotates and scales with its transform.
        /// </summary>
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            var c = transform.position + center;
            min = c - size / 2;
            max = c + size / 2;
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }

        /// <summary>
        /// Velocity changes at once in this stub, so reading velocity right after the call shows
        /// the push; Unity applies added forces only during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }

            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// A ray whose origin lies inside a box hits it at distance 0 here, because near starts at
        /// 0; Unity's Raycast does not detect colliders that contain the origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var best = maxDistance;
            foreach (var c in Host.LiveColliders(layerMask))
            {
                c.Bounds(out var min, out var max);
                if (Enter(ray, min, max, out var distance) && distance <= best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = c };
                }
            }

            return hitInfo.collider != null;
        }

        // Distance along the ray at which it enters the box (slab test), if it does.
        static bool Enter(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            double near = 0, far = double.MaxValue;
            var o = new[] { ray.origin.x, ray.origin.y, ray.origin.z };
            var d = new[] { ray.direction.x, ray.direction.y, ray.direction.z };
            var lo = new[] { min.x, min.y, min.z };
            var hi = new[] { max.x, max.y, max.z };
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0;
                        return false;
                    }

                    continue;
                }

                var t1 = (lo[i] - o[i]) / d[i];
                var t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }

            distance = (float)near;
            return near <= far;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (var c in Host.LiveColliders(layerMask))
            {
                c.Bounds(out var min, out var max);
                var nearest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y),
                    Math.Clamp(position.z, min.z, max.z));
                if ((nearest - position).sqrMagnitude <= radius * radius)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
