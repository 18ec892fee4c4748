// Stand-in for Unity's Rigidbody and FixedJoint (velocity moves the body, forces change velocity, no gravity or solver): written from this project's callers.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        /// <summary>
        /// Unity's VelocityChange mode is missing from this enum.
        /// </summary>
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        Vector3 linearVelocity;
        bool sleeping;
        public float mass = 1f;
        public bool isKinematic;
        /// <summary>
        /// This is stored only; Advance never adds gravity, whereas Unity accelerates such a body
        /// on each physics step.
        /// </summary>
        public bool useGravity = true;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;

        public Vector3 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
                sleeping = false;
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    force = force / m * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    force = force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    force = force / m;
                    break;
            }
            // The change shows in velocity at once, whereas in Unity it appears only after the
            // next physics step.
            velocity = linearVelocity + force;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void Sleep()
        {
            sleeping = true;
            linearVelocity = Vector3.zero;
        }

        internal void Advance(float dt)
        {
            if (isKinematic || sleeping)
                return;
            Vector3 d = linearVelocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
                d.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
                d.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
                d.z = 0f;
            if (d.sqrMagnitude > 0f)
                transform.position = transform.position + d;
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        /// <summary>
        /// This is stored only; nothing here breaks the joint, which Unity does once the force
        /// exceeds this value.
        /// </summary>
        public float breakForce = float.PositiveInfinity;
        Rigidbody heldBody;
        Vector3 heldPosition;
        Quaternion heldRotation;

        // The connected body keeps the pose it had, relative to this object, when it was first seen connected.
        internal void Hold()
        {
            if (Object.IsNull(connectedBody))
            {
                heldBody = null;
                return;
            }
            Transform t = transform, c = connectedBody.transform;
            if (!ReferenceEquals(heldBody, connectedBody))
            {
                heldBody = connectedBody;
                heldPosition = t.InverseTransformPoint(c.position);
                heldRotation = Quaternion.Inverse(t.rotation) * c.rotation;
                return;
            }
            c.position = t.TransformPoint(heldPosition);
            c.rotation = t.rotation * heldRotation;
        }
    }

    public class FixedJoint : Joint
    {
    }
}
