/*
 * Spawns bandit NPCs around the player and turns them on or off by distance. Start sets a cap from
 * the frame rate, creates roaming walkers, then starts a coroutine that calls
 * CheckBanditsVisibility every few seconds. That pass sets each living bandit's active state. At
 * start points with no band and at a middle distance from the player, it calls GenerateBands to
 * spawn a new group. GenerateBands reuses objects from pull before instantiating, wires each
 * member's Friends list and centre, and registers every member in livedBandits, which both the cap
 * check and the visibility pass read. DeleteBandit takes a bandit out of these lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BanditController : MonoBehaviour
{
    /// <summary>
    /// Set to the first instance in Awake; any later instance destroys its own GameObject.
    /// </summary>
    public static BanditController Instance;

    #region External Fields

    public GameObject[] BanditPrefabs;
    public Transform[] BanditStartPoints;
    /// <summary>
    /// Every bandit that counts against MaxBandits and is checked by the visibility pass, walkers
    /// and band members alike.
    /// </summary>
    public List<BanditNPC> livedBandits;
    /// <summary>
    /// Bandits waiting for reuse; GenerateBands takes entries from the front before it instantiates
    /// new prefabs.
    /// </summary>
    public List<BanditNPC> pull;

    #endregion

    #region Internal Fields

    private const int MAX_BANDITS_NUMBER = 20;

    private List<int> deletedBandits;

    private Transform playerTransform;
    private List<int> freePointsForBandits;

    /// <summary>
    /// Radius within which bandits are shown; Start squares it into sqrMinDistance (75 becomes
    /// 5625), replacing the 1000 below before it is used.
    /// </summary>
    private float minDistForViewing = 75;
    private float sqrMinDistance = 1000f;
    public int MaxBanditsInGroup = 5;
    /// <summary>
    /// Recomputed from the frame rate in Start and on each GenerateBands call, so an inspector
    /// value does not last.
    /// </summary>
    public int MaxBandits = 20;
    public int AvgMobsInBand = 3;
    private float CheckIntervalTime = 2.5f;

    #endregion

    void Awake()
    {
        if (Instance == null) { Instance = this; } else { Destroy(gameObject); }
        pull = new List<BanditNPC>();
        freePointsForBandits = new List<int>();
    }

    void Start()
    {
        // sqrMinDistance and livedBandits must be set before GenerateWalkers adds to the list; the
        // coroutine's first check comes one interval later.
        playerTransform = CurrentPlayer.Info.TF;
		MaxBandits = BanditsNumberByFPS();
        sqrMinDistance = minDistForViewing * minDistForViewing;
        livedBandits = new List<BanditNPC>();
        GenerateWalkers();
        StartCoroutine(CheckBanditsOnPoint(CheckIntervalTime));
    }

	/// <summary>
	/// Scales the cap of 20 by frame rate: above 60 FPS gives 20, above 30 up to 60 gives 14 (20 ×
	/// 0.7), and 30 or lower gives 10.
	/// </summary>
	private int BanditsNumberByFPS()
	{
		return (int)(MAX_BANDITS_NUMBER * ((TimeManager.FPS <= 60) ? ((TimeManager.FPS > 30) ? 0.7f : 0.5f) : 1.0f)); 
	}

    /// <summary>
    /// Thin wrappers over GenerateBands; the random variant still uses start point 0, while
    /// CheckBanditsVisibility uses the simple and ghetto ones.
    /// </summary>
    void GeneratedRandomBands(int nums) { GenerateBands(generatedNumber: nums, createGhetto: false, pointNumber: 0); }
    void GeneratedSimpleBands(int nums, int point) { GenerateBands(generatedNumber: nums, random: false, createGhetto: false, pointNumber: point); }
    void GeneratedGhettoBands(int nums, int point) { GenerateBands(generatedNumber: nums, random: false, createGhetto: true, pointNumber: point); }

    /// <summary>
    /// Creates a third of MaxBandits as walkers (20 gives 6, 14 gives 4) at the prefab's own
    /// position, with no band point or centre set.
    /// </summary>
    private void GenerateWalkers()
    {
        int walkerNumber = MaxBandits / 3;
        for (int i = 0; i < walkerNumber; i++)
        {
            GameObject bandit = Instantiate(BanditPrefabs[Random.Range(0, BanditPrefabs.Length)]) as GameObject;
            bandit.name += bandit.GetInstanceID();
            BanditNPC bs_script = bandit.GetComponent<BanditNPC>();
            bs_script.isWalker = true;
            bs_script.Controller = this;
            // An odd roll out of 0–99 makes a common walker, about half the time. Integer
            // Random.Range excludes its upper bound, so health is 30–45 for common walkers and
            // 40–60 for the rest.
            bool ifCommon = (Random.Range(0, 100) % 2) == 1;
			bs_script.SetParametersForBandit(banditHealth: ifCommon ? Random.Range(30, 46) : Random.Range(40, 61), banditRunSpeed: 0.5f, banditWalkSpeed: 0.3f, banditVisibilityRadius: Random.Range(15f, 20f),
				banditDamage: 1, banditAggressive: ifCommon ? Random.Range(2, 5) : Random.Range(4, 11), chanceHaveGun: 100);
            livedBandits.Add(bs_script);
        }
    }

    /// <summary>
    /// Spawns generatedNumber bands at BanditStartPoints[pointNumber]; the random flag is not read.
    /// Each band is a ring of members around the point, all facing its centre.
    /// </summary>
    private void GenerateBands(int generatedNumber = 1, bool random = true, bool createGhetto = false, int pointNumber = 0)
    {
        int leadersNum = 0;
        int friendNum = 0;
        int bandNum = 0;
        int pntNum = 0;
        int typeMob;
        Vector3 cntr = Vector3.zero;
        List<GameObject> banditsInGroup;
        int commander = 0;
        float centerMobsDistance = 0.95f;

        MaxBandits = BanditsNumberByFPS();
        
        for (int i = 0; i < generatedNumber; i++)
        {
            bool isPointFree = false;
            banditsInGroup = new List<GameObject>();
            // Band size is 2 to MaxBanditsInGroup. If it would pass the cap it shrinks to the room
            // left; for example, 12 living with a cap of 14 leaves 2. With fewer than 2 slots the
            // loop stops.
            bandNum = Random.Range(2, MaxBanditsInGroup + 1);
            int lived = livedBandits.Count;
            if (lived + bandNum > MaxBandits)
            {
                bandNum = MaxBandits - lived;
                if (bandNum < 2) { break; }
            }
            // One leader slot per three members: size 2 gives 0, sizes 3 to 5 give 1.
            leadersNum = bandNum / 3;
            pntNum = pointNumber;
            cntr = BanditStartPoints[pntNum].position;
            bool isGhetto = createGhetto;
            isPointFree = true;
            if (isPointFree)
            {
                // Both divisions are integer. The ring radius is multiplied by 1 for 2 or 3
                // members and by 2 for 4 or 5, and the angle step is 180, 120, 90 or 72 degrees.
                // The radius factor compounds across bands within one call.
                centerMobsDistance *= bandNum / 2;
                float angleStep = 360 / bandNum;
                for (int b = 0; b < bandNum; b++)
                {
                    typeMob = Random.Range(0, 100) % BanditPrefabs.Length;
                    Vector3 offset = new Vector3((centerMobsDistance) * Mathf.Cos(b * angleStep * Mathf.PI / 180f), 0, (centerMobsDistance) * Mathf.Sin(b * angleStep * Mathf.PI / 180f));
                    GameObject tempBandit;
                    // A reused object keeps whatever prefab it came from, so typeMob only matters
                    // when instantiating.
                    if (pull.Count > 0)
                    {
                        tempBandit = pull[0].gameObject;
                        tempBandit.transform.position = cntr + offset;
                        tempBandit.transform.rotation = Quaternion.identity;
                        if (!livedBandits.Contains(pull[0])) { livedBandits.Add(pull[0]); }
                        pull.RemoveAt(0);
                    }
                    else { tempBandit = Instantiate(BanditPrefabs[typeMob], cntr + offset, Quaternion.identity) as GameObject; }
                    tempBandit.name += tempBandit.GetInstanceID();
                    banditsInGroup.Add(tempBandit);
                    BanditNPC bs_script = tempBandit.GetComponent<BanditNPC>();
                    if (!livedBandits.Contains(bs_script)) { livedBandits.Add(bs_script); }
                    tempBandit.transform.LookAt(cntr);
                }

                // Runs after the whole group exists, so each Friends list can hold every other
                // member.
                for (int b = 0; b < banditsInGroup.Count; b++)
                {
                    GameObject band = banditsInGroup[b];
                    if (band != null)
                    {
                        BanditNPC bs_script = band.GetComponent<BanditNPC>();
                        bs_script.Controller = this;
                        bs_script.Friends = new List<BanditNPC>();
                        foreach (GameObject other in banditsInGroup)
                        {
                            if (!band.Equals(other)) { bs_script.Friends.Add(other.GetComponent<BanditNPC>()); }
                        }
                        bs_script.bandPoint = pntNum;
                        bs_script.Center = cntr;
                        bs_script.isGhetto = isGhetto;
						// friendNum stays 0, so bands of 2 get a gun chance of 0 and bands of 3 to
						// 5 get 15–29 for each member. Ghetto bands use the higher health and
						// aggression ranges.
						bs_script.SetParametersForBandit(banditHealth: !isGhetto ? Random.Range(30, 46) : Random.Range(40, 61), banditRunSpeed: 0.5f, banditWalkSpeed: 0.3f,
							banditVisibilityRadius: Random.Range(15f, 20f), banditDamage: 1, banditAggressive: !isGhetto ? Random.Range(2, 5) : Random.Range(4, 11), 
							chanceHaveGun: ((leadersNum <= friendNum) ? 0 : Random.Range(15, 30)));
                    }
                }
                // One random member of the band gets a timer of 10 to 20 seconds.
                commander = Random.Range(0, 100) % bandNum;
                banditsInGroup[commander].GetComponent<BanditNPC>().SetTimer(Random.Range(10f, 20f));

                for (int b = 0; b < banditsInGroup.Count; b++)
                {
                    GameObject band = banditsInGroup[b];
                    if (band != null)
                    {
                        // Members spawned beyond the viewing radius start inactive. Bands spawned
                        // by the visibility pass, at 1.5 to 2 times the squared radius, always do.
                        if ((playerTransform.position - band.transform.position).sqrMagnitude > sqrMinDistance) { band.SetActive(false); }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the bandit from livedBandits, and from pull only when it was also in livedBandits;
    /// unknown bandits are ignored.
    /// </summary>
    public void DeleteBandit(BanditNPC bandit)
    {
        int ind = livedBandits.IndexOf(bandit);
        if (ind != -1)
        {
            livedBandits.Remove(bandit);
            ind = pull.IndexOf(bandit);
            if (ind != -1) { pull.Remove(bandit); }
        }
    }

    /// <summary>
    /// Returns false if any living bandit uses the point or any entry is null; returns true for an
    /// empty list.
    /// </summary>
    private bool CheckPoint(int pnt)
    {
        int max = livedBandits.Count;
        if (livedBandits != null && max > 0)
        {
            for (int i = 0; i < max; i++)
            {
                BanditNPC bc_script = livedBandits[i];
                if (bc_script != null && bc_script.bandPoint == pnt || bc_script == null) { return false; }
            }
        }
        return true;
    }

    /// <summary>
    /// Loops for the object's lifetime; the first check happens one interval after Start.
    /// </summary>
    IEnumerator CheckBanditsOnPoint(float intervalTime)
    {
        while (true)
        {
            yield return new WaitForSeconds(intervalTime);
            CheckBanditsVisibility();
        }
    }

    /// <summary>
    /// Collects the band points that still have living members, sets each bandit's active state by
    /// distance, then may spawn one band at each remaining point.
    /// </summary>
    void CheckBanditsVisibility()
    {
        freePointsForBandits.Clear();
        int roll = 0;
        int pNum = -1;
        int bLen = livedBandits.Count;
        if (bLen > 0)
        {
            for (int i = 0; i < bLen; i++)
            {
                BanditNPC person = livedBandits[i];
                if (person != null)
                {
                    float dist;
                    // Walkers are measured from themselves and band members from their start
                    // point, so distance alone switches a whole band together.
                    if (person.isWalker)
                    {
                        Vector3 dir = playerTransform.position - person.transform.position;
						dist = dir.sqrMagnitude;
                    }
                    else
                    {
                        pNum = person.bandPoint;
                        if (!freePointsForBandits.Contains(pNum)) { freePointsForBandits.Add(pNum); }
                        Vector3 dir = playerTransform.position - BanditStartPoints[pNum].position;
						dist = dir.sqrMagnitude;
                    }
                    // Inside the radius a bandit is active; at twice the squared radius or more
                    // (about 106 units for 75) it is inactive. In between it is active only if
                    // some friend is. Friends earlier in livedBandits already have this pass's
                    // state; later ones still have the last pass's state.
                    if (dist < sqrMinDistance) { person.gameObject.SetActive(true); }
                    else if (dist >= 2 * sqrMinDistance) { person.gameObject.SetActive(false); }
                    else
                    {
                        BanditNPC bs;
                        bool activeFriend = false;
                        // Null friends are removed in place, and f steps back so the next entry is
                        // not skipped.
                        for (int f = 0; f < person.Friends.Count; f++)
                        {
                            bs = person.Friends[f];
                            if (bs != null && bs.gameObject.activeInHierarchy)
                            {
                                activeFriend = true;
                                break;
                            }
                            else if (bs == null) { person.Friends.RemoveAt(f); f--; }
                        }
                        person.gameObject.SetActive(activeFriend);
                    }
                }
            }
        }

        // Spawns only at points with no band, while the player is 1.5 to 2 times the squared
        // radius away (about 92 to 106 units for 75), and only below MaxBandits.
        for (int i = 0; i < BanditStartPoints.Length; i++)
        {
            if (!freePointsForBandits.Contains(i))
            {
                Vector3 dir = playerTransform.position - BanditStartPoints[i].position;
                if (dir.sqrMagnitude >= 1.5 * sqrMinDistance)
                {
                    if ((playerTransform.position - BanditStartPoints[i].position).sqrMagnitude <= 2 * sqrMinDistance)
                    {
                        if (livedBandits.Count < MaxBandits)
                        {
                            // One roll in five makes a ghetto band.
                            roll = Random.Range(0, 1000) % 5;
                            if (roll == 0) { GeneratedGhettoBands(1, i); }
                            else { GeneratedSimpleBands(1, i); }
                        }
                    }
                }
            }
        }
    }
}
