using System;
using UnityEngine;

public class ShootingNotifier : MonoBehaviour {
    public static ShootingNotifier Instance;
    public float sqrShootSoundRadius;
    public float sqrFightSoundRadius;

    #pragma warning disable 0414 // value assigned is not used
    private float ShootSoundRadius = 350, FightingSoundRadius = 100;
    private float k = 110224f;
    private float p = 1, s = 1;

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

    public bool CheckDistance(Transform tform1, Transform tform2) {
        var v = (tform1.position - tform2.position).sqrMagnitude;
        p = 1 - v / (k * s);
        if (p > 0f || UnityEngine.Random.Range(0f, 1f) >= Mathf.Abs(p))
            return true;
        else
            return false;
    }

    public bool CheckDistanceAfterDeath(Transform tform1, Transform tform2) {
        var v = (tform1.position - tform2.position).sqrMagnitude;
        if (v <= sqrFightSoundRadius)
            return true;
        else
            return false;
    }
    public void CheckPedestriansAfterShooting(Transform tform, float strength = 1) {
        s = strength;
        if (shootsHandlers != null) shootsHandlers(tform.gameObject);
    }

    public void CheckPedestriansAfterDeath(GameObject sender) {
        if (deathHandlers != null) {
            deathHandlers(sender);
        }
    }
}
