/*
 * Acts as a single global hub that relays gunshot and death events to subscribed pedestrians and
 * lets them test whether they heard the event. CheckPedestriansAfterShooting stores the shot
 * strength before it raises Shoots, so handlers that call CheckDistance use that strength. Death
 * events go through CheckPedestriansAfterDeath, and CheckDistanceAfterDeath tests against a fixed
 * squared radius.
 */
using System;
using UnityEngine;

public class ShootingNotifier : MonoBehaviour {
    public static ShootingNotifier Instance;
    public float sqrShootSoundRadius;
    public float sqrFightSoundRadius;

    #pragma warning disable 0414 // value assigned is not used
    /// <summary>
    /// Awake squares these radii into the public sqr fields.
    /// </summary>
    private float ShootSoundRadius = 350, FightingSoundRadius = 100;
    private float sqrHearingDistance = 110224f;
    private float hearingChance = 1, shotStrength = 1;

    private Action<GameObject> shootsHandlers;
    private Action<GameObject> deathHandlers;

    public event Action<GameObject> Shoots
    {
        add
        {
            this.shootsHandlers += value;
        }
        remove
        {
            this.shootsHandlers -= value;
        }
    }

    public event Action<GameObject> Death
    {
        add
        {
            this.deathHandlers += value;
        }
        remove
        {
            this.deathHandlers -= value;
        }
    }

    private void Awake() {
        Instance = this;
        sqrShootSoundRadius = ShootSoundRadius * ShootSoundRadius;
        sqrFightSoundRadius = FightingSoundRadius * FightingSoundRadius;
    }

    /// <summary>
    /// Full chance inside the hearing range, falling off with squared distance. Example: with
    /// strength 1 and a squared distance of 27556, the chance is 1 - 27556/110224 = 0.75, which is
    /// positive, so the result is true.
    /// </summary>
    public bool CheckDistance(Transform tform1, Transform tform2) {
        var sqrDistance = (tform1.position - tform2.position).sqrMagnitude;
        hearingChance = 1 - sqrDistance / (sqrHearingDistance * shotStrength);
        // Beyond the range the chance is negative; a chance of -0.5 makes the random test pass
        // about half the time.
        if (hearingChance > 0f || UnityEngine.Random.Range(0f, 1f) >= Mathf.Abs(hearingChance))
            return true;
        else
            return false;
    }

    public bool CheckDistanceAfterDeath(Transform tform1, Transform tform2) {
        var sqrDistance = (tform1.position - tform2.position).sqrMagnitude;
        if (sqrDistance <= sqrFightSoundRadius)
            return true;
        else
            return false;
    }
    public void CheckPedestriansAfterShooting(Transform tform, float strength = 1) {
        // Must be set before the handlers run, because CheckDistance reads it.
        shotStrength = strength;
        if (shootsHandlers != null) shootsHandlers(tform.gameObject);
    }

    public void CheckPedestriansAfterDeath(GameObject sender) {
        if (deathHandlers != null) {
            deathHandlers(sender);
        }
    }
}
