/*
 * Ammo and firing-state logic for one weapon. A small state machine moves between busy (disabled),
 * ready, between shots, reload and empty. Reading Shot fires the weapon when it is ready, spending
 * one round from the cage. A coroutine then waits out the delay between shots and moves on to
 * ready, to reload when the cage is empty but reserve remains, or to empty. Ammo is split between
 * the cage and a reserve (CountAmmo); listeners on OnChange are told after most changes to either.
 * Disabling the object parks the state as busy and enabling it restores and rechecks the state.
 */
using UnityEngine;
using System.Collections;

public class PropertiesWeapon : MonoBehaviour {

    public AudioClip AC_Shot;
    public AudioClip AC_Reload;
    public AudioClip AC_Empty;
    public WeaponsKinds Type;
    public WeaponsData Data;
    [HideInInspector]
    public WeaponInfo Info;
    [HideInInspector]
    public WeaponsSubTypes SubType;
    [HideInInspector]
    public int CurrentCountAmmoInCage;
    [HideInInspector]
    public int CountAmmo;
    public bool EnableAudio;
    public bool UnlimitAmmo;
    public GameObject ViewEffect;

    private YieldInstruction waitBetweenShots;
    private YieldInstruction waitReload;    
    private bool isInit;    

    /// <summary>
    /// Current firing state; prevState keeps the value from before the last disable so OnEnable can
    /// restore it.
    /// </summary>
    private StateGun SG;
    private StateGun prevState;
    public enum StateGun
    {
        busy = 0,
        ready = 1,
        reload,
        betweenshots,
        empty
    }
    private Coroutine curAction;

    private System.Action<PropertiesWeapon> onChange;

    public event System.Action<PropertiesWeapon> OnChange
    {
        add { onChange += value; }
        remove { onChange -= value; }
    }

    private System.Action reloadAmmoAction;
    public event System.Action ReloadAmmoAction
    {
        add { reloadAmmoAction += value; }
        remove { reloadAmmoAction -= value; }
    }

    /// <summary>
    /// Write-only switch; raises OnChange so that UI such as the ammo label can hide or show
    /// itself.
    /// </summary>
    public bool SetUnlimitAmmo
    {
        set
        {
            UnlimitAmmo = value;
            if (onChange != null) onChange(this);
        }
    }

    /// <summary>
    /// A getter with side effects. When the weapon is ready it fires: shows the effect, plays the
    /// shot sound, takes one round from the cage, notifies listeners and starts the between-shot
    /// wait. When the weapon is empty it rechecks, which may start a reload; the empty click plays
    /// only if it stays empty.
    /// </summary>
    private bool CheckStateGun
    {
        get
        {
            if (SG == StateGun.ready)
            {
                ViewEffect.SetActive(true);
                PlayAudio(AC_Shot);
                CurrentCountAmmoInCage--;
                if (onChange != null) onChange(this);
                StartCoroutine("TimeToBetweenShot");
                return true;
            }
            else if (SG == StateGun.empty)
            {

                CheckIsEmpty();
                if (SG == StateGun.empty)
                {
                    PlayAudio(AC_Empty);
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Hides the object only when it is not already busy; ActivePW shows it only when it is busy.
    /// </summary>
    public void DeactivePW()
    {
        if (SG != StateGun.busy) gameObject.SetActive(false);
    }

    public void ActivePW()
    {
        if (SG == StateGun.busy) gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs at most once. Reads the weapon info for Type and builds the two wait objects. The state
    /// starts as busy unless the component is already active and enabled.
    /// </summary>
    public void Init()
    {
        if (isInit) return;

        Info = StaticDataObjects.Weapons.GetInfo((int)Type);
        SubType = (WeaponsSubTypes)Info.Type;

        prevState = StateGun.ready;
        SG = StateGun.busy;
        if (isActiveAndEnabled)
        {
            prevState = StateGun.ready;
            SG = StateGun.ready;
        }

        waitBetweenShots = new WaitForSeconds(Info.BetweenShots);
        waitReload = new WaitForSeconds(Info.ReloadTime);        

        isInit = true;
    }

    /// <summary>
    /// Clamps the reserve to between zero and MaxCountAmmo, then fills the cage from it. Example:
    /// 50 rounds with a cage of 30 leaves 30 in the cage and 20 in reserve.
    /// </summary>
    public void Init(int ammo)
    {
        Init();
        CountAmmo = Mathf.Clamp(ammo, 0, Info.MaxCountAmmo);
        SetAmmoInCage();
        if (onChange != null) onChange(this);
    }

    public int ChangeCountAmmo
    {
        get { return CountAmmo; }
        // Clamps to between zero and MaxCountAmmo. While the weapon is disabled with an empty
        // cage, the cage is refilled at once; if it is enabled and in the empty state, a reload
        // starts instead.
        set
        {
            if (value < 0) value = 0;
            else if (value > Info.MaxCountAmmo) value = Info.MaxCountAmmo;
            CountAmmo = value;
            if (SG == StateGun.busy && IsEmptyCage)
            {
                SetAmmoInCage();
            }
            else if (!IsEmpty && SG == StateGun.empty)
            {
                curAction = StartCoroutine(ReloadAmmo());
            }
            if (onChange != null) onChange(this);
        }
    }
    public int CurCountAmmoInCage
    {
        get { return CurrentCountAmmoInCage; }
        // Clamps the cage to between zero and MaxCountAmmoInCage and notifies listeners.
        private set
        {
            CurrentCountAmmoInCage = value;
            if (CurrentCountAmmoInCage < 0) CurrentCountAmmoInCage = 0;
            else if (CurrentCountAmmoInCage > Info.MaxCountAmmoInCage)
                CurrentCountAmmoInCage = Info.MaxCountAmmoInCage;
            if (onChange != null) onChange(this);
        }
    }
    /// <summary>
    /// Stops the shared source first, so each new sound cuts off the one before it.
    /// </summary>
    private void PlayAudio(AudioClip ac)
    {
        if (EnableAudio)
        {
            Data.AS.Stop();
            Data.AS.clip = ac;
            Data.AS.Play();
        }
    }

    /// <summary>
    /// Replaces the cage contents rather than adding to them, and moves only what the cage can hold
    /// out of reserve. Unlimited ammo fills the cage without touching the reserve.
    /// </summary>
    private void SetAmmoInCage()
    {
        if (UnlimitAmmo)
        {
            CurrentCountAmmoInCage = Info.MaxCountAmmoInCage;
        }
        else
        {
            if (CountAmmo < Info.MaxCountAmmoInCage)
            {
                CurrentCountAmmoInCage = CountAmmo;
            }
            else
            {
                CurrentCountAmmoInCage = Info.MaxCountAmmoInCage;
            }
            CountAmmo -= CurrentCountAmmoInCage;
        }
    }



    /// <summary>
    /// Does nothing while busy. A cage still at zero after refilling means the weapon is empty.
    /// Otherwise the weapon becomes ready and any tracked reload coroutine is stopped, which
    /// cancels a reload still waiting.
    /// </summary>
    public void GunReloadAmmo()
    {
        if (SG == StateGun.busy)
            return;

        SetAmmoInCage();
        if (CurrentCountAmmoInCage == 0) SG = StateGun.empty;
        else
        {
            SG = StateGun.ready;
            if (curAction != null) StopCoroutine(curAction);
        }
        if (onChange != null) onChange(this);
    }

    /// <summary>
    /// A very short delay before the reload sound and the ReloadAmmoAction callback.
    /// </summary>
    private readonly YieldInstruction waitBeforeReload = new WaitForSeconds(0.0001f);

    /// <summary>
    /// Sets reload at once so that Shot fails during the reload; after ReloadTime the cage is
    /// refilled through GunReloadAmmo.
    /// </summary>
    private IEnumerator ReloadAmmo()
    {
        SG = StateGun.reload;
        yield return waitBeforeReload;
        PlayAudio(AC_Reload);
        if (reloadAmmoAction != null) reloadAmmoAction();
        yield return waitReload;
        GunReloadAmmo();
    }
    /// <summary>
    /// Shot fails while this runs. If the cage is empty after the wait, the weapon goes to empty
    /// when the reserve is also spent and to reload otherwise.
    /// </summary>
    private IEnumerator TimeToBetweenShot()
    {
        SG = StateGun.betweenshots;
        yield return waitBetweenShots;

        if (IsEmptyCage)
        {
            if (IsEmpty) SG = StateGun.empty;
            else curAction = StartCoroutine(ReloadAmmo());
        }
        else SG = StateGun.ready;
    }

    public int OverAllAmmo
    {
        get
        {
            return CountAmmo + CurrentCountAmmoInCage;
        }
    }

    public bool IsEmpty
    {
        get
        {
            // Looks only at the reserve and is always false with unlimited ammo; IsEmptyCage
            // covers the cage.
            return ((CountAmmo <= 0) && (!UnlimitAmmo));
        }
    }
    public bool IsEmptyCage { get { return (CurrentCountAmmoInCage <= 0); } }

    public bool IsReloading { get { return SG == StateGun.reload; } }

    public bool Shot { get { return CheckStateGun; } }

    public bool FullAmmo { get { return (CountAmmo == Info.MaxCountAmmo) ||
                UnlimitAmmo; } }
    /// <summary>
    /// True exactly when the state is busy, which is the state set while the object is disabled.
    /// </summary>
    public bool IsActive { get { return SG == StateGun.busy; } }


    private void Awake()
    {
        Init();
    }

    private void OnDisable()
    {
        prevState = SG;
        // Stopping all coroutines cancels any between-shot wait or reload, so the saved state may
        // be betweenshots or reload; OnEnable resolves it through CheckIsEmpty.
        SG = StateGun.busy;// for SetAmmo wait    
        Data.AS.Stop();
        StopAllCoroutines();
    }

    /// <summary>
    /// Sends a weapon with an empty cage either to reload, when reserve remains, or to empty; a
    /// weapon whose cage holds rounds becomes ready.
    /// </summary>
    private void CheckIsEmpty()
    {
        if (IsEmptyCage)
        {
            if (!IsEmpty)
            {
                curAction = StartCoroutine(ReloadAmmo());
            }
            else
            {
                Debug.Log("ammo empty");
                if (Data.CompareTag("Player")) UIArmorEmpty(); // only the player's own gun offers ammo
                SG = StateGun.empty;
            }
        }
        else
        {
            SG = StateGun.ready;
        }

    }


    public void ShowInterstitialAd1()
    {
        YcoolSDKManager._instance.sixInterstitial.ShowChannelAds();
    }

    /// <summary>
    /// Empty handler passed as the dialog's restart choice, so that choice has no effect here.
    /// </summary>
    private void RestartAction() {}
    /// <summary>
    /// Dialog continue choice: shows ads, calls AddWeaponAllAmmo with 30, then runs continueAction
    /// if one is set.
    /// </summary>
    private void ContinueAction()
    {
        ShowInterstitialAd1();
        PlayerController.I.ControlWeapon.AddWeaponAllAmmo(30);
        AdGenerator.I.ShowAnyAD(true, 1);

        if (continueAction != null)
            continueAction();
    }

    private System.Action continueAction;
    private System.Action restartAction;
    private void UIArmorEmpty()
    {
        UserDialogMessage.ControllerUserDialogMessage.I.OnArmorEmpty(ContinueAction, RestartAction);
    }



    /// <summary>
    /// Restores the pre-disable state, then CheckIsEmpty sets ready when the cage holds rounds.
    /// Example: disabled mid-reload with an empty cage and 20 in reserve, the weapon starts a new
    /// reload.
    /// </summary>
    private void OnEnable()
    {
        SG = prevState;
        CheckIsEmpty();
    }
}
