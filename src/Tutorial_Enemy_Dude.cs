/*
 * A tutorial enemy that, while its cover system reports combat, alternates between hiding at a
 * cover point and leaning out to shoot at the player; outside combat it returns to cover. Start
 * hooks HealthController's death event and puts the enemy into cover. Update runs CoverAI each
 * frame, and CoverAI switches between a reload phase and a firing phase using two countdown
 * timers. Shots come from FireCycle, which picks the firing side from the cover animator flags. On
 * death the enemy hides its marker, notifies OnDeath listeners once and starts a blood effect
 * after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class TutorialEnemyDude : AnimatorLoopListener {

	public bool highlighted;

	public GameObject hitPrefab;

	public GameObject selfTargetMarker;
	private HealthController selfHealther;
	public GameObject targeterPanel;

	public TargeterController selfTargeter;
	public Transform coverPos;
	public Transform targetPos;

	private NavMeshAgent selfAgent;
    private UnityAction deathListeners;

    private bool dead;
    private bool outOfCover;
    private bool crouch;

    private float coverTimer;
    private float reloadTimer;
    private float shotCooldown = 1f;

    private CoverType cover;
    private Gunfire weapon;

    private Animator anim;

    public TutorialCoverSystem coverSystem;

    private bool marked = false;

    public event UnityAction OnDeath
    {
        // The accessors wrap a private delegate so that Death can invoke the listeners and then
        // clear them.
        add { deathListeners = (UnityAction)System.Delegate.Combine(deathListeners, value); }
        remove { deathListeners = (UnityAction)System.Delegate.Remove(deathListeners, value); }
    }
	// Use this for initialization
	void Awake() {
		selfHealther = GetComponent<HealthController> ();
	}

	void Start () {
		if (selfHealther == null) {
			selfHealther = GetComponent<HealthController> ();
		}
		selfHealther.Set_Health_Armor (-1, -1);
		selfHealther.OnDeath += Death;
		anim = GetComponentInChildren<Animator> ();
		weapon = GetComponentInChildren<Gunfire> ();
		// PopBack needs anim and weapon from the lines above, and cover from OnEnable, which runs
		// before Start.
		PopBack();
	}

	private void OnEnable(){
		cover = coverPos.gameObject.GetComponent<CoverPoint> ().GetCoverType ();
	}

	public void ManualSetMarker(){
		// The marked flag ensures the target marker is created and configured only once, on the
		// first combat frame.
		if (marked == false) {
			marked = true;
			CreateMarker();
			SetMarker();
		}
	}
	// Update is called once per frame
	void Update () {
		if (!dead && coverSystem.IsInCombat ()) {
			ManualSetMarker ();
			CoverAI ();
		} else if (outOfCover && !dead) {
			PopBack ();
		}
	}

	void CreateMarker(){
		selfTargetMarker = Instantiate (PrefabsData.Get ("TargetMarker"));
		selfTargetMarker.transform.SetParent (targeterPanel.transform);
		selfTargetMarker.transform.localScale = Vector3.one;
		selfTargeter = selfTargetMarker.GetComponent<TargeterController> ();
	}

	public void SetMarker(){
		
        if (!selfTargeter || !selfTargetMarker) CreateMarker();

		selfTargeter.combatCam = coverSystem.TPCam;
		selfTargeter.target = targetPos.gameObject;
		selfTargeter.highlighted = highlighted;
	}
	
	void CoverAI(){

		// Two timers drive the cycle. A finished exposure returns the enemy to cover and starts a
		// reload. A finished reload leans the enemy out for 1.5 s. Otherwise whichever timer is
		// still running counts down.
		if (outOfCover && coverTimer <= 0) {
			PopBack ();
			// Integer Random.Range excludes its upper bound, so it returns -1 or 0, and the reload
			// lasts 2 or 3 seconds.
			reloadTimer = 3 + Random.Range (-1, 1);
		} else if (!outOfCover && reloadTimer <= 0) {
			coverTimer = 1.5f;
			PopOut ();
		} else if (coverTimer > 0) {
            coverTimer -= Time.deltaTime;
			// shotCooldown only counts down once. After it reaches zero, every frame with ammo
			// adds 0.015 s back to the exposure. At 60 fps a frame subtracts about 0.0167 s, so
			// the net drain is about 0.0017 s per frame.
			if (shotCooldown > 0)
				shotCooldown -= Time.deltaTime;
			else
				if (weapon.currentAmmo > 0)
					coverTimer += 0.015f;

            // The enemy turns toward the player's aim target but keeps its own height, so it
            // rotates only around the vertical axis.
            transform.rotation = Quaternion.Lerp(transform.rotation,
                Quaternion.LookRotation(new Vector3(CurrentPlayer.Info.TF.GetComponent<CoverCombatMainCharController>().targetPos.position.x,
                    transform.position.y,
                    CurrentPlayer.Info.TF.GetComponent<CoverCombatMainCharController>().targetPos.position.z)
                    - transform.position),
                    Time.deltaTime * 2);

        }

		else if (reloadTimer > 0) {
			reloadTimer -= Time.deltaTime;
            // While reloading, the enemy turns back to face the cover point's forward direction.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(coverPos.forward), Time.deltaTime * 2);
        }

		if (!dead && selfTargeter != null) {
			if (selfTargeter.highlighted != highlighted) {
				selfTargeter.highlighted = highlighted;
			}
		}
	}

	void PopOut(){
		anim.SetBool ("fire", true);
		outOfCover = true;
	}
	void PopBack(){
		anim.SetBool ("fire", false);
		// Only the tall left and tall right covers set an animator flag; FireCycle reads these
		// flags to choose the firing side.
		switch (cover) {
		case CoverType.TALL_L:
			anim.SetBool ("CoverL", true);
			break;
		case CoverType.TALL_R:
			anim.SetBool ("CoverR", true);
			break;
		case CoverType.TALL_B:
			break;
		case CoverType.LOW:
			break;
		}
		// The clip is refilled on every return to cover.
		weapon.currentAmmo = weapon.clipSize;
		outOfCover = false;
	}


	void Death(GameObject whatever){
		dead = true;
		transform.gameObject.layer = 11;
		// Passing true also includes inactive children, so the whole hierarchy moves to layer 11.
		foreach (Transform child in GetComponentsInChildren<Transform>(true)) {
			child.gameObject.layer = 11;
		}
		selfTargetMarker.SetActive (false);
		if (deathListeners != null) deathListeners();
        selfHealther.OnDeath -= Death;
        // Listeners are invoked and then cleared, so each one runs at most once.
        deathListeners = null;
		StartCoroutine (StartBleed());

        anim.SetTrigger(AnimatorHashes.t_FallGround);
		anim.SetBool ("Crouch", false);
    }

	IEnumerator StartBleed(){
		yield return new WaitForSeconds (1.0f);
		var bleeding = BulletHitPoolController.I.GetBloodObjectFromPool();
		bleeding.transform.position = transform.position + transform.up * 0.01f;
        bleeding.SetActive(true);
        var psBleed = bleeding.GetComponent<ParticleSystem>();
        // Calling Stop before Play restarts a pooled effect from the beginning.
        psBleed.Stop ();
		psBleed.Play();
    }

    public bool IsDead()
    {
        return dead;
    }

	public void StopHighLight(){
		highlighted = false;
		// If selfTargeter is not set, the component is fetched from the existing marker.
		if (!selfTargeter) {
			selfTargeter = selfTargetMarker.GetComponent<TargeterController> ();
		}
		selfTargeter.highlighted = false;
        selfTargeter.StopColorAnimation();
	}


	public void FireCycle(){

		if (!dead) {
			if (anim.GetBool ("CoverL")) {
				// The first argument is 1 for left cover and 2 for right cover; any other cover
				// uses 0.
				weapon.FireShot (1, true);
			} else if (anim.GetBool ("CoverR")) {
				weapon.FireShot (2, true);
			} else {
				weapon.FireShot (0, true);
			}
		}

	}

}
