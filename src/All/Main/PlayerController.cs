/*
 * Sets up and drives the player character. A singleton component owns nested helpers for health,
 * money, weapons, on-foot movement and car driving, and Start binds each helper to the CharAbout
 * assigned as PlayerTarget. Every frame, Update forwards the mobile joystick motion to the
 * movement and car helpers. Switching between joystick and AI control follows the
 * CurrentPlayer.Active event. The health and weapon helpers copy values into StaticData.PD so they
 * persist, and the health helper turns death and respawn callbacks into GlobalEventInGame calls.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake. HouseWeapon and WeaponModel reach the weapon helper through it,
    /// so it must be set before they query ammo or availability.
    /// </summary>
    public static PlayerController I;
    /// <summary>
    /// Character whose life, movement, car, weapon and damager components are bound to the helpers
    /// in Start. Start dereferences it without a check, so it must be assigned before Start.
    /// </summary>
    public CharAbout PlayerTarget;

    public HealthControl ControlHealth = new HealthControl();
    /// <summary>
    /// Private helper, switched on and off together with the health helper in OnEnable and
    /// OnDisable.
    /// </summary>
    MediatorDeath deathPlayer = new MediatorDeath();
    public MoneyControl ControlMoney = new MoneyControl();
    public WeaponControl ControlWeapon = new WeaponControl();
    public ThirdPersonUserControl MoveControl = new ThirdPersonUserControl();
    public PlayerCarControl CarControl = new PlayerCarControl();

    void Awake()
    {
        I = this;
    }

    void OnDestroy()
    {
        // Puts the static event holders back to their defaults and sets CurrentPlayer.Active to
        // null. This drops every subscriber, including OnPlayerActive added in Start, so nothing
        // calls back into this destroyed instance.
        GlobalEventInGame.SetDefault();
        UserInterfaceCallback.SetDefault();
        CurrentPlayer.Active = null;
    }

    void Start()
    {
        // SetPlayerHealth also activates the health helper and loads saved health and armor from
        // StaticData.PD.
        ControlHealth.SetPlayerHealth(PlayerTarget.LifeControl);
        MoveControl.Init(PlayerTarget);
        // Car control and the in-vehicle camera hook are set up only for characters that have a
        // car component.
        if (PlayerTarget.GetCarControl != null) {
            CarControl.Init(PlayerTarget);
			CurrentPlayer.Info.GetCarControl.InVehicle += OnInCar;
        }
        ControlWeapon.Init(PlayerTarget.WeaponControl, PlayerTarget.DamagerControl);
        ControlMoney.Init();
        // Starts in joystick mode, the same state OnPlayerActive(true) produces.
        SetUserControl();
        CurrentPlayer.Active += OnPlayerActive;
    }

    /// <summary>
    /// On entering a vehicle, the free-look camera is placed according to that vehicle's size.
    /// </summary>
    void OnInCar(VehicleInfo _veh) {
        FreeLookCam.I.PositionCameraToCar(_veh.DetailsVehicle.VehicleSize);
    }

    /// <summary>
    /// true hands control to the joystick. false switches off both the AI and the joystick.
    /// </summary>
    void OnPlayerActive(bool state)
    {
        if (state)
        {
            SetUserControl();
        }
        else
        {
            DeactiveMoveControl();
        }
    }

    public void DeactiveMoveControl()
    {
        // Both drivers end up off. SetUserControl and SetAIControl instead each leave exactly one
        // of the two active.
        PlayerTarget.AI.Active(false);
        MoveControl.Active(false);
    }

    public void SetUserControl()
    {
        PlayerTarget.AI.Active(false);
        MoveControl.Active(true);
    }

    public void SetAIControl()
    {
        PlayerTarget.AI.Active(true);
        MoveControl.Active(false);
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable Healther is still null and the health
        // helper stays inactive until SetPlayerHealth activates it.
        ControlHealth.Active(true);
        deathPlayer.Active(true);
    }

    void OnDisable()
    {
        ControlHealth.Active(false);
        deathPlayer.Active(false);
    }

    void Update()
    {
        // Both helpers receive the same joystick motion each frame. Only on-foot movement also
        // gets the camera rotation.
        MoveControl.ManualControl(MobileJoystick.I.PublicMotion, FreeLookCam.I.camTrans.rotation);
        CarControl.ManualControl(MobileJoystick.I.PublicMotion);
    }

    // класс контроля выбора игрова-го оружия
    public class WeaponControl
    {
        /// <summary>
        /// Событие смены типа оружия в руке игрока.
        /// </summary>
        public Action<WeaponController> ChangeWeapon;

        /// <summary>
        /// Текущий тип оружия для подстановки в соответствующий скрипт.
        /// </summary>
        public WeaponsSubTypes CurrentWeapon;

        /// <summary>
        /// Контроллер оружия
        /// </summary>
        public WeaponController Weapon;

        /// <summary>
        /// Контроллер стрельбы с оружия
        /// </summary>
        public Damager Damager;

        public bool ChangeTypeWeaponInSubtype(WeaponsKinds weaponKind)
        {
            return false;
        }

        /// <summary>
        /// Formats a carried weapon's ammo as loaded/total. For example, 12 in the clip and 90 in
        /// total gives "12/90". Returns an empty string when the player doesn't carry that kind.
        /// </summary>
        public string ViewCountAmmo(WeaponsKinds weaponKind)
        {
            PropertiesWeapon wtype = GetWeaponByKind(weaponKind);
            if (wtype != null) {
                return wtype.CurrentCountAmmoInCage + "/" + wtype.CountAmmo;
            }

            return string.Empty;
        }

        /// <summary>
        /// Full when the overall ammo reaches the weapon's configured maximum. A weapon that isn't
        /// carried counts as not full.
        /// </summary>
        public bool IsFullAmmo(WeaponsKinds weaponKind)
        {
            PropertiesWeapon wtype = GetWeaponByKind(weaponKind);
            if (wtype != null) {
                return wtype.OverAllAmmo >= wtype.Info.MaxCountAmmo;
            }

            return false;
        }

        /// <summary>
        /// Adds the amount StaticData.GetCountAmmo gives for this weapon type, then stores the new
        /// total in the saved per-type array, indexed by the type's int value.
        /// </summary>
        public void AddWeaponAmmo(WeaponsKinds weaponKind)
        {
            PropertiesWeapon wtype = GetWeaponByKind(weaponKind);
            if (wtype != null) {
                wtype.ChangeCountAmmo += StaticData.GetCountAmmo((int)wtype.Type);
                StaticData.PD.CountAmmoWeapons [(int)wtype.Type] = wtype.OverAllAmmo;
            }
        }

        /// <summary>
        /// Same as the overload above, but with a caller-chosen increment.
        /// </summary>
        public void AddWeaponAmmo(WeaponsKinds weaponKind,int count)
        {
            PropertiesWeapon wtype = GetWeaponByKind(weaponKind);
            if (wtype != null) {
                wtype.ChangeCountAmmo += count;
                StaticData.PD.CountAmmoWeapons [(int)wtype.Type] = wtype.OverAllAmmo;
            }
        }

        /// <summary>
        /// Applies the increment to every carried weapon. With count 0, as OnPreSave uses it,
        /// nothing changes and each weapon's current total is only copied into StaticData.PD.
        /// </summary>
        public void AddWeaponAllAmmo(int count)
        {
            if (Weapon != null && Weapon.data != null && Weapon.data.CurrentWeapons != null) {
                for (int i =  Weapon.data.CurrentWeapons.Count - 1; i >= 0; i--) {
                    AddWeaponAmmo(Weapon.data.CurrentWeapons[i].Type, count);
                }
            }
        }

        /// <summary>
        /// Searches the carried list from the end and returns the last match, or null. Weapon.data
        /// is dereferenced without checks, so a weapon controller must already be set.
        /// </summary>
        public PropertiesWeapon GetWeaponByKind(WeaponsKinds weaponKind)
        {
            for (int i =  Weapon.data.CurrentWeapons.Count - 1; i >= 0; i--) {
                if (Weapon.data.CurrentWeapons[i].Type == weaponKind) {
                    return Weapon.data.CurrentWeapons[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The weapon controller decides whether the switch succeeds; the attack button is rewired
        /// only on success. Moving to fists routes the attack button from shooting to
        /// Damager.FightOn, and leaving fists reverses that. A switch between two non-fist subtypes
        /// leaves the subscriptions as they were.
        /// </summary>
        public bool ChooseWeapon(WeaponsSubTypes subType)
        {
            WeaponsSubTypes beforeW = Weapon.CurrentTypeWeapon;
            if (Weapon.ChooseWeapon(subType))
            {
                if (subType == WeaponsSubTypes.FISTS)
                {
                    UIGamePanel.I.ClickButtonAttack -= Weapon.ShootByMode;
                    UIGamePanel.I.ClickButtonAttack += Damager.FightOn;
                }
                else if(beforeW == WeaponsSubTypes.FISTS)
                {
                    UIGamePanel.I.ClickButtonAttack += Weapon.ShootByMode;
                    UIGamePanel.I.ClickButtonAttack -= Damager.FightOn;
                }
                return true;
            }
            return false;
        }

        public void ChooseNextSubTypeWeapon()
        {
            WeaponsSubTypes beforeT = Weapon.CurrentTypeWeapon;
            do
            {
                // Steps forward through subtype values 0 to 8 with wraparound (8 becomes 0) until
                // a choice succeeds or FISTS is reached. Reaching FISTS ends the loop even if
                // choosing it failed.
                beforeT = (WeaponsSubTypes)(((int)beforeT + 1) % 9);
            }while(!ChooseWeapon(beforeT) && beforeT != WeaponsSubTypes.FISTS);                            
        }

        public void ChoosePrevSubTypeWeapon()
        {
            WeaponsSubTypes beforeT = Weapon.CurrentTypeWeapon;
            do
            {
                // Decrements with wraparound from 0 to 8, mirroring the modulo in
                // ChooseNextSubTypeWeapon.
                int num = (int)beforeT - 1;
                if(num < 0)
                    num = 8;
                beforeT = (WeaponsSubTypes)num;
            }while(!ChooseWeapon(beforeT) && beforeT != WeaponsSubTypes.FISTS);                            
        }

        public bool AvailableWeapon(WeaponsKinds kind)
        {
            // HouseWeapon.IsUsed relies on this to mark a weapon as already owned.
            return Weapon.data.CheckAvaialbleWeaponByKinds(kind);
        }

        /// <summary>
        /// Устанавливает новое оружие для использования.
        /// </summary>
        /// <param name="newWeapon">Контроллер нового оружия</param>
        /// <param name="newDmgControl">Контроллер стрельбы нового оружия</param>
        public void SetWeapon(WeaponController newWeapon, Damager newDmgControl)
        {
            // Both controllers are required; otherwise the current pair stays in place.
            if (newWeapon == null || newDmgControl == null)
                return;
            // The old handlers are detached before the swap so the attack button no longer calls
            // the previous controllers.
            if (Weapon != null)
                UIGamePanel.I.ClickButtonAttack -= Weapon.ShootByMode;
            if (Damager != null)
                UIGamePanel.I.ClickButtonAttack -= Damager.FightOn;                              

            Weapon = newWeapon;
            Damager = newDmgControl;
            if (ChangeWeapon != null)
            {
                ChangeWeapon(Weapon);
            }
            
            // Re-selects the new controller's current subtype so ChooseWeapon's attack-button
            // rules apply to the new pair.
            ChooseWeapon(Weapon.CurrentTypeWeapon);
            if (Weapon != null && Weapon.data != null && Weapon.data.CurrentWeapons != null)
            {
                for (int i = Weapon.data.CurrentWeapons.Count - 1; i >= 0; i--)
                {
                    // Loads each carried weapon's ammo from the saved per-type array. This is the
                    // reverse of the write done in AddWeaponAmmo.
                    Weapon.data.CurrentWeapons[i].ChangeCountAmmo = StaticData.PD.CountAmmoWeapons [(int)Weapon.data.CurrentWeapons [i].Type];
                }
            }
        }

        public void Init(WeaponController newWeaponControl, Damager newDmgControl)
        {
            SetWeapon(newWeaponControl, newDmgControl);
            // Removing before adding keeps exactly one OnPreSave subscription even if Init runs
            // more than once.
            StaticData.PreSave -= OnPreSave;
            StaticData.PreSave += OnPreSave;
        }        

        void OnPreSave()
        {            
            // A zero-count add copies every weapon's current total into the save data just before
            // saving.
            AddWeaponAllAmmo(0);
        }

        public bool OpenWeapon(int id)
        {
            return false;
        }

        /// <summary>
        /// Устанавливает режим бесконечного количества патронов для определённого типа оружия.
        /// </summary>
        /// <returns><c>true</c>, если режим бесконечного количества патронов был установлен, <c>false</c> в противном случае.</returns>
        /// <param name="subType">Подтип оружия</param>
        public bool SetUnlimitedAmmo(WeaponsSubTypes subType, bool state = true)
        {
            // Only weapons of this subtype that are available can be changed. state defaults to
            // true; passing false turns unlimited ammo off. Returns false when no such weapon is
            // available.
            PropertiesWeapon wtype = null;
            if (Weapon.data.CheckAvailableWeapon(subType, ref wtype)) {
                wtype.SetUnlimitAmmo = state;
                return true;
            }

            return false;
        }
    }

    // класс контроля денег
    public class MoneyControl
    {
        /// <summary>
        /// Cached copy of StaticData.PD.Money, refreshed by the setter.
        /// </summary>
        private int _money;

        public event Action<int> Change;

        /// <summary>
        ///  количество денег у игрока.
        /// </summary>
        public int Money
        {
            get { return _money; }

            set
            {
                // Writes through to the save data and reads the value back, so the cache and the
                // Change event carry whatever the save data holds after the assignment.
                StaticData.PD.Money = value;
                _money = StaticData.PD.Money;

                if (Change != null)
                {
                    Change(_money);
                }
            }
        }

        public void Init()
        {            
            // Loads the saved money and raises Change once with it.
            this.Money = StaticData.PD.Money;
        }
    }

    // класс контроля здоровья игрока
    public class HealthControl
    {
        public int CountDeathInSession = 0;
        public int LastTimeDeath = -1;
        public HealthController Healther;

        /// <summary>
        /// Records whether the five handlers are subscribed, so Active never subscribes them twice.
        /// </summary>
        private bool isActive = false;                
        public event Action<HealthController> SwitchTarget;
        public event Action<int, int> ChangeHealth;
        public event Action<int, int> ChangeArmor;
        public event Action<int> OnTakeDamage;

        private bool isDeath = false;

        /// <summary>
        /// Устанавливает цель для контроля здоровья игрока.
        /// </summary>
        /// <param name="healther">Цель для контроля</param>
        public void SetPlayerHealth(HealthController healther)
        {
            // Null input is ignored and the current target is kept.
            if (healther == null)
            {
                return;
            }
            if(Healther != null)
                SetEvents(false);
            Healther = healther;
            Active(true);
            Set();
        }

        private void Set()
        {
            // Maximums come from StaticData. Current HP comes from save data unless that value is
            // 0 or less; then the player starts at the maximum, so a saved 0 with a maximum of 100
            // gives 100. Armor is restored exactly as saved, including 0.
            Healther.Health = StaticData.MaxPlayerHealth;
            Healther.Armor = StaticData.MaxPlayerArmor;
            Healther.HP = StaticData.PD.CurrentHealth > 0 ? StaticData.PD.CurrentHealth : Healther.Health;
            Healther.ARMOR = StaticData.PD.CurrentArmor;
        }

        /// <summary>
        /// Adds or removes all five handlers in matching pairs, so turning off undoes exactly what
        /// turning on did.
        /// </summary>
        private void SetEvents(bool state)
        {
            if (state) {
                Healther.OnChangeArmor += OnChangeArmor;
                Healther.OnChangeHealth += OnChangeHealth;
                Healther.OnDeath += DeathPlayer;
                Healther.OnResurrection += PlayerRespawn;
                Healther.TakenDamage += OnTakenDamage;
            } else {
                Healther.OnChangeArmor -= OnChangeArmor;
                Healther.OnChangeHealth -= OnChangeHealth;
                Healther.OnDeath -= DeathPlayer;
                Healther.OnResurrection -= PlayerRespawn;
                Healther.TakenDamage -= OnTakenDamage;
            }
        }

        void OnTakenDamage (int k)
        {
            if (OnTakeDamage != null) {                
                OnTakeDamage(k);
            }
        }

        /// <summary>
        /// Перключает режим контроля здоровья.
        /// </summary>
        /// <param name="state">Состояние переключателя</param>
        public void Active(bool state)
        {
            // A request for the current state does nothing. With no target bound, the helper stays
            // inactive so SetPlayerHealth can activate it later.
            if (state == isActive) {
                return;
            } else if (Healther != null) {
                isActive = state;
                SetEvents(state);
            } else {
                isActive = false;
            }
        }

        void DeathPlayer(GameObject sender)
        {
            // Turns the health controller's death callback into a global game event.
            GlobalEventInGame.PlayerIsDeath();
        }

        void PlayerRespawn()
        {
            GlobalEventInGame.PlayerRespawn();
        }

        void OnChangeHealth(int val, int max)
        {
            // The new health is saved to StaticData.PD before listeners are notified, so Set
            // restores it on the next bind.
            StaticData.PD.CurrentHealth = val;
            if (ChangeHealth != null) {
               
                ChangeHealth(val, max);
            }
        }

        void OnChangeArmor(int val, int max)
        {
            // Armor is saved the same way as health, before ChangeArmor fires.
            StaticData.PD.CurrentArmor = val;
            if (ChangeArmor != null) {
                ChangeArmor(val, max);
            }
        }
    }

    public class MediatorDeath
    {
        private bool isActive = false;

        public MediatorDeath()
        {
        }

        public void Active(bool state)
        {
            // Acts only on a real state change and passes the new state to FailMission.
            if (isActive == state) {
                return;
            } else {
                isActive = state;
                FailMission(state);
            }
        }

        void Death()
        {
        }

        void FailMission(bool state)
        {
        }
    }

    class TestJ
    {
        private float jj;
        private TestJ self;
        public TestJ(float ll)
        {
            self = new TestJ(ll+1);
            jj = ll;
        }

        public TestJ Get
        {
            get { return self;}
            set { self = value;}
        }

    }
}
