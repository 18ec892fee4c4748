/*
 * Spawns the engine fire and smoke effects through VisualEffectController.Add. Fire can be set to
 * remove itself after FireLifeTime, ten seconds, while smoke stays until its caller destroys it.
 */
using UnityEngine;

namespace CARS.VisualEffects
{
    public static class CarVisualEffectController
    {
        const float FireLifeTime = 10f;

        public static GameObject AddFire(DefaultParameters param, bool autoDestroy)
        {
            GameObject go = VisualEffectController.Add("CarEngineFire", param);
            if (autoDestroy)
                Object.Destroy(go, FireLifeTime);
            return go;
        }

        public static GameObject AddSmoke(DefaultParameters param)
        {
            return VisualEffectController.Add("CarEngineSmoke", param);
        }
    }
}
