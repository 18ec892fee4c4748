/*
 * Links the player's weapon controller to the in-game weapon buttons, the pause weapon panel and
 * the attack button. Start attaches to the player's current WeaponController and subscribes to its
 * Change and ChangePWGun events. It also hooks the pause panel's OnActive and the vehicle activity
 * event, then puts the in-game view in charge. Change events are routed through the
 * ChangeInnerWeapon delegate, which points at whichever view is open: the pause panel refresh
 * while that panel is shown, otherwise OnUpdateChooseWeaponUI.
 */
using UnityEngine;
using UnityEngine.Events;

public partial class ChooseWeaponController : MonoBehaviour {

    public static ChooseWeaponController Instance;
    public UIPanelChooseWeaponInPause UIPanelInPause;
    public UIPanelChooseWeaponInGame UIPanelInGame;
    public ButtonAttack AttackButton;

    /// <summary>
    /// Weapon controller whose Change event is currently subscribed; it is replaced by
    /// OnChangeWeapon and by every Change notification.
    /// </summary>
    private WeaponController WeaponControl;
    public event UnityAction SniperRifleOn;
    public event UnityAction SniperRifleOff;
    public event System.Action ClickButtonChooseWeaponPanel;
    /// <summary>
    /// Has no value until Start calls OnCloseChoosePanel, so a Change raised before then would call
    /// a null delegate.
    /// </summary>
    System.Action ChangeInnerWeapon;

    /// <summary>
    /// Hides all weapon selection buttons while the vehicle activity state is true and shows them
    /// again when it is false.
    /// </summary>
    private void OnActivityCar(bool state)
    {
       UIPanelInGame.ButtonsChooseWeapon.ActiveAll(!state);
    }

    public void ChooseNextWeapon()
    {
        PlayerController.I.ControlWeapon.ChooseNextSubTypeWeapon();
    }

    public void ChoosePrevWeapon()
    {
        PlayerController.I.ControlWeapon.ChoosePrevSubTypeWeapon();
    }

    void OnClickChooseWeaponUI(int id, bool state)
    {
        // Only calls with state false trigger an action; calls with state true are ignored.
        if (state) return;
        switch (id)
        {
            case (int)ChooseWeaponButtonsInGameUI.Left:
                ChoosePrevWeapon();
                break;
            case (int)ChooseWeaponButtonsInGameUI.Right:
                ChooseNextWeapon();
                break;
            case (int)ChooseWeaponButtonsInGameUI.Weap:
                UIPanelInPause.Active(true);
                break;
        }
    }

    void OnUpdateChooseWeaponUI()
    {
        // The weapon button's sprite is chosen by the numeric value of the current weapon subtype.
        UIPanelInGame.SetSprite((int)ChooseWeaponButtonsInGameUI.Weap, (int)WeaponControl.CurrentTypeWeapon);        
        if (WeaponControl.CurrentTypeWeapon == WeaponsSubTypes.FISTS)
        {
            AttackButton.SetHands();
            UIPanelInGame.LabelCountAmmoInGame.enabled = false;
        }
        else
        {            
            AttackButton.SetShoot();            
            UIPanelInGame.LabelCountAmmoInGame.enabled = true;
            // The ammo label is refreshed only when a weapon property object is present; otherwise
            // it keeps its previous text.
            if (WeaponControl.PW != null)
            {
                OnUpdateWeaponProperty(WeaponControl.PW);
            }
        }
    }

    /// <summary>
    /// Shows the label as "in cage/reserve", for example "12/48", and hides it for unlimited ammo,
    /// leaving the previous text in place.
    /// </summary>
    void OnUpdateWeaponProperty(PropertiesWeapon _pw)
    {
        UIPanelInGame.LabelCountAmmoInGame.enabled = !_pw.UnlimitAmmo;
        
        if (!_pw.UnlimitAmmo)
        {
            UIPanelInGame.LabelCountAmmoInGame.text = string.Format("{0}/{1}",_pw.CurCountAmmoInCage, _pw.CountAmmo);
        }

    }

    /// <summary>
    /// Handler for the pause panel's OnActive event: true means the panel opened, false means it
    /// closed.
    /// </summary>
    public void ActiveChooseWeaponPanelUI(int id, bool state)
    {
        if (state)
        {
            OnActiveChoosePanel();
        }
        else
        {
            OnCloseChoosePanel();
        }
    }

    void OnActiveChoosePanel()
    {
        ChangeInnerWeapon = UIPanelInPause.OnUpdateUIPanelChooseWeaponInPause;        
        UIPanelInPause.OnUpdateUIPanelChooseWeaponInPause();
        // An interstitial ad is requested each time the pause weapon panel opens.
        ShowInterstitialAd1();
    }



    void OnCloseChoosePanel()
    {
        ChangeInnerWeapon = OnUpdateChooseWeaponUI;
        OnUpdateChooseWeaponUI();
    }


    /// <summary>
    /// Stores the sender before refreshing, because the in-game refresh reads CurrentTypeWeapon and
    /// PW from WeaponControl.
    /// </summary>
    void OnChangeCurrentWeapon(WeaponController weapon)
    {
        WeaponControl = weapon;
        ChangeInnerWeapon();
    }

    /// <summary>
    /// Ignores null. Moves the Change subscription from the old controller to the new one,
    /// subscribes to ammo updates, attaches the button callback and initialises the pause panel
    /// with the new weapon.
    /// </summary>
    void OnChangeWeapon(WeaponController weapon)
    {
        if (weapon == null) return;
        if (WeaponControl != null)
            WeaponControl.Change -= OnChangeCurrentWeapon;
        WeaponControl = weapon;
        WeaponControl.Change += OnChangeCurrentWeapon;
        WeaponControl.ChangePWGun += OnUpdateWeaponProperty;
        ActiveButtonsCallback(true);
        UIPanelInPause.Init(weapon);
    }

    void Awake()
    {
        // Set in Awake so that other scripts can use Instance from their own Start.
        Instance = this;
    }

    void Start()
    {
        OnChangeWeapon(PlayerController.I.ControlWeapon.Weapon);
        UIPanelInPause.OnActive += ActiveChooseWeaponPanelUI;
        PlayerController.I.CarControl.ActivityVehicle += OnActivityCar;
        AttackButton.SetHands();
        // Must run after OnChangeWeapon so that the first refresh reads the player's weapon and
        // ChangeInnerWeapon gets its value.
        OnCloseChoosePanel();
    }

    /// <summary>
    /// Each call with true adds another subscription, so repeated calls make one click call
    /// OnClickChooseWeaponUI several times.
    /// </summary>
    public void ActiveButtonsCallback(bool state)
    {
        if (state)
        {
            UIPanelInGame.ButtonsChooseWeapon.Callback += OnClickChooseWeaponUI;
        }
        else
        {
            UIPanelInGame.ButtonsChooseWeapon.Callback -= OnClickChooseWeaponUI;
        }
    }
}
