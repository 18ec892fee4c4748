/*
 * Pre-creates inactive particle effects and hands them out in rotation for bullet impacts and
 * blood. Awake builds one pool of 15 copies per hit prefab plus ten blood effects, all parented
 * under this object and switched off. Each Hit overload finds the struck object, maps its tag to a
 * surface category, picks a hit pool for that category, then places the pooled effect at the
 * impact point facing along the surface normal and activates it. Other scripts reach the pools
 * through the static I, which is set in Awake, so calls must come after that.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools are fixed-size rings with no free list: an effect that is still playing is taken back and
/// restarted when its slot comes round again.
/// </summary>
public class BulletHitPoolController : MonoBehaviour {

	/// <summary>
	/// Last instance to run Awake; callers use it as the single shared pool owner.
	/// </summary>
	public static BulletHitPoolController I;

    public GameObject BloodPoolPrefab;
    public GameObject[] HitPrefabs;

    /// <summary>
    /// Ring of ten blood effects, served by GetBloodObjectFromPool and indexed by bloodCountEff.
    /// </summary>
    GameObject[] BloodPoolPool = new GameObject[10];
    /// <summary>
    /// One array of 15 effects per entry in HitPrefabs; the pool index is the position of the
    /// prefab in HitPrefabs.
    /// </summary>
    GameObject[][] HitPools = new GameObject[6][];
    /// <summary>
    /// Per-pool ring cursor holding the slot handed out most recently, one entry per pool.
    /// </summary>
    int[] lenghIt = new int[6];
    int bloodCountEff = 0;

    /// <summary>
    /// Tints the blood prefab asset blue, both the first child particle system found and the root
    /// one.
    /// </summary>
    void SetBloodPrefabColor()
    {
        BloodPoolPrefab.GetComponentInChildren<ParticleSystem>().startColor = Color.blue;
        BloodPoolPrefab.GetComponent<ParticleSystem>().startColor = Color.blue;
    }

    /// <summary>
    /// Pools are filled here rather than in Start so that they exist before any other script's
    /// Start can request an effect.
    /// </summary>
    void Awake()
    {
        I = this;

        for (int i = 0; i < HitPrefabs.Length; i++)
        {
            HitPools[i] = new GameObject[15];
            for (int j = 0; j < 15; j++)
            {
                // Each copy keeps the prefab's own rotation; position and rotation are set again
                // whenever the copy is handed out.
                HitPools[i][j] = Instantiate(HitPrefabs[i], Vector3.zero, HitPrefabs[i].transform.rotation) as GameObject;
                HitPools[i][j].transform.parent = transform;
                HitPools[i][j].SetActive(false);
            }
        }

        // The count of ten must match the length of BloodPoolPool and the wrap-around value in
        // GetBloodObjectFromPool.
        for (int i = 0; i < 10; i++)
        {
            BloodPoolPool[i] = Instantiate(BloodPoolPrefab, Vector3.zero, BloodPoolPrefab.transform.rotation) as GameObject;
            BloodPoolPool[i].transform.parent = transform;
            BloodPoolPool[i].SetActive(false);
        }
    }

    /// <summary>
    /// Recolours the prefab asset, not the copies Awake has already made; ChangeColor is what tints
    /// individual pooled copies.
    /// </summary>
    void Start()
    {
        BloodPoolPrefab.GetComponentInChildren<ParticleSystem>().startColor = Color.blue;
    }

    /// <summary>
    /// Tints the root particle system of every hit prefab asset blue.
    /// </summary>
    void SetHitPrefabsColor()
    {
        for (int i = 0; i < HitPrefabs.Length; i++)
            HitPrefabs[i].GetComponent<ParticleSystem>().startColor = Color.blue;
    }

    /// <summary>
    /// Tints the first child particle system of each pooled blood copy blue.
    /// </summary>
    void SetBloodPoolColor()
    {
        for (int i = 0; i < BloodPoolPool.Length; i++)
            BloodPoolPool[i].GetComponentInChildren<ParticleSystem>().startColor = Color.blue;
    }

    /// <summary>
    /// Moves the cursor before reading it, so the first call returns slot 1 and slot 0 is reached
    /// only after wrapping. Example: cursor 13 gives slot 14, and the next call wraps to slot 0.
    /// Stopping the particle system lets the caller restart a copy that is still mid-play.
    /// </summary>
    public GameObject GetHitObjectFromPool(int type)
    {
        if (lenghIt[type] < 14)
            lenghIt[type]++;
        else
            lenghIt[type] = 0;

        ParticleSystem part = HitPools[type][lenghIt[type]].GetComponent<ParticleSystem>();
        part.Stop();
        return HitPools[type][lenghIt[type]];
    }

    /// <summary>
    /// Same ring scheme over ten slots: cursor 8 gives slot 9, and the next call gives slot 0. The
    /// search includes inactive children because pooled copies are inactive.
    /// </summary>
    public GameObject GetBloodObjectFromPool()
    {
        if (bloodCountEff < 9)
            bloodCountEff++;
        else
            bloodCountEff = 0;

        ParticleSystem part = BloodPoolPool[bloodCountEff].GetComponentInChildren<ParticleSystem>(true);
        part.Stop();
        return BloodPoolPool[bloodCountEff];
    }

    /// <summary>
    /// Maps a tag to a surface category. Category 0 is the player, 1 is flesh-like targets, 2 wood,
    /// 3 vehicles and metal, 4 dirt, 5 sand and 6 walls or concrete. Hit turns each category into a
    /// hit-pool index.
    /// </summary>
    static Dictionary<string, int> objTags = new Dictionary<string, int>(16)
    {
        {"Player", 0},
        {"Meat", 1},       
        {"AI", 1},
        {"zed", 1},
        {"AIBanda", 1},
        {"Shop", 1},
        {"Wood", 2},
        {"Car", 3},
        {"TrafficCar", 3},
        {"Wreck", 3},
        {"Chaser", 3},
        {"Metal", 3},
        {"Dirt", 4},
        {"Sand", 5},
        {"Walls", 6},
        {"Concrete", 6}
    };

	/// <summary>
	/// Resolves a raycast impact to an effect. Categories map to pools as follows: 0 gives pool 5
	/// if the object has a HealthController and pool 1 otherwise, 1 gives 5, 2 gives 0, 3 gives 1,
	/// 4 gives 3, 5 gives 4, and 6 or any unknown tag gives 2. Example: a "Sand" collider is
	/// category 5 and uses pool 4.
	/// </summary>
	public void Hit(RaycastHit hit)
    {
        var rigidbody = hit.collider.GetComponentInParent<Rigidbody>();
        // Using the rigidbody's object means a hit on a child collider is classed by the tag of
        // the body's root, not the tag of the collider.
        var target = rigidbody == null ? hit.collider.gameObject : rigidbody.gameObject; // Сначала ищим rigidbody, по нему определяем с чем сшиблись
        var p = hit.point;
        var n = hit.normal;

        int kind;
        // Any tag missing from the table becomes -1 and falls through to the default case.
        if (target.tag == null || !objTags.TryGetValue(target.tag, out kind)) kind = -1;

        switch (kind)
        {
            case 0:
                // The HealthController check runs on the struck object, because the argument is
                // evaluated before target is reassigned to the pooled effect.
                target = GetHitObjectFromPool( target.GetComponent<HealthController>() != null ? 5 : 1);
                target.transform.position = p;
                // LookRotation makes the effect's forward axis point along the surface normal,
                // away from the surface.
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 1:
                target = GetHitObjectFromPool(5);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                // Only this overload tints flesh-category impacts blue before activation.
                ChangeColor(target);
                target.SetActive(true);
                break;
            case 2:
                target = GetHitObjectFromPool(0);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 3:
                target = GetHitObjectFromPool(1);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 4:
                target = GetHitObjectFromPool(3);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 5:
                target = GetHitObjectFromPool(4);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 6:
            default:
                target = GetHitObjectFromPool(2);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Recolours the first particle system under obj, searching inactive children as well, so it
    /// also works on a pooled copy that is still switched off.
    /// </summary>
    public void ChangeColor(GameObject obj)
    {
        obj.GetComponentInChildren<ParticleSystem>(true).startColor = Color.blue;
    }

    /// <summary>
    /// Variant for impacts given as a transform: the effect sits at point and faces against
    /// point.forward. Unlike the raycast overload, category 1 is not recoloured and the
    /// HealthController check uses obj rather than the rigidbody root.
    /// </summary>
    public void Hit(Transform point, GameObject obj)
    {
        var rigidbody = obj.GetComponentInParent<Rigidbody>();
        var target = rigidbody == null ? obj : rigidbody.gameObject; // Сначала ищим rigidbody, по нему определяем с чем сшиблись
        var p = point.position;
        // Negated so the effect faces back toward where the shot came from, on the side the
        // transform points away from.
        var n = -point.forward;

        int kind;
        if (target.tag == null || !objTags.TryGetValue(target.tag, out kind)) kind = -1;

        switch (kind)
        {
            case 0:
                target = GetHitObjectFromPool(obj.GetComponent<HealthController>() != null ? 5 : 1);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 1:
                target = GetHitObjectFromPool(5);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 2:
                target = GetHitObjectFromPool(0);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 3:
                target = GetHitObjectFromPool(1);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 4:
                target = GetHitObjectFromPool(3);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 5:
                target = GetHitObjectFromPool(4);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
            case 6:
            default:
                target = GetHitObjectFromPool(2);
                target.transform.position = p;
                target.transform.rotation = Quaternion.LookRotation(n);
                target.SetActive(true);
                break;
        }
    }
}
