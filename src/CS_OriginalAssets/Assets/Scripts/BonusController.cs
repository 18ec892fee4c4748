/*
 * Runs a fixed table of timed bonuses and the timer that polls them. Start builds the table in
 * Init, hooks the plus button and pushes the table to the bonuses panel. Each bonus effect calls
 * StartTimer, whose TimeCount coroutine checks every bonus once per real second and stops when
 * none reports an active state. A separate dictionary holds at most one spawned unique car.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class BonusController : MonoBehaviour 
{
    public static BonusController Instance;

    public UIBonusesPanel UIPanel;
    public HintPanel HintForBonuses;

    public UIPointerDownUpElements PlusButton;


    Coroutine timeCoroutine;
    bool russian;

    /// <summary>
    /// Keyed by integers that ActiveBonusByID and CheckBonusByID reach by casting a GiftType, so a
    /// lookup only hits when the enum's value equals the key given in Init.
    /// </summary>
    Dictionary<int, BonusContainer> bonusesList = new Dictionary<int, BonusContainer>();
    Dictionary<GiftType, UniqueBonus> CreatedBonusesDict = new Dictionary<GiftType, UniqueBonus>();

    /// <summary>
    /// Shared by every TimeCount iteration, so waiting for the frame end allocates nothing per
    /// frame.
    /// </summary>
    YieldInstruction endOfFrame = new WaitForEndOfFrame();
    void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		russian = StaticData.RUL;
		Init ();		
		PlusButton.Callback += OnClickPlusButton;
		this.SetBonuses ();
	}

    private void SetFindGOfalse()
    {
        Debug.Log("把找到的对象设为false");
       if (GameObject.Find("PlusButton")!=null)
       {
                GameObject.Find("PlusButton").SetActive(false);
        }

       if (GameObject.Find("test1")!=null)
       {
                GameObject.Find("test1").SetActive(false);
        }
    }
	void OnEnable()
	{
		StartTimer ();
	}

	void OnDisable()
	{
		// Stopping the coroutine and nulling the handle lets OnEnable's StartTimer launch a fresh
		// one; a stale non-null handle would block it.
		if(timeCoroutine != null)
			StopCoroutine (timeCoroutine);
		timeCoroutine = null;
	}

	void Init()
	{		
		BonusContainer bc = new BonusContainer (string.Empty, GiftType.HEALTH, 
			BonusType.InMoment, 50, AddHealth);

		bc.SetTime (300);

		bonusesList.Add (0, bc);

        bc = new BonusContainer (string.Empty, GiftType.ARMOR, 
			BonusType.InMoment, 50, AddArmor);

		bc.SetTime (300);

		bonusesList.Add (1, bc);

        bc = new BonusContainer (string.Empty, GiftType.COP_STARS, 
			BonusType.InMoment, -2, DecreaseCopStars);

		bc.SetTime (300);

		// Keys are not in insertion order: cop stars take 3 and ammo takes 2.
		bonusesList.Add (3, bc);

        bc = new BonusContainer(string.Empty, GiftType.AMMO,
			BonusType.InMoment, 50, AddAmmo);

		bc.SetTime (60);

		bonusesList.Add (2, bc);
	}

    void OnClickPlusButton(int id, bool status)
    {
        // Only the callback with status false opens the panel.
        if (status)
            return;
        UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ Click BonusPanel } ");
        UIPanel.Active(true);
        UIPanel.CheckBonuses(bonusesList);
    }
   

    bool ViewAds()
    {
        return true;
    }

	void StartTimer()
	{
		if (timeCoroutine == null)
		{
			timeCoroutine = StartCoroutine (TimeCount());
		}		
	}

	public void AddHealth()
	{
		CurrentPlayer.Info.LifeControl.HP += 50;
		UserAnalytics.PushMessageSent ("BONUS_EVENTS:{ +50 HP }");
		StartTimer ();
	}

	public void AddArmor()
	{
		CurrentPlayer.Info.LifeControl.ARMOR += 50;
		UserAnalytics.PushMessageSent ("BONUS_EVENTS:{ +50 ARMOR }");
		StartTimer ();
	}

	public void DecreaseCopStars()
	{
		// The Stars setter clamps to 0–5 and recomputes the crime state, so from 1 star the -2
		// lands on 0 and clears the wanted level.
		if(PoliceController.Instance.Stars > 0)
		{
			PoliceController.Instance.Stars -= 2;
			UserAnalytics.PushMessageSent ("BONUS_EVENTS:{ -2 Police Stars }");
		}
			
		StartTimer ();
	}

	public void AddAmmo()
	{
		PlayerController.I.ControlWeapon.AddWeaponAllAmmo (50);
		UserAnalytics.PushMessageSent ("BONUS_EVENTS:{ +50 ammo all weapons }");
		StartTimer ();
	}

	public void TakeUniqueCar()
	{
		if(!CreatedBonusesDict.ContainsKey(GiftType.UNIQUE_CAR))
		{
			// The car spawns 10 units ahead of the player and 2 units up, with the player's
			// rotation.
			GameObject car = CarShopManager.Instance.CreateCar (CarsKinds.Dominator, 
				CurrentPlayer.Info.TF.position + CurrentPlayer.Info.TF.forward * 10f + Vector3.up * 2f, 
				CurrentPlayer.Info.TF.rotation);

			if(car != null)
				CreatedBonusesDict.Add(GiftType.UNIQUE_CAR, new UniqueBonus(car));
		}	
		StartTimer ();
		ViewAds ();
	}

	void DestroyUniqueCar(BonusType type)
	{
		UniqueBonus bonus;
		if(CreatedBonusesDict.TryGetValue(GiftType.UNIQUE_CAR, out bonus))
		{
			// A player driving this car is ejected first, so they are not carried off with it.
			if(CurrentPlayer.CurrentObjectPlayerControl == bonus.BonusObject.transform)
			{
				PlayerController.I.CarControl.GetOutOfVehicle ();
			}

			// Physics is frozen, the car is lifted 100 units and destroyed 3 seconds later;
			// removing the entry lets TakeUniqueCar spawn another.
			bonus.BonusObject.GetComponent<Rigidbody> ().isKinematic = true;
			bonus.BonusObject.transform.position += Vector3.up * 100f;
			Destroy (bonus.BonusObject, 3f);
			CreatedBonusesDict.Remove (GiftType.UNIQUE_CAR);
		}
	}

	public void TakeUniqueWeapon()
	{		
		StartTimer ();
		ViewAds ();
	}

	public void TakeHulkGloves()
	{		
		StartTimer ();
		ViewAds ();
	}

	//Set information about bonuses to panel
	public void SetBonuses()
	{
		// Unity's bool test on UIPanel skips an unassigned or destroyed panel.
		if (UIPanel && bonusesList.Count > 0) 
		{
			UIPanel.SetAllBonuses (bonusesList);
		}
	}

	public void ActiveBonusByID(GiftType gift)
	{
		BonusContainer container;
		if(bonusesList.TryGetValue((int)gift, out container))
		{
			container.ActivateBonus ();
		}
	}

	public bool CheckBonusByID(GiftType gift)
	{
		BonusContainer container;
		if(bonusesList.TryGetValue((int)gift, out container))
		{
			return container.CheckAvailable();
		}
		return false;
	}

	IEnumerator TimeCount()
	{
		// realtimeSinceStartup keeps the one-second tick independent of Time.timeScale.
		float time = Time.realtimeSinceStartup + 1f;
		int count;
		while(true)
		{
			yield return endOfFrame;
			if(time <= Time.realtimeSinceStartup)
			{
				count = 0;
				foreach(var bonus in bonusesList.Values)
				{
					if (bonus.CheckState ())
						count++;
				}
				time = Time.realtimeSinceStartup + 1f;
				if (count == 0)
					break;
			}
		}
		// Reached only after the loop breaks; clearing the handle lets StartTimer start the loop
		// again.
		timeCoroutine = null;
	}
}
