/*
 * Carries the spawn position, rotation and optional parent that VisualEffectController.Add passes
 * to Object.Instantiate; the parent constructor copies that transform's current world pose.
 */
using UnityEngine;

namespace CARS.VisualEffects
{
    public struct DefaultParameters
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Transform Parent;

        public DefaultParameters(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
            // With no parent the effect stays fixed in the world.
            Parent = null;
        }

        // эффект ставится на трансформ и двигается вместе с ним
        public DefaultParameters(Transform parent)
        {
            Position = parent.position;
            Rotation = parent.rotation;
            Parent = parent;
        }
    }
}
