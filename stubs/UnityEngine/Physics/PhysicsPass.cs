// Stand-in for Unity's per-frame physics step (bodies moved by velocity; trigger and collision messages from overlapping world AABBs, no solver): written from this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void PhysicsStep(float dt)
        {
            PhysicsPass.Step(dt);
        }

        static partial void ResetPhysics()
        {
            PhysicsPass.Reset();
            UnityEngine.Physics.Reset();
        }
    }

    internal static class PhysicsPass
    {
        // Pairs in contact after the last step; the value says whether it was a trigger contact.
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>(PairComparer.Instance);

        internal static void Reset()
        {
            touching.Clear();
        }

        struct Entry
        {
            public Collider collider;
            public Rigidbody body;
            public Bounds bounds;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (!Object.IsNull(rb))
                    rb.Advance(dt);
            foreach (Joint j in Object.FindObjectsOfType<Joint>())
                if (!Object.IsNull(j))
                    j.Hold();

            var live = new List<Entry>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Usable)
                    live.Add(new Entry { collider = c, body = c.attachedRigidbody, bounds = c.bounds });

            var now = new Dictionary<(Collider, Collider), bool>(PairComparer.Instance);
            for (int i = 0; i < live.Count; i++)
            {
                Entry a = live[i];
                if (a.body == null)
                    continue;
                for (int k = 0; k < live.Count; k++)
                {
                    Entry b = live[k];
                    if (k == i || (b.body != null && k < i))
                        continue;
                    if (ReferenceEquals(a.collider.gameObject, b.collider.gameObject) || ReferenceEquals(a.body, b.body))
                        continue;
                    if (UnityEngine.Physics.Ignored(a.collider, b.collider) || !a.bounds.Intersects(b.bounds))
                        continue;
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    // As in Unity, solid contacts need a body that is not kinematic on one side.
                    if (!trigger && !Dynamic(a.body) && !Dynamic(b.body))
                        continue;
                    now[(a.collider, b.collider)] = trigger;
                }
            }

            var previous = touching;
            touching = now;
            foreach (var pair in previous)
            {
                bool still;
                if (now.TryGetValue(pair.Key, out still) && still == pair.Value)
                    continue;
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                if (pair.Value)
                {
                    Deliver(a, "OnTriggerExit", b);
                    Deliver(b, "OnTriggerExit", a);
                }
                else
                {
                    Deliver(a, "OnCollisionExit", MakeCollision(a, b, false));
                    Deliver(b, "OnCollisionExit", MakeCollision(b, a, false));
                }
            }
            foreach (var pair in now)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                bool before;
                bool entered = !previous.TryGetValue(pair.Key, out before) || before != pair.Value;
                if (pair.Value)
                {
                    string message = entered ? "OnTriggerEnter" : "OnTriggerStay";
                    Deliver(a, message, b);
                    Deliver(b, message, a);
                }
                else if (entered)
                {
                    // Solid pairs get messages here only on enter and, above, on exit. Unity also
                    // sends OnCollisionStay on every physics step while solid colliders keep
                    // touching; this stub never sends it.
                    Deliver(a, "OnCollisionEnter", MakeCollision(a, b, true));
                    Deliver(b, "OnCollisionEnter", MakeCollision(b, a, true));
                }
            }
        }

        static bool Dynamic(Rigidbody rb)
        {
            return rb != null && !rb.isKinematic;
        }

        // To the collider's object, and to its body's object when that is another one.
        static void Deliver(Collider self, string message, object arg)
        {
            GameObject go = self.gameObject;
            if (!Object.IsNull(go) && go.activeInHierarchy)
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = Object.IsNull(go) ? null : self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static Vector3 VelocityOf(Rigidbody rb)
        {
            return rb != null ? rb.velocity : Vector3.zero;
        }

        // Seen from self: relative velocity is other's minus self's; the impulse is the momentum change of a
        // fully inelastic hit (kinematic or absent bodies count as immovable).
        static Collision MakeCollision(Collider self, Collider other, bool withContact)
        {
            Rigidbody sb = Object.IsNull(self) || Object.IsNull(self.gameObject) ? null : self.attachedRigidbody;
            Rigidbody ob = Object.IsNull(other) || Object.IsNull(other.gameObject) ? null : other.attachedRigidbody;
            Vector3 rel = VelocityOf(ob) - VelocityOf(sb);
            float ms = Dynamic(sb) ? Math.Max(sb.mass, 1e-6f) : float.PositiveInfinity;
            float mo = Dynamic(ob) ? Math.Max(ob.mass, 1e-6f) : float.PositiveInfinity;
            float reduced = float.IsPositiveInfinity(ms) ? (float.IsPositiveInfinity(mo) ? 0f : mo) : float.IsPositiveInfinity(mo) ? ms : ms * mo / (ms + mo);
            var collision = new Collision { otherCollider = other, relVelocity = rel, totalImpulse = rel * reduced };
            if (withContact)
                collision.contactPoints = new[] { Contact(self, other) };
            return collision;
        }

        // One point in the middle of the two boxes' overlap; the normal points toward self along the axis of least overlap.
        static ContactPoint Contact(Collider self, Collider other)
        {
            Bounds a = self.bounds, b = other.bounds;
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            int axis = 0;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float overlap = hi[i] - lo[i];
                if (overlap < least)
                {
                    least = overlap;
                    axis = i;
                }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
            return new ContactPoint { contactPoint = (lo + hi) * 0.5f, contactNormal = normal, self = self, other = other, contactSeparation = -least };
        }
    }
}
