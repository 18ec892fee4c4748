/*
 * Drives a scripted tutorial enemy along a list of waypoints and through one cover firefight.
 * Reaching a waypoint and the cover combat's end event both lead into CutSceneAction, which steps
 * through stages held in combatReady and combatEnd. The combat start event sets combatStart, after
 * which Update alternates bursts of fire and pauses. Past the last waypoint the component disables
 * itself, and OnDisable then drops its event subscriptions.
 */
using UnityEngine;

[RequireComponent(typeof(ImprovedAICharacterControl))]
public class TutorialZed : AnimatorLoopListener 
{

	public GameObject[] waypoints = null;
	public TutorialHandler tutor;

	public Transform target;


	bool combatReady;
	bool combatStart;
	bool combatEnd;

	int currentWaypoint = 0;

	public TutorialCoverSystem tutorCoverCombat;

	private ImprovedAICharacterControl controller;

	Animator anim;

	float timer = 0;
	private float gunTimer = 0f;
	public float gunCooldown = 0.3333f;

	public Gunfire shootModule;
	public AudioSource shotSound;

	private void Awake () 
	{
		controller = GetComponent<ImprovedAICharacterControl>();
	}

	void Start () 
	{
		anim = GetComponent<Animator>();
		controller.SetTarget(waypoints[currentWaypoint].transform);
	}

	private void OnEnable()
	{
		controller.WasReachedTarget += CutSceneAction;
		tutorCoverCombat.OnCombatStart += CombatStart;
		tutorCoverCombat.OnCombatEnd += CutSceneAction;
	}

	private void OnDisable()
	{
		controller.WasReachedTarget -= CutSceneAction;
		tutorCoverCombat.OnCombatStart -= CombatStart;
		tutorCoverCombat.OnCombatEnd -= CutSceneAction;
	}

	void Update () 
	{
		if (!combatStart)
		{
			shootModule.gameObject.SetActive(false);
			return;
		}else{
			shootModule.gameObject.SetActive(true);
		}

		if (combatStart && !combatEnd)
		{
			// The timer starts at 0, so firing begins on the first combat frame. The int overload
			// of Random.Range excludes its maximum, so bursts last 2 or 3 s and pauses last 5, 6
			// or 7 s.
			if (timer <= 0 && !anim.GetBool("fire"))
			{
				timer = Random.Range(2,4);
				anim.SetBool("fire", true);
			}else if (timer <= 0	 && anim.GetBool("fire")){
				// Ending a burst also refills the clip for the next one.
				timer = Random.Range(5,8);
				anim.SetBool("fire", false);
				shootModule.currentAmmo = shootModule.clipSize;
			}else
			{
				// The countdown runs only on frames that do not switch state, and it uses
				// TimeManager so it halts during a pause.
				timer -= TimeManager.TimeDeltaTime;
				
				if (anim.GetCurrentAnimatorStateInfo(0).IsName("Pers_right_fire_m4") || anim.GetCurrentAnimatorStateInfo(0).IsName("Default Take"))
				{
					if (gunTimer <= 0 && Vector3.Angle(target.position - transform.position, shootModule.transform.right) < 10)
					{
						gunTimer = gunCooldown;
					}
				}
			}

			if (anim.GetBool("fire"))
			{
				// A Lerp factor of deltaTime × 4 eases the turn, covering about 4% of the
				// remaining angle per frame at 100 fps.
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), Time.deltaTime * 4);

			}

			gunTimer -= TimeManager.TimeDeltaTime;

			
		}
	}

	void MoveToNextPoint ()
	{
		currentWaypoint += 1;

		// An index past the end disables the component instead of setting a new target.
		if (currentWaypoint <= waypoints.Length-1)
		{
			controller.SetTarget(waypoints[currentWaypoint].transform);
		
		}else 	enabled = false;
	}

	void CutSceneAction ()
	{

		// First stage: a waypoint with a CoverPoint puts the enemy into cover and freezes its
		// rigidbody until CombatStart releases it.
		if (!combatReady)
		{
			if (waypoints[currentWaypoint].GetComponent<CoverPoint>() != null)
			{
				combatReady = true;
				
				anim.SetBool("CoverR", true);
				
				GetComponent<Rigidbody>().isKinematic = true;
			
				
			}
		}else if (combatReady && !combatEnd)
                {
			// Second stage, reached from the combat end event: the enemy leaves cover and walks
			// on.
			combatEnd = true;

			anim.SetBool("fire", false);
			anim.SetBool("CoverR", false);

			MoveToNextPoint();
		}else if (combatEnd)
		{
			shootModule.gameObject.SetActive(false);
			MoveToNextPoint();
		}
	}



	void LookTutorial ()
	{
		MoveToNextPoint();

	}

	void CombatStart ()
	{
		GetComponent<Rigidbody>().isKinematic = false;

		combatStart = true;
	}

	public void FireCycle() {
		if (anim == null || shootModule == null) {
			return;
		}
		// CoverL selects position 1 for the shot; any other state selects position 2.
		if (anim.GetBool("CoverL"))
			shootModule.FireShot(1, false);
		else
			shootModule.FireShot(2, false);
	}

}
