/*
 * Fires one raycast shot per call from this object's transform. Before each shot it moves the
 * transform to one of three fixed local muzzle positions and takes one round. If the ray hits
 * something, a real shot damages the nearest HealthController on the hit object or its parents.
 * Real or not, the pooled hit effect is shown. Nothing here refills currentAmmo.
 */
using UnityEngine;

public class Gunfire : MonoBehaviour
{
    /// <summary>
    /// Local muzzle offsets for each firing position; CheckPosition picks one before every ray.
    /// </summary>
    private static Vector3 leftPos = new Vector3(-0.35f, 1.5f, 1.16f);
    private static Vector3 centerPos = new Vector3(0.09f, 1.5f, 1.15f);
    private static Vector3 rightPos = new Vector3(0.4f, 1.5f, 1.5f);

    public int clipSize = 30;
    public int currentAmmo = 30;
    public int damage = 10;

    private Transform TF;
    /// <summary>
    /// Length of the random offset added to the aim direction. With a unit forward axis, 0.075
    /// tilts the ray by at most about 4.3 degrees (asin 0.075).
    /// </summary>
    private float scatter = 0.075f;

    void Awake()
    {
        TF = transform;
    }

    // position: 0 - center, 1 - from the left side of a cover, 2 - from the right side
    public void FireShot(int position, bool realShot)
    {
        // An empty clip makes the call do nothing, so the muzzle is not moved either.
        if (currentAmmo <= 0)
            return;
        currentAmmo--;
        CheckPosition(position);

        RaycastHit hit;
        // The ray starts from the position just set and aims along local right plus a random
        // vector of length scatter. Hits beyond 100 units are ignored.
        if (Physics.Raycast(TF.position, TF.right + (Random.onUnitSphere * scatter), out hit, 100f))
        {
            // not real shot only shows the hit
            if (realShot)
            {
                HealthController heal = hit.collider.GetComponentInParent<HealthController>();
                if (heal != null)
                    heal.TakeDamage(damage, false, hit.point);
            }
            // Runs for both real and display-only shots, so every hit leaves a visual effect.
            BulletHitPoolController.I.Hit(hit);
        }
    }

    private void CheckPosition(int posKey)
    {
        switch (posKey)
        {
            case 1: { TF.localPosition = leftPos; } break;
            case 2: { TF.localPosition = rightPos; } break;

            // Any key other than 1 or 2, including 0 and out-of-range values, uses the center
            // position.
            default: { TF.localPosition = centerPos; } break;
        }
    }
}
