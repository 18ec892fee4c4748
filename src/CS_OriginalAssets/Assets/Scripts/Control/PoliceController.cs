/*
 * Manages police cops and the 0–5 star wanted level. Start launches three loops: GenerateWalkers
 * spawns one walking cop per frame, CheckPoliceVisibility every 4 seconds moves distant cops to
 * the pool, and CheckStars every second drains the wanted timer and brings in reinforcements.
 * Crimes raise a rating through AddCrimeStar; crossing a ratingLevels threshold sets Stars, whose
 * setter resets rating and crimeTime and raises events. livedPolicemans and pull are shared by all
 * spawners, and the code shown moves cops between them instead of destroying them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoliceController : MonoBehaviour
{
    public static PoliceController Instance;
    public bool freezeStarTimer = false;
    public GameObject[] PolicePrefabs;
	[Header("Policemans: ")]
	public List<CopNPC> livedPolicemans;
	/// <summary>
	/// Pool of cops removed from livedPolicemans; MakePoliceman and CheckStars take from its front
	/// before instantiating a new prefab.
	/// </summary>
	public List<CopNPC> pull;	
	private Transform playerTransform;	
	private HealthController playerHealther;
	private Damager playerDamager;
	private int CrimeLVL = 0;
	/// <summary>
	/// Remaining wanted time in seconds at 30 per star; CheckStars derives the star count from it
	/// by rounding up.
	/// </summary>
	private float crimeTime = 0;
    [HideInInspector]
    public GameObject UserCar;
    [HideInInspector]
    public Transform UserCarTransform;
    [HideInInspector]
    public bool userInCar = false;

    public event UnityEngine.Events.UnityAction StarsAdded;
    public event UnityEngine.Events.UnityAction StarsSetToZero;

    /// <summary>
    /// The setter clamps to 0–5, so a level 6 returned by CheckRequests becomes 5, then
    /// AddCrimeRating resets rating and crimeTime.
    /// </summary>
    public int Stars
    {
        get { return this.CrimeLVL; }
        set
        {
            this.CrimeLVL = Mathf.Clamp
                (value, 0, 5);

            this.AddCrimeRating();
        }
    }
    public System.Action<int> ChangeStars;

    GameObject policemanObject;
	CopNPC policeComponent;
	int b;

	//Police settings: --------------------
	[Header("Police settings: ")]
	public int MaxPolicemansInGroup = 5;
	public int MaxPolicemansNumber = 50;
	public int AvgMobsInSquad = 3;
	public float CrimeLevel = 0.2f;

    //CrimeProgress: [0]->[1]  [1]->[2]  [2]->[3]  [3]->[4]  [4]->[5]->and lastone
    int rating = 0;
    
    /// <summary>
    /// The index is the star level and the value is the rating needed to reach it; rating is
    /// clamped to 1000, so entries above 700 are never met.
    /// </summary>
    private int[] ratingLevels = new int[]
	{
		0,10,50,100,200,400,700,100500,10000000
	};

    YieldInstruction starsCheckWait;

    //Timers
    float checkItTime = 4f;
    float secondsPerStar = 30f;
	float checkTime = 1f;
	int timerCheck = 0;

	//Ignoring volume
	private float minDistView = 100f;
	/// <summary>
	/// Overwritten in Awake with minDistView squared, 10000.
	/// </summary>
	private float sqrMinDist = 40000f;
    private float nearPointMinDist = 45f * 45f;

    void Awake()
	{
		// A second instance destroys its own GameObject, leaving the first as Instance.
		if (Instance == null)
			Instance = this;
		else
			Destroy(this.gameObject);

		pull = new List<CopNPC>();
		livedPolicemans = new List<CopNPC>();
		sqrMinDist = minDistView*minDistView;
	}

	void Start()
	{
		playerTransform = CurrentPlayer.Info.TF;
		playerHealther =CurrentPlayer.Info.LifeControl;
		playerDamager = CurrentPlayer.Info.DamagerControl;

		// The cap scales with frame rate: 20 cops above 60 FPS, about 14 above 30, and 10 at 30 or
		// below.
		MaxPolicemansNumber = (int)(20f * (TimeManager.FPS <= 60 ? (TimeManager.FPS > 30 ? 0.7f : 0.5f) : 1f));
		StartCoroutine (GenerateWalkers ());
		StartCoroutine (CheckStarsInTime());
		StartCoroutine (CheckPolicemansInTime());

		PlayerController.I.CarControl.InVehicle += OnInVehicle;
		PlayerController.I.CarControl.OutVehicle += OnOutVehicle;
    }

    void OnInVehicle(VehicleInfo curVeh)
    {
        SetUserCar(curVeh.GO);
    }

    void OnOutVehicle(VehicleInfo curVeh)
    {
        LeaveCar();
    }

    public void DeletePolice(CopNPC police)
	{
		// Only a cop found in livedPolicemans is moved to the pool, and never added to it twice.
		int index = livedPolicemans.IndexOf (police);
		if (index != -1) 
		{
			livedPolicemans.RemoveAt (index);
			if (!pull.Contains (police))
				pull.Add (police);
		}
    }

	IEnumerator CheckPolicemansInTime()
	{
		YieldInstruction wait = new WaitForSeconds(checkItTime);
		while(true)
		{
			yield return wait;
			CheckPoliceVisibility ();
		}
	}

	void CheckPoliceVisibility()
	{		
		Vector3 tocheck = playerTransform.position;
        float dist;

		int count = livedPolicemans.Count;
		for (int i = 0; i < count;++i)
		{
			CopNPC cn = livedPolicemans [i];

			if (cn != null && cn.myHealther.isLived)
            {
                dist = (tocheck - cn.selfTrans.position).sqrMagnitude;
                // A living cop over 100 units away is pooled and hidden; DeletePolice removes it
                // from the list, so i and count step back to visit the element that shifted into
                // this slot.
                if (dist < sqrMinDist)
                {
                    cn.selfGO.SetActive(true);
                }
                else if (dist >= sqrMinDist)
                {
                    cn.createForPursuit = false;
					DeletePolice (cn);
                    count--;
                    i--;
                    cn.selfGO.SetActive(false);
                }               
			}
		}
	}
		
	IEnumerator GenerateWalkers()
	{
		YieldInstruction before = new WaitForEndOfFrame ();
		// MaxPolicemansNumber is read on each iteration; an iteration with no sidewalk points
		// spawns nothing but still counts.
		for (int i = 0; i < MaxPolicemansNumber; ++i) 
		{
			yield return before;
            if (SidewalkLanes.I.points.Count > 0)
            {
                policemanObject = Instantiate(PolicePrefabs[Random.Range(0, PolicePrefabs.Length)],
                    SidewalkLanes.I.points[Random.Range(0, SidewalkLanes.I.points.Count)].position, Quaternion.identity) as GameObject;
                policemanObject.name += policemanObject.GetInstanceID();
                policeComponent = policemanObject.GetComponent<CopNPC>();
                policeComponent.controller = this;
                policeComponent.SetParametersForCop(Random.Range(30, 50), 0.5f, 0.3f, Random.Range(17.5f, 25f), 5, true, false);
                policeComponent.SetIgnoreWalking(false);
                livedPolicemans.Add(policeComponent);
			}
		}
	}
		
	void AddCrimeRating()
    {
        // Stars jumps the rating to its level's threshold and refills crimeTime; for example, 2
        // stars give rating 50 and 60 seconds.
        this.rating = this.CrimeLVL != 0 ? this.ratingLevels[CrimeLVL] : 0;
        this.crimeTime = CrimeLVL * secondsPerStar;
        if (CrimeLVL == 0)
            this.SetStarsToZero();
        else if (CrimeLVL >= 1)
        {
            if (this.StarsAdded != null)
            {
                this.StarsAdded();
            }
            if (ChangeStars != null)
                ChangeStars(Stars);
        }
    }

    public  bool CanAddStars = true;
    public void AddCrimeStar(int points = 1)
    {
        if (!CanAddStars)
            return;

        // Example: at 1 star with rating 10, adding 45 gives 55, CheckRequests returns 2, so Stars
        // becomes 2, rating resets to 50 and crimeTime to 60.
        rating = Mathf.Clamp(rating + points, 0, 1000);

        int level = CheckRequests(rating);

        if (CrimeLVL < 5 && level != -1)
            this.Stars = level;
        else
        {
            // Without a level change, each point adds 2 seconds, capped at a full bar for the
            // current level: at 2 stars, 59 plus 2 clips to 60. A rating of 0 leaves the timer
            // untouched.
            if (rating == 0)
                return;

            this.crimeTime += points * 2;

            if (crimeTime > CrimeLVL * secondsPerStar)
                crimeTime = CrimeLVL * secondsPerStar;
        }
	}
	
	int CheckRequests(int rate)
	{
		// Scans from the top threshold down and returns the highest level the rate reaches that is
		// above CrimeLVL, or -1.
		for (int i = ratingLevels.Length-1; i > 0; i--) 
		{
			if(rate >= ratingLevels[i] && i > CrimeLVL) 
			{
				return i;
			}
		}
		return -1;
	}

	IEnumerator CheckStarsInTime()
	{
		starsCheckWait = new WaitForSeconds (checkTime);
		while (true) 
		{
			yield return starsCheckWait;
			CheckStars ();
		}
	}
     
    public void CheckStars()
    {
        // A dead player clears the stars unless freezeStarTimer blocks SetStarsToZero.
        if (!playerHealther.isLived)
        {
            SetStarsToZero();
        }

        if (crimeTime <= 0)
        {
            return;
        }

        //уменьшает количество звезд, если игрок не в режиме атаки и 
        //если не было столкновений с полицией
        if (!playerDamager.FightMode && !CheckPolicemansInRadius() && !freezeStarTimer)
        {
            crimeTime -= checkTime;
        }
        // The left CrimeLVL is read before the assignment, so this tests for a change; when
        // crimeTime falls from 31 to 30 at 2 stars, the level becomes 1, rating drops to 10 and
        // ChangeStars fires. Writing the field bypasses the Stars setter and StarsAdded.
        if (CrimeLVL != (CrimeLVL = Mathf.CeilToInt(crimeTime / secondsPerStar)) && CrimeLVL > 0)
        {
            rating = ratingLevels[CrimeLVL];
            if (ChangeStars != null)
                ChangeStars(CrimeLVL);
        }

        if (crimeTime <= 0)
        {
            SetStarsToZero();
        }
        else if (CrimeLVL >= 1)
        {
            timerCheck++;

            // Interval between reinforcements in checks: 13 at 1 star, down to 1 at 5 stars.
            int addTime = 16 - 3 * CrimeLVL;
            MaxPolicemansNumber = (int)(20f * (TimeManager.FPS <= 60 ? (TimeManager.FPS > 30 ? 0.7f : 0.5f) : 1f));

            if (timerCheck >= addTime && livedPolicemans.Count < MaxPolicemansNumber)
            {
                var point = SidewalkLanes.I.GetNearPoint(playerTransform, 2000f);

                if (point != null)
                {
                    // First reuses a walking cop that is not attacking, at least about 71 units
                    // away (squared 5000) and not inside a car; that cop keeps its current HP.
                    policeComponent = FindWalkerPoliceman();

                    if (policeComponent != null)
                    {
                        policeComponent.selfGO.SetActive(true);
                        policeComponent.SetParametersForCop(policeComponent.myHealther.HP, 0.5f, 0.3f, Random.Range(25f, 30f), 5, false, true);
                    }
                    else
                    {
                        // Otherwise a pooled cop is moved to the sidewalk point, or a random
                        // prefab is instantiated there.
                        if (pull.Count > 0)
                        {
                            policeComponent = pull[0];
                            pull.RemoveAt(0);
                            policeComponent.selfTrans.position = point.position;

                        }
                        else
                        {
                            policemanObject = Instantiate(PolicePrefabs[Random.Range(0, 100) % PolicePrefabs.Length],
                                point.position, Quaternion.identity) as GameObject;

                            if (policemanObject != null)
                            {
                                policemanObject.name += policemanObject.GetInstanceID();
                                policeComponent = policemanObject.GetComponent<CopNPC>();
                            }
                        }
						// A cop under a SimpleCarController is left unconfigured and untracked.
						if (policeComponent != null && policeComponent.GetComponentInParent<SimpleCarController>() == null)
                        {
                            policeComponent.controller = this;
                            policeComponent.selfGO.SetActive(true);
                            policeComponent.SetParametersForCop(Random.Range(40, 60), 0.5f, 0.3f, Random.Range(25f, 30f), 5, false, true);
                            if (!livedPolicemans.Contains(policeComponent))
                                livedPolicemans.Add(policeComponent);
                        }
                    }
                }
                // The counter resets only after a spawn attempt, so while the cap is reached the
                // attempt repeats on each check.
                timerCheck = 0;
            }
        }
    }

    public GameObject MakePoliceman()
    {
        // Follows the same pool-then-prefab path as CheckStars without reusing walkers; returns
        // null when no sidewalk point is found.
        var point = SidewalkLanes.I.GetNearPoint(playerTransform, 2000f);
        if (point == null)
            return null;

        if (pull.Count > 0)
        {
            policeComponent = pull[0];
            pull.RemoveAt(0);
            policeComponent.selfTrans.position = point.position;
            policemanObject = policeComponent.selfGO;
        }
        else
        {
            policemanObject = Instantiate(PolicePrefabs[Random.Range(0, 100) % PolicePrefabs.Length],
                point.position, Quaternion.identity) as GameObject;

            if (policemanObject != null)
            {
                policemanObject.name += policemanObject.GetInstanceID();
                policeComponent = policemanObject.GetComponent<CopNPC>();
            }
        }
        
        if (policeComponent != null)
        {
            policeComponent.controller = this;
            policeComponent.selfGO.SetActive(true);
            policeComponent.SetParametersForCop(Random.Range(40, 60), 0.5f, 0.3f, Random.Range(25f, 30f), 5, false, true);
            if (!livedPolicemans.Contains(policeComponent))
                livedPolicemans.Add(policeComponent);
        }
        
        return policemanObject;
    }

    CopNPC FindWalkerPoliceman()
    {
        foreach(CopNPC cop in livedPolicemans)
        {
            if (cop.behaviorType != PolicemanState.Attack)
            {
				if ((cop.selfTrans.position - playerTransform.position).sqrMagnitude >= 5000f && cop.GetComponentInParent<SimpleCarController>() == null)
                    return cop;
            }
        }
        return null;
	}

	public void SetStarsToZero()
	{
        // Does nothing while freezeStarTimer is set, including when the player dies.
        if (!freezeStarTimer)
        {
            rating = 0;
            CrimeLVL = 0;
            crimeTime = 0;
            if (livedPolicemans.Count > 0)
            {
                // Active and pooled cops alike are reactivated if hidden and have their targets
                // cleared.
                foreach (CopNPC cop in livedPolicemans)
                {
                    if (cop != null)
                    {
                        if (!cop.isActiveAndEnabled)
                            cop.gameObject.SetActive(true);
                        cop.DeleteTarget();
                    }
                }
            }
            if (pull.Count > 0)
            {
                foreach (CopNPC cop in pull)
                {
                    if (cop != null)
                    {
                        if (!cop.isActiveAndEnabled)
                            cop.gameObject.SetActive(true);
                        cop.DeleteTarget();
                    }
                }
            }

            if (this.StarsSetToZero != null)
            {
                this.StarsSetToZero();
            }
            if (this.ChangeStars != null)
                this.ChangeStars(this.Stars);
        }
	}
    
    public void SetUserCar(GameObject car)
    {
        userInCar = true;
        this.UserCar = car;
        this.UserCarTransform = car.transform;
    }
    public void SetUserCar(Transform car)
    {
        userInCar = true;
        this.UserCar = car.gameObject;
        this.UserCarTransform = car;
    }

    public void LeaveCar()
    {
        userInCar = false;
        this.UserCar = null;
        this.UserCarTransform = null;
    }

    private bool CheckPolicemansInRadius()
    {
        // Compared against squared distance, so the radius is 25 units.
        float checkDistance = 25 * 25;

        if (this.playerTransform != null)
        {
            foreach(CopNPC cn in livedPolicemans)
            {
                if (cn != null && cn.gameObject.activeInHierarchy)
                {
                    if ((cn.selfTrans.position - playerTransform.position).sqrMagnitude <= checkDistance)
                        return true;
                }
            }
        }
        return false;
    }
}
