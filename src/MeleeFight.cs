/*
 * Turns a fist collider into a melee hit. While the owner's animator has the kick-hand flag set,
 * touching an object tagged AI or Player deals Damage to the HealthController found on it or its
 * ancestors. An owner with a bandit, cop or pedestrian component on its root hits without further
 * checks and calls AttackBand on a bandit victim. Any other owner also needs Damager.FightMode;
 * its hits then stir cop, bandit or pedestrian victims, show the enemy health bar and add crime
 * stars. The collider starts disabled, is toggled through Active, and is switched off when the
 * owner dies.
 */
using System.Collections;
using UnityEngine;

public class MeleeFight : MonoBehaviour {

    private Damager dmg;

    public int Damage = 1;
    private bool itMob;
    private bool itCrime;
    private bool itPolice;

    private HealthController victimHeal;
    private HealthController myHeal;

    public Transform parentTransform;
    private Animator animator;
    public Collider mainCollider;

    private BanditNPC bndCtrl;
    private CopNPC copCtrl;

    void Awake() {
        myHeal = GetComponentInParent<HealthController>();

        mainCollider = GetComponent<Collider>();
        // The fist registers no hits until Active(true) enables it.
        mainCollider.enabled = false;

        animator = GetComponentInParent<Animator>();

        if (parentTransform == null)
            parentTransform = transform.root;

        dmg = GetComponentInParent<Damager>();
        itCrime = parentTransform.GetComponent<BanditNPC>() ? true : false;
        itPolice = parentTransform.GetComponent<CopNPC>() ? true : false;
        bool itEnemyDefault = parentTransform.GetComponent<PedestrianNPC>() ? true : false;
        // True when the root carries any of the three NPC components; otherwise hits take the
        // FightMode branch.
        itMob = itCrime || itPolice ? true : itEnemyDefault;


        // Ignores contacts between the fist and its owner's root collider.
        Physics.IgnoreCollision(parentTransform.GetComponent<Collider>(), mainCollider);

        // On death DisableFist turns the trigger off.
        myHeal.OnDeath += DisableFist;
    }

    void OnTriggerEnter(Collider coll) {
        if (coll.gameObject.CompareTag("AI") || coll.gameObject.CompareTag("Player")) {
            if (animator != null && animator.GetBool(AnimatorHashes.b_KickHand)) {
                if (itMob) {
                    bndCtrl = coll.GetComponentInChildren<BanditNPC>();
                    if (bndCtrl != null) {
                        bndCtrl.AttackBand(parentTransform, true);
                    }
                    
                    victimHeal = coll.gameObject.GetComponentInParent<HealthController>();

                    if (victimHeal != null && ((itPolice && copCtrl == null) || !itPolice)) {
                        // Damage is capped at the victim's remaining HP: Damage 5 against HP 3
                        // deals 3, and against HP 0 it deals 0.
                        victimHeal.TakeDamage(Damage <= victimHeal.HP ? Damage : victimHeal.HP, false, myHeal.gameObject);
                        
                    }
                }

                else if (!itMob && dmg != null && dmg.FightMode) {
                    
                    victimHeal = coll.gameObject.GetComponentInParent<HealthController>();

                    // Skips the attacker's own HealthController if the trigger touches its own
                    // hierarchy.
                    if (victimHeal != null && victimHeal != myHeal) {

                        victimHeal.TakeDamage(Damage <= victimHeal.HP ? Damage : victimHeal.HP, false, myHeal.gameObject);

                        copCtrl = coll.GetComponentInChildren<CopNPC>();
                        if (copCtrl != null) {
                            copCtrl.FightMode = true;
                            copCtrl.GetComponent<Damager>().SetTarget(parentTransform.gameObject);
                            copCtrl.SetTarget(parentTransform);
                        }
                        bndCtrl = coll.GetComponentInChildren<BanditNPC>();
                        if (bndCtrl != null) {
                            bndCtrl.FightMode = true;
                            bndCtrl.AttackBand(parentTransform, true);
                        }
                        PedestrianNPC npcTarget = coll.GetComponent<PedestrianNPC>();
                        if (npcTarget != null) {
                            npcTarget.CheckStateAfterPunch(parentTransform);
                        }
                        
                    }
                    if (victimHeal != null && victimHeal != myHeal)
                    {
                        // Passes HP as a fraction of Health: 30 of 100 gives 0.3, which
                        // EnemyHealthController colors yellow.
                        EnemyHealthController.Instance.ViewHealthSlider(victimHeal.HP / (float)victimHeal.Health, coll.gameObject.transform);
                    }
                    
                    // Each hit adds one star only while Stars is below 2, whether or not a victim
                    // was found.
                    if (PoliceController.Instance.Stars < 2) {
                        PoliceController.Instance.AddCrimeStar(1);
                    }

                    if (victimHeal != null && victimHeal.HP <= 0) {
                        // A kill adds 5 stars when CopNPC is found on the hit collider or its
                        // children, else 2; pedestrians are only checked once Stars exceeds 1.
                        PoliceController.Instance.AddCrimeStar(coll.GetComponentInChildren<CopNPC>() != null ? 5 : 2);
                        if (PoliceController.Instance.Stars > 1) {
                            ShootingNotifier.Instance.CheckPedestriansAfterDeath(coll.gameObject);
                        }
                        
                    }
                }
            }
        }
    }

    private IEnumerator DisableTrigger() {
        mainCollider.enabled = false;
        // Re-enables the trigger after 0.35 seconds, whatever its state was before.
        yield return new WaitForSeconds(0.35F);
        mainCollider.enabled = true;
    }

    private void DisableFist(GameObject sender) {
        Active(false);
    }

    public void Active(bool state)
    {
        // Writes only on a change and does nothing without a collider.
        if(mainCollider != null && mainCollider.enabled != state)
        {
            mainCollider.enabled = state;
        }
        
    }
}
