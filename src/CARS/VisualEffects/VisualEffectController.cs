/*
 * Instantiates effect prefabs, looked up by key in StaticCarData, at a DefaultParameters pose.
 * Sparks are always removed after two seconds, explosions only when asked, and an explosion can
 * also shake the camera.
 */
using UnityEngine;

namespace CARS.VisualEffects
{
    public static class VisualEffectController
    {
        const float SparksLifeTime = 2f;

        internal static GameObject Add(string name, DefaultParameters param)
        {
            return Object.Instantiate(StaticCarData.Get(name), param.Position, param.Rotation, param.Parent);
        }

        public static void DestroyGO(GameObject go)
        {
            // A GameObject that was already destroyed also compares equal to null here, so a
            // repeated call does nothing.
            if (go != null)
                Object.Destroy(go);
        }

        public static void AddSparks(DefaultParameters param)
        {
            Object.Destroy(Add("Sparks", param), SparksLifeTime);
        }

        public static void AddExplosion(DefaultParameters param, bool shakeCamera, bool autoDestroy, float lifeTime)
        {
            GameObject go = Add("Explosion", param);
            if (shakeCamera && FreeLookCam.I != null)
                FreeLookCam.I.ShakeIt(1f);
            if (autoDestroy)
                Object.Destroy(go, lifeTime);
        }
    }
}
