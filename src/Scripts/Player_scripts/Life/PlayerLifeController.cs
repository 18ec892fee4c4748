/*
 * Drives the player's death and respawn flow and the short red flash on taking damage. Game events
 * start the flow: on death, FallDeath slows time, then runs the pre-respawn action, which by
 * default opens the death dialog with Continue and Restart. Restart needs at least 200 money and
 * Continue first shows ads. Each then runs its configured action, and the default actions fade to
 * black, reset the character and move it to PlayerRespawnPlace. SetManualRespawnActions lets
 * callers replace any of these three steps.
 */
using System.Collections;
using UnityEngine;
using System;

public class PlayerLifeController : MonoBehaviour
{
    private const float TimeToDamageUI = 0.2f; //Visual damage time part
    private const float TimeScaleToDeath = 0.5f; //During StartDeath PlayerTime will Down

    private Action PreRespawnPlayer;
    private Action continueAction; //Func start when we click to "Continue"
    private Action restartAction; //Func start when we click to "Restart"

    public static PlayerLifeController I;
    public GameObject VisualDamagePanel;
    public Transform PlayerRespawnPlace;
    Coroutine damageTake;
    Coroutine AfterDeathPlayer;

    YieldInstruction yi_VisualDamagePanel;

    /// <summary>
    /// A null argument falls back to the default action, so every one of the three actions is
    /// always set after this call.
    /// </summary>
    public void SetManualRespawnActions(Action preRespawn, Action actRestart = null, Action actContinue = null)
    {
        PreRespawnPlayer = preRespawn != null ? preRespawn : UIDeathPlayer;
        restartAction = actRestart != null ? actRestart : DefaultRestart;
        continueAction = actContinue != null ? actContinue : DefaultContinue;
    }

    /// <summary>
    /// The respawn and money deduction run inside the callback, while the screen is fully black,
    /// and then the screen fades back in.
    /// </summary>
    void DefaultRestart()
    {
        BlackScreen.Instance.Show(1, () =>
        {
            DefaultRespawnAction();
            PlayerController.I.ControlMoney.Money -= 200;
            BlackScreen.Instance.Hide(1);
        }, true);
    }
    void DefaultContinue()
    {
        BlackScreen.Instance.Show(1, () =>
        {
            DefaultRespawnAction();
            BlackScreen.Instance.Hide(1);
        }, true);
    }
    void DefaultRespawnAction()
    {
        RespawnAction();
        CurrentPlayer.Info.TF.position = PlayerRespawnPlace.position;
        CurrentPlayer.Info.TF.rotation = PlayerRespawnPlace.rotation;
    }

    /// <summary>
    /// Any running death sequence is stopped first, so a repeated death event never runs two
    /// sequences at once.
    /// </summary>
    void OnDeathPlayer()
    {
        if(AfterDeathPlayer != null) StopCoroutine(AfterDeathPlayer);
        AfterDeathPlayer = StartCoroutine(FallDeath());
    }

    /// <summary>
    /// Undoes the death effects: it hides the damage panel, restores normal time scale, clears
    /// police stars and cancels a pending death sequence.
    /// </summary>
    public void OnRespawnPlayer()
    {
        VisualDamagePanel.SetActive(false);
        TimeManager.SetScaleTime(1);
        PoliceController.Instance.SetStarsToZero();
        if (AfterDeathPlayer != null) StopCoroutine(AfterDeathPlayer);
    }

    IEnumerator FallDeath()
    {
        // Stops the damage flash so that its later steps cannot re-show or hide the panel during
        // the death slowdown.
        if (damageTake != null)
        {
            StopCoroutine(damageTake);
            damageTake = null;
        }
        TimeManager.SetScaleTime(TimeScaleToDeath);
        VisualDamagePanel.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        TimeManager.SetScaleTime(1);
        // PreRespawnPlayer is null only before Start has run, so the death dialog is the fallback.
        if (PreRespawnPlayer == null)
            UIDeathPlayer();
        else
            PreRespawnPlayer();
    }

    void RestartAction()
    {
        // With less than 200 money, a message is shown and the death dialog opens again so the
        // player can still choose Continue.
        if(PlayerController.I.ControlMoney.Money >= 200)
        {
            PlayerController.I.ControlMoney.Money -= 0;
            restartAction();
        }
        else
        {
            // StaticData.RUL selects which of the two message texts is shown.
            DialogViewer.I.ManualShow(new string[] { !StaticData.RUL ? "钱不够" : "Не хватает денег" }, false, 5.0f);
            UIDeathPlayer();
        }
    }
    void ContinueAction()
    {
        ShowInterstitialAd1();
        AdGenerator.I.ShowAnyAD(true, 1);
       
        if (continueAction != null)
        {
            continueAction();
        }
    }


    public void ShowInterstitialAd1()
    {
        // Invoke looks up ShoaAds by name after 0.1 seconds, so renaming that method would quietly
        // stop this call.
        Invoke("ShoaAds", 0.1f);
    }

    public void RespawnAction()
    {
        VisualDamagePanel.SetActive(false);
        CurrentPlayer.Info.Character.SetDefault(true);
    }
    void UIDeathPlayer()
    {
        UserDialogMessage.ControllerUserDialogMessage.I.OnDeathPlayer(ContinueAction, RestartAction);
    }
    /// <summary>
    /// The amount k is not used. While a flash is already running, further hits do not restart it.
    /// </summary>
    public void OnTakeDamage(int k)
    {
        if (damageTake == null)
            damageTake = StartCoroutine(OffVisualDamagePanel());
    }

    /// <summary>
    /// The panel stays visible for TimeToDamageUI, 0.2 seconds, using the cached wait. Clearing
    /// damageTake at the end lets the next hit start a new flash.
    /// </summary>
    IEnumerator OffVisualDamagePanel()
    {
        VisualDamagePanel.SetActive(true);
        yield return yi_VisualDamagePanel;
        VisualDamagePanel.SetActive(false);
        damageTake = null;
    }

    private void Awake()
    {
        I = this;
        // The WaitForSeconds is built once and reused for every damage flash.
        yi_VisualDamagePanel = new WaitForSeconds(TimeToDamageUI);
    }

    private void Start()
    {
        // These subscriptions need PlayerController.I to already be set when Start runs. The
        // SetManualRespawnActions call installs the default Continue and Restart actions.
        GlobalEventInGame.PlayerIsDeath += OnDeathPlayer;
        GlobalEventInGame.PlayerRespawn += OnRespawnPlayer;
        PlayerController.I.ControlHealth.OnTakeDamage += OnTakeDamage;
        SetManualRespawnActions(UIDeathPlayer);
    }

    void ShoaAds()
    {
        YcoolSDKManager._instance.fourInterstital.ShowChannelAds();
    }
}
