/*
 * An enemy behind a cover point that peeks out to shoot at the player, but only while its combat
 * line is the cover system's current one. On its first active frame it creates a screen target
 * marker under the targeter panel. CoverAI then alternates between hiding, on a 2 to 4 s timer,
 * and being out, for 1.5 s or until the clip empties. Shots come from FireCycle, which picks the
 * firing side from the animator's cover flags. On death it stops acting, notifies its listeners
 * once and spills pooled blood.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoverEnemy : AnimatorLoopListener
{
    bool outOfCover = true;
    public bool highlighted = false;
    bool dead = false;
    bool crouch = false;
    bool marked = false;

    public GameObject hitPrefab;
    public GameObject selfTargetMarker;
    public GameObject targeterPanel;
    public Transform coverPos;
    public Transform targetPos;
    public CoverSystem coverSystem;
    TargeterController selfTargeter;

    NavMeshAgent selfAgent;

    float coverTimer = 0;
    float reloadTimer = 0;
    CoverType cover;

    Gunfire weapon;
    Animator anim;

    int lineIndex;

    public event UnityAction OnDeath;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<HealthController>().OnDeath += Death;
        GetComponent<HealthController>().Set_Health_Armor(-1, -1);
        anim = GetComponentInChildren<Animator>();
        weapon = GetComponentInChildren<Gunfire>();
        // cover was read in OnEnable, which Unity runs before Start, so PopBack already knows
        // which pose to set.
        PopBack();

    }

    private void OnEnable()
    {
        cover = coverPos.gameObject.GetComponent<CoverPoint>().GetCoverType();
    }

    public void StopHighLight()
    {
        highlighted = false;

        selfTargetMarker.GetComponent<TargeterController>().highlighted = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Only enemies on the active line act. When the line is no longer current or combat has
        // stopped, an enemy that is out goes back into cover.
        if (!dead && coverSystem.IsInCombat() && coverSystem.GetCurrentLine() == lineIndex)
        {
            // The marker is created once, on the first active frame. Its highlight copies any flag
            // set before it existed.
            if (!marked)
            {
                marked = true;
                selfTargetMarker = Instantiate(PrefabsData.Get("TargetMarker"));
                selfTargetMarker.transform.SetParent(targeterPanel.transform);
                selfTargetMarker.transform.localScale = new Vector3(1f,1f,1f);
                selfTargeter = selfTargetMarker.GetComponent<TargeterController>();
                selfTargeter.combatCam = coverSystem.TPCam;
                selfTargeter.target = targetPos.gameObject;
                selfTargeter.highlighted = highlighted;
            }
            CoverAI();
        }
        else if (outOfCover && !dead)
        {
            PopBack();
        }
    }

    void CoverAI()
    {
        // An enemy that is out goes back once its timer ends or its clip is empty, then rolls a
        // reload wait. Random.Range with ints excludes the upper bound, so it gives -1, 0 or 1,
        // and the wait is 2, 3 or 4 s.
        if (outOfCover == true && (coverTimer <= 0 || weapon.currentAmmo <= 0))
        {
            PopBack();

            reloadTimer = 3 + Random.Range(-1,2);
        }
        else if (outOfCover == false && reloadTimer <= 0)
        {
            // The enemy has been hidden and its wait is over, so it stays out for 1.5 s unless the
            // clip empties first.
            coverTimer = 1.5f;
            PopOut();
        }
        else
        {
            if (outOfCover == true && (coverTimer > 0 || weapon.currentAmmo > 0))
            {

                coverTimer -= Time.deltaTime;
                // Turns toward the player's aim point at its own height, so only yaw changes. The
                // factor deltaTime*4 eases the turn rather than snapping it.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(CurrentPlayer.Info.TF.GetComponent<CoverCombatMainCharController>().targetPos.position.x, transform.position.y, CurrentPlayer.Info.TF.GetComponent<CoverCombatMainCharController>().targetPos.position.z) - transform.position), Time.deltaTime * 4);
            }
            else
            {
                if (reloadTimer > 0)
                {
                    reloadTimer -= Time.deltaTime;
                    // While hidden and waiting, the enemy turns back toward the cover point's
                    // facing.
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(coverPos.forward), Time.deltaTime * 2);
                }
            }
        }
        if (!dead)
        {
            // Keeps the marker's highlight in step with the flag that HighLightLineEnemy sets and
            // StopHighLight clears.
            if (selfTargeter.highlighted != highlighted)
            {
                selfTargeter.highlighted = highlighted;
            }
        }
    }

    void PopOut()
    {
        anim.SetBool("fire", true);
        outOfCover = true;
    }

    void PopBack()
    {
        anim.SetBool("fire", false);
        switch (cover)
        {
            case CoverType.TALL_L:
                anim.SetBool("CoverL", true);
                break;
            case CoverType.TALL_R:
                anim.SetBool("CoverR", true);
                break;
            case CoverType.TALL_B:
                break;
            case CoverType.LOW:
                anim.SetBool("Crouch", true);
                break;
        }
        // Going back into cover refills the clip, so each peek starts with full ammo.
        weapon.currentAmmo = weapon.clipSize;
        outOfCover = false;
    }

    void Death(GameObject whatever)
    {
        dead = true;
        // The enemy and all of its children, inactive ones included because of the true argument,
        // are moved to layer 11.
        transform.gameObject.layer = 11;
        Transform[] children = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in children)
        {
            t.gameObject.layer = 11;
        }
        selfTargetMarker.SetActive(false);
        // Listeners are called first, then this enemy unsubscribes and clears the event, so a
        // later death event cannot notify them twice.
        OnDeath?.Invoke();
        GetComponent<HealthController>().OnDeath -= Death;
        OnDeath = null;

        StartCoroutine(StartBleed());
        anim.SetTrigger(AnimatorHashes.t_FallGround);
        anim.SetBool("Crouch", false);

    }

    IEnumerator StartBleed()
    {
        yield return new WaitForSeconds(1f);
        GameObject blood = BulletHitPoolController.I.GetBloodObjectFromPool();
        blood.transform.position = transform.position + transform.up * 0.01f;
        blood.SetActive(true);
        // Calling Stop before Play restarts a pooled particle system that may still be running
        // from earlier use.
        blood.GetComponent<ParticleSystem>().Stop();
        blood.GetComponent<ParticleSystem>().Play();
    }

    public bool IsDead()
    {
        return dead;
    }

    public void FireCycle()
    {
        if (!dead)
        {
            // Side 1 means left, 2 right and 0 centre, matching the player's shootSide values.
            // TALL_B and LOW covers fire from 0.
            if (anim.GetBool("CoverL"))
            {
                weapon.FireShot(1, true);
            }
            else
            {
                if (anim.GetBool("CoverR"))
                {
                    weapon.FireShot(2, true);
                }
                else
                {
                    weapon.FireShot(0, true);
                }
            }
        }
    }

    public void SetLine(int index)
    {
        lineIndex = index;
    }

    public int GetLine()
    {
        return lineIndex;
    }



}
