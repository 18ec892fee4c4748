using UnityEngine;

// A surface that shows a bullet hit effect from BulletHitPoolController
public class BulletHitSurface : MonoBehaviour
{
    /// <summary>
    /// Pool index passed to GetHitObjectFromPool. It picks which hit effect this surface spawns.
    /// </summary>
    public int hitType;

    public void Hit(Vector3 point, Vector3 normal)
    {
        GameObject effect = BulletHitPoolController.I.GetHitObjectFromPool(hitType);
        effect.transform.position = point;
        effect.transform.rotation = Quaternion.LookRotation(normal);
        effect.SetActive(true);
    }
}
