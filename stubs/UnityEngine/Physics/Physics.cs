// Stand-in for Unity's physics queries (raycasts, casts and overlaps against colliders' world AABBs): written from this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has a Collide value, which is missing here; in this stub UseGlobal always lets
    /// triggers through, which matches Unity only while its queriesHitTriggers setting keeps its
    /// default of true.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1
    }

    public struct RaycastHit
    {
        Vector3 hitPoint;
        Vector3 hitNormal;
        float hitDistance;
        Collider hitCollider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            hitCollider = collider;
            hitPoint = point;
            hitNormal = normal;
            hitDistance = distance;
        }

        public Vector3 point { get { return hitPoint; } set { hitPoint = value; } }
        public Vector3 normal { get { return hitNormal; } set { hitNormal = value; } }
        public float distance { get { return hitDistance; } set { hitDistance = value; } }
        public Collider collider { get { return hitCollider; } }

        public Rigidbody rigidbody
        {
            get { return Object.IsNull(hitCollider) ? null : hitCollider.attachedRigidbody; }
        }

        public Transform transform
        {
            get
            {
                if (Object.IsNull(hitCollider))
                    return null;
                Rigidbody rb = hitCollider.attachedRigidbody;
                return rb != null ? rb.transform : hitCollider.transform;
            }
        }
    }

    public struct ContactPoint
    {
        internal Vector3 contactPoint;
        internal Vector3 contactNormal;
        internal Collider self;
        internal Collider other;
        internal float contactSeparation;

        public Vector3 point { get { return contactPoint; } }
        public Vector3 normal { get { return contactNormal; } }
        public Collider thisCollider { get { return self; } }
        public Collider otherCollider { get { return other; } }
    }

    public class Collision
    {
        internal Collider otherCollider;
        internal Vector3 relVelocity;
        internal Vector3 totalImpulse;
        internal ContactPoint[] contactPoints = new ContactPoint[0];

        public Collider collider { get { return otherCollider; } }
        public Rigidbody rigidbody { get { return Object.IsNull(otherCollider) ? null : otherCollider.attachedRigidbody; } }
        public GameObject gameObject { get { return Object.IsNull(otherCollider) ? null : otherCollider.gameObject; } }
        public Transform transform { get { return Object.IsNull(otherCollider) ? null : otherCollider.transform; } }
        public Vector3 relativeVelocity { get { return relVelocity; } }
        public Vector3 impulse { get { return totalImpulse; } }
        public ContactPoint[] contacts { get { return contactPoints; } }
    }

    public static class Physics
    {
        internal const int AllLayers = -1;
        internal const int DefaultRaycastLayers = ~(1 << 2);
        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);

        // Kept for the scripts that read it; no gravity is applied to bodies.
        public static Vector3 gravity = defaultGravity;

        internal static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>(PairComparer.Instance);

        internal static void Reset()
        {
            gravity = defaultGravity;
            ignoredPairs.Clear();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null))
                return;
            if (ignore)
                ignoredPairs.Add((collider1, collider2));
            else
                ignoredPairs.Remove((collider1, collider2));
        }

        internal static bool Ignored(Collider a, Collider b)
        {
            return ignoredPairs.Count > 0 && ignoredPairs.Contains((a, b));
        }

        // Live colliders a query may see.
        internal static List<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Usable || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (c.isTrigger && query == QueryTriggerInteraction.Ignore)
                    continue;
                list.Add(c);
            }
            return list;
        }

        // Ray against an AABB; colliders that contain the origin are not hit, as in Unity.
        static bool HitBox(Bounds b, Ray ray, float maxDistance, out float distance, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance) || distance > maxDistance)
            {
                distance = 0f;
                return false;
            }
            point = ray.GetPoint(distance);
            // The normal is the nearest face of the bounding box, so it is always one of six axis
            // directions, unlike Unity, which gives the surface normal of the real shape, for
            // example a radial normal on a sphere.
            normal = FaceNormal(b, point);
            return true;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max, n = Vector3.zero;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float dl = Math.Abs(p[i] - lo[i]), dh = Math.Abs(p[i] - hi[i]);
                if (dl < best)
                {
                    best = dl;
                    n = Vector3.zero;
                    n[i] = -1f;
                }
                if (dh < best)
                {
                    best = dh;
                    n = Vector3.zero;
                    n[i] = 1f;
                }
            }
            return n;
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1e-12f || maxDistance < 0f)
                return hits;
            foreach (Collider c in Candidates(layerMask, query))
            {
                float d;
                Vector3 p, n;
                // Each collider is tested by its world axis-aligned bounds rather than its shape,
                // so a ray can hit empty space near a sphere, capsule or rotated box that a Unity
                // raycast would miss.
                if (HitBox(c.bounds, ray, maxDistance, out d, out p, out n))
                    hits.Add(new RaycastHit(c, p, n, d));
            }
            return hits;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = default;
            if (hits.Count == 0)
                return false;
            hitInfo = hits[0];
            foreach (RaycastHit h in hits)
                if (h.distance < hitInfo.distance)
                    hitInfo = h;
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(Cast(ray, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
        }

        // Unity leaves the order of RaycastAll undefined; here it is scene order.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
                if (c.bounds.SqrDistance(position) <= radius * radius)
                    found.Add(c);
            return found.ToArray();
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Bounds box = Collider.OrientedBox(center, orientation, Collider.Abs(halfExtents));
            int count = 0;
            foreach (Collider c in Candidates(mask, queryTriggerInteraction))
            {
                if (count >= results.Length)
                    break;
                // Both sides are axis-aligned boxes, and the query box is first grown to enclose
                // its rotation, so this can report colliders that Unity's oriented-box test would
                // not.
                if (box.Intersects(c.bounds))
                    results[count++] = c;
            }
            return count;
        }

        // The box's AABB swept along the direction; colliders it already overlaps at the start are not hit, as in Unity.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            var ray = new Ray(center, direction);
            if (ray.direction.sqrMagnitude < 1e-12f || maxDistance < 0f)
                return false;
            Vector3 half = Collider.OrientedBox(center, orientation, Collider.Abs(halfExtents)).extents;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                Bounds b = c.bounds;
                Bounds grown = new Bounds(b.center, b.size + half * 2f);
                float d;
                Vector3 p, n;
                if (HitBox(grown, ray, maxDistance, out d, out p, out n))
                    hits.Add(new RaycastHit(c, b.ClosestPoint(ray.GetPoint(d)), n, d));
            }
            return Nearest(hits, out hitInfo);
        }
    }

    internal sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
    {
        internal static readonly PairComparer Instance = new PairComparer();

        // Unordered pair, compared by reference (a destroyed Object equals null under ==).
        public bool Equals((Collider, Collider) a, (Collider, Collider) b)
        {
            return (ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2))
                || (ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1));
        }

        public int GetHashCode((Collider, Collider) p)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
