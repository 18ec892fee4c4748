// Stand-in for Unity's colliders (world axis-aligned bounds of the rotated shape, no solver): written from this project's callers.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return Object.IsNull(gameObject) ? null : gameObject.GetComponentInParent<Rigidbody>(); }
        }

        public Bounds bounds
        {
            // This is computed even when the collider is disabled or its object is inactive,
            // unlike Unity, which returns an empty box in those cases.
            get { return WorldBounds(); }
        }

        internal abstract Bounds WorldBounds();

        internal bool Usable
        {
            get { return enabled && !Object.IsNull(this) && !Object.IsNull(gameObject) && gameObject.activeInHierarchy; }
        }

        // AABB of a box given by its world center, rotation and world half extents.
        internal static Bounds OrientedBox(Vector3 center, Quaternion rotation, Vector3 half)
        {
            Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, half.z);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(center, e * 2f);
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            return OrientedBox(t.TransformPoint(center), t.rotation, Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            float r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
            return new Bounds(t.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            int d = direction < 0 || direction > 2 ? 1 : direction;
            float along = s[d];
            float across = Math.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
            float r = Math.Abs(radius) * across;
            float half = Math.Max(Math.Abs(height) * along * 0.5f, r);
            Vector3 axis = Vector3.zero;
            axis[d] = half - r;
            Vector3 seg = Abs(t.rotation * axis);
            return new Bounds(t.TransformPoint(center), (seg + new Vector3(r, r, r)) * 2f);
        }
    }
}
