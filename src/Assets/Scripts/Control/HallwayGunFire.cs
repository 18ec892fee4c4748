/*
 * Fires a weapon described by PropertiesWeapon in two modes. A real shot casts from shootPoint,
 * damages a Player-tagged HealthController and shows hit effects. A non-real shot casts along this
 * object's right axis and only shows effects on BulletHitSurface objects. When the weapon reports
 * no shot, the muzzle effect is hidden and ReloadingEvent is raised.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HallwayGunFire : MonoBehaviour
{
    /// <summary>
    /// Local positions chosen by CheckPosition: key 1 selects leftPos, key 2 selects rightPos, and
    /// any other key selects centerPos.
    /// </summary>
    private static Vector3 leftPos = new Vector3(-0.35f, 1.5f, 1.16f);
    private static Vector3 centerPos = new Vector3(0.09f, 1.5f, 1.15f);
    private static Vector3 rightPos = new Vector3(0.4f, 1.5f, 1.5f);

    private Transform TF;
    public PropertiesWeapon propertiesWeapon;
    public Transform shootPoint;

    private bool isEffectStarted;
    public event UnityAction ReloadingEvent;

    private float scatter = 0.075f;

    void Awake ()
    {
        TF = transform;
    }
    private void OnEnable()
    {
        // Re-enabling the object starts with the muzzle effect hidden.
        StopShootingEffect();
    }

    public void InitWeapon()
    {
        if (propertiesWeapon == null)
            propertiesWeapon = GetComponentInChildren<PropertiesWeapon>();

        if (propertiesWeapon)
        {
            propertiesWeapon.Init(1000);
            propertiesWeapon.ActivePW();
        }
    }

    public void FireShot(int position, bool realShot)
    {
        if (propertiesWeapon != null)
        {
            if (propertiesWeapon.Shot)
            {
                if (realShot)
                    RaycastShot(position);
                else
                    NoRaycastShot(position);
            }
            else
            {
                StopShootingEffect();
                if (ReloadingEvent != null)
                    ReloadingEvent();
            }
        }
    }

    public void StopShootingEffect()
    {
        isEffectStarted = false;
        if (propertiesWeapon != null && propertiesWeapon.ViewEffect)
        {
            propertiesWeapon.ViewEffect.SetActive(false);
        }
    }

    public void RaycastShot(int posKey)
    {
        RaycastHit hit;

        // Adding a random unit vector scaled by 0.075 to the unit forward vector tilts the ray by
        // at most about 4.3 degrees.
        Ray shot = new Ray(shootPoint.position, shootPoint.forward + (UnityEngine.Random.onUnitSphere * scatter));
        if (Physics.Raycast(shot, out hit, propertiesWeapon.Info.MaxDistance))
        {
            GameObject other = hit.collider.gameObject;

            HealthController heal = other.GetComponentInParent<HealthController>();
            if (heal != null && heal.gameObject.CompareTag("Player"))
            {
                // The Player tag is checked on the HealthController's object, not on the collider
                // that was hit. Damage is a fifth of DamageInBody, so 50 becomes 10.
                heal.TakeDamage(propertiesWeapon.Info.DamageInBody / 5, false, hit.point);
                BulletHitPoolController.I.Hit(hit);
            }
            else
            {
                // Colliders tagged AI get no hit effect.
                if (!hit.collider.CompareTag("AI"))
                {
                    BulletHitPoolController.I.Hit(hit);
                }
            }
        }
    }

    public void NoRaycastShot(int posKey)
    {
        RaycastHit hit;
        if (Physics.Raycast(TF.position, TF.right + (UnityEngine.Random.onUnitSphere * scatter), out hit, 100f))
        {
            if (hit.collider.gameObject.layer == 11) return;
            BulletHitSurface surface = hit.collider.gameObject.GetComponent<BulletHitSurface>();
            if (surface != null)
            {
                surface.Hit(hit.point, hit.normal);
            }
        }
    }

    private void CheckPosition(int posKey)
    {
        switch (posKey)
        {
            case 1: { TF.localPosition = leftPos; } break;
            case 2: { TF.localPosition = rightPos; } break;

            default: { TF.localPosition = centerPos; } break;
        }
    }
}
