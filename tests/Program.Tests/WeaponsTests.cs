/*
 * Weapon tests boot the city with chosen pistol and rifle ammunition, then switch weapons with the
 * HUD buttons, lock targets by tapping on screen and fire with the attack button. They check
 * damage, HUD labels and icons, pooled hit effects, pickups and the ammo saved in the profile. The
 * helpers share one path: City resets the engine and profile, Tap clicks and steps once, TapOn
 * turns a man's chest position into a short screen touch, and ShownEffects reads which pooled hit
 * effects are active. Each test ends by asserting that the run logged no exception.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UserDialogMessage;
using Xunit;

public class WeaponsTests
{
    // A man of the city: the pedestrian walking ahead of the hero, the first cop or the first bandit.
    static GameObject Man(string kind = "Pedestrian") => kind == "Cop" ? PoliceController.Instance.livedPolicemans[0].gameObject
        : kind == "Bandit" ? BanditController.Instance.livedBandits[0].gameObject : GameObject.Find("Pedestrian1");
    /// <summary>
    /// Reads the pedestrian's health whatever kind a test passed to Man.
    /// </summary>
    static HealthController ManLife => Man().GetComponent<HealthController>();
    /// <summary>
    /// Every health controller whose object name starts with the kind. Summing their HP lets a test
    /// see a hit land on any man of that kind.
    /// </summary>
    static HealthController[] Men(string kind) => System.Array.FindAll(Object.FindObjectsOfType<HealthController>(), h => h.name.StartsWith(kind));
    static PlayerController.WeaponControl Control => PlayerController.I.ControlWeapon;
    static UIPanelChooseWeaponInGame Hud => ChooseWeaponController.Instance.UIPanelInGame;
    static GameObject AttackButton => UIGamePanel.I.AttackButton.Button.Elements[0].gameObject;
    static PropertiesWeapon Pistol => Control.GetWeaponByKind(WeaponsKinds.DefaultPistol);
    /// <summary>
    /// Builds the ammo label: rounds in the clip, a slash, and the rest of the pistol's total. A
    /// total of 67 with a clip of 17 gives "17/50".
    /// </summary>
    static string Reserve(int clip) => clip + "/" + (Pistol.OverAllAmmo - clip);

    /// <summary>
    /// The profile is not loaded from PlayerPrefs here. The two ammo counts are written straight
    /// into a fresh PlayerData before boot, so each test chooses the reserve it starts with.
    /// </summary>
    static void City(int pistol = 50, int rifle = 100)
    {
        EngineHost.Reset();
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1"); // a profile past mission 1
        Scenes.Register();
        StaticData.PD = new StaticData.PlayerData();
        StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.DefaultPistol] = pistol;
        StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.RifleM16] = rifle;
        StartTests.Boot();
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
    }

    static void Tap(GameObject go)
    {
        // Stepping once after the click lets the handler's effects show before the test asserts.
        EngineHost.Click(go);
        EngineHost.Step();
    }

    /// <summary>
    /// Indexes the HUD's choose-weapon buttons by the enum value.
    /// </summary>
    static void Tap(ChooseWeaponButtonsInGameUI id) => Tap(Hud.ButtonsChooseWeapon.Elements[(int)id].gameObject);

    // A short tap on the screen where the man's chest is.
    static void TapOn(GameObject man)
    {
        // The screen point is taken once. A Began touch and an Ended touch in consecutive steps
        // make the tap, and the call with no touches ends the touch input before the last step.
        Vector2 at = Camera.main.WorldToScreenPoint(man.transform.position + Vector3.up);
        EngineHost.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
        EngineHost.Step();
        EngineHost.SetTouches(new Touch { position = at, phase = TouchPhase.Ended });
        EngineHost.Step();
        EngineHost.SetTouches();
        EngineHost.Step();
    }

    // Kinds (15 pooled effects each, in the pool's order) of the hit effects on show.
    static int[] ShownEffects()
    {
        var kinds = new System.Collections.Generic.List<int>();
        Transform pool = BulletHitPoolController.I.transform;
        // The pool's 90 children are 6 kinds × 15. Child i belongs to kind i / 15, so child 77 is
        // kind 5. Each active effect adds one entry, so [5] means exactly one effect of kind 5 is
        // showing.
        for (int i = 0; i < 90; i++)
            if (pool.GetChild(i).gameObject.activeSelf)
                kinds.Add(i / 15);
        return kinds.ToArray();
    }

    static void StandBefore(GameObject man, float distance)
    {
        // Puts the hero the given distance behind the man along -z. With the identity rotation he
        // faces +z, so the man is straight ahead.
        CurrentPlayer.Info.TF.position = man.transform.position - new Vector3(0f, 0f, distance);
        CurrentPlayer.Info.TF.rotation = Quaternion.identity;
    }

    [Fact]
    public void LeftRightButtonsChangeTheWeaponInHand()
    {
        City();
        WeaponController weapon = Control.Weapon;
        Assert.Equal(WeaponsSubTypes.FISTS, weapon.CurrentTypeWeapon);
        // Right steps from fists to pistols, then rifles, then back to fists. Left from fists
        // wraps round to rifles.
        Tap(ChooseWeaponButtonsInGameUI.Right);
        Assert.Equal(WeaponsSubTypes.PISTOLS, weapon.CurrentTypeWeapon);
        Assert.True(GameObject.Find("Glock").activeSelf);
        // The animator's current-gun integer is 2 for the pistol.
        Assert.Equal(2, CurrentPlayer.Info.Anim.GetInteger(AnimatorHashes.i_CurrentGun));
        Tap(ChooseWeaponButtonsInGameUI.Right);
        Assert.Equal(WeaponsSubTypes.RIFLES, weapon.CurrentTypeWeapon);
        // GameObject.Find skips inactive objects, so null means the Glock is no longer shown once
        // the rifle is out.
        Assert.Null(GameObject.Find("Glock"));
        Tap(ChooseWeaponButtonsInGameUI.Right);
        Assert.Equal(WeaponsSubTypes.FISTS, weapon.CurrentTypeWeapon);
        Tap(ChooseWeaponButtonsInGameUI.Left);
        Assert.Equal(WeaponsSubTypes.RIFLES, weapon.CurrentTypeWeapon);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HudShowsWeaponAmmoAndAttackIcon()
    {
        City();
        ButtonAttack attack = ChooseWeaponController.Instance.AttackButton;
        Image attackImage = UIGamePanel.I.AttackButton.Button.Elements[0];
        Assert.Same(attack.HandsSprite, attackImage.sprite);
        Assert.False(Hud.LabelCountAmmoInGame.enabled);
        Tap(ChooseWeaponButtonsInGameUI.Right);
        Assert.Same(attack.ShootSprite, attackImage.sprite);
        // The choose-weapon button takes the sprite of the weapon in hand, and the ammo label
        // appears only with a gun.
        Assert.Same(Hud.WeaponSprites[(int)WeaponsSubTypes.PISTOLS], Hud.ButtonsChooseWeapon.Elements[(int)ChooseWeaponButtonsInGameUI.Weap].sprite);
        Assert.True(Hud.LabelCountAmmoInGame.enabled);
        Assert.Equal(Reserve(17), Hud.LabelCountAmmoInGame.text);

        // The weapon panel (with an interstitial: the SDK loads it 8 s after start): owned weapons only; a pick closes it.
        EngineHost.Run(9f, 0.25f);
        Tap(ChooseWeaponButtonsInGameUI.Weap);
        UIPanelChooseWeaponInPause panel = ChooseWeaponController.Instance.UIPanelInPause;
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(panel.ButtonsWeapon[(int)WeaponsSubTypes.RIFLES].interactable);
        Assert.False(panel.ButtonsWeapon[(int)WeaponsSubTypes.SHOTGUNS].interactable);
        Tap(panel.ButtonsWeapon[(int)WeaponsSubTypes.RIFLES].gameObject);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(Control.ViewCountAmmo(WeaponsKinds.RifleM16), Hud.LabelCountAmmoInGame.text);
        // The rifle's clip is 30 rounds.
        Assert.StartsWith("30/", Hud.LabelCountAmmoInGame.text);

        // In a car the weapon buttons hide.
        Tap(GameObject.Find("CarButton"));
        Assert.False(Hud.ButtonsChooseWeapon.Elements[0].gameObject.activeSelf);
        Tap(GameObject.Find("CarButton"));
        Assert.True(Hud.ButtonsChooseWeapon.Elements[0].gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AttackButtonPunchesWithFists()
    {
        City();
        // At 1.2 m the man is within fist reach. The punch takes 10 of his 100 HP, a step after
        // the tap.
        StandBefore(Man(), 1.2f);
        Tap(AttackButton);
        EngineHost.Step();
        Assert.Equal(90, ManLife.HP);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Punched, a gang member without a gun, or half the pedestrians (the others run), hit back with their fists.
    [Theory]
    [InlineData("Pedestrian")]
    [InlineData("Bandit")]
    public void PunchedMenHitBackWithTheirFists(string kind)
    {
        City();
        EngineHost.Run(kind == "Bandit" ? 3f : 0f); // the gang takes its place
        // For bandits, only the first one found that does not walk and has no gun is tried. For
        // pedestrians, each is tried in turn, because some run instead of hitting back.
        GameObject[] men = kind == "Bandit" ? new[] { BanditController.Instance.livedBandits.Find(b => !b.isWalker && !b.HaveGun).gameObject }
            : System.Array.ConvertAll(Object.FindObjectsOfType<PedestrianNPC>(), n => n.gameObject);
        // The loop stops as soon as the hero has lost any HP.
        for (int i = 0; i < men.Length && CurrentPlayer.Info.LifeControl.HP == 100; i++)
        {
            StandBefore(men[i], 1f);
            EngineHost.Run(men[i].activeSelf ? 0f : 2.5f); // a hidden gang shows as the hero comes near
            // The hero is placed again after the wait, because a gang member who only now showed
            // may stand elsewhere.
            StandBefore(men[i], 1f);
            Tap(AttackButton);
            EngineHost.Run(1f);
        }
        Assert.True(CurrentPlayer.Info.LifeControl.HP < 100);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData("Pedestrian")]
    [InlineData("Cop")]
    [InlineData("Bandit")]
    public void TapOnAManLocksHimAndThePistolHitsHim(string kind)
    {
        City();
        GameObject man = Man(kind);
        StandBefore(man, 8f);
        CurrentPlayer.Info.TF.rotation = Quaternion.Euler(0f, 40f, 0f); // he looks aside
        Tap(ChooseWeaponButtonsInGameUI.Right);
        // With the pistol out, the tap makes the man the crosshair target and shows the target
        // marker.
        TapOn(man);
        Assert.Same(man.transform, PlayerCrosshair.Instance.TARGET);
        Assert.True(CurrentPlayer.Info.GetComponent<TargetCrosshair>().ParentForTargets.activeSelf);
        Vector3 toMan = man.transform.position - CurrentPlayer.Info.TF.position;
        Assert.True(Vector3.Angle(CurrentPlayer.Info.TF.forward, new Vector3(toMan.x, 0f, toMan.z)) > 5f); // he turns to the man smoothly
        EngineHost.Run(1f);
        toMan = man.transform.position - CurrentPlayer.Info.TF.position;
        Assert.True(Vector3.Angle(CurrentPlayer.Info.TF.forward, new Vector3(toMan.x, 0f, toMan.z)) < 5f);
        int hp = Men(kind).Sum(m => m.HP);
        Tap(AttackButton);
        Assert.Equal(hp - 15, Men(kind).Sum(m => m.HP)); // he, or the man in file before him (cops patrol from one point)
        // One shot leaves 16 rounds in the clip.
        Assert.Equal(Reserve(16), Hud.LabelCountAmmoInGame.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HitShowsEnemyHealthBarAndFleshEffect()
    {
        City();
        Tap(ChooseWeaponButtonsInGameUI.Right);
        TapOn(Man());
        Tap(AttackButton);
        Slider bar = EnemyHealthController.Instance.HealthSlider;
        Assert.True(bar.gameObject.activeSelf);
        // One 15-damage pistol hit on 100 HP leaves 0.85, shown green. The colour test shows 0.5
        // as yellow and 0.2 as red.
        Assert.Equal(0.85f, bar.value, 3);
        Assert.Equal(Color.green, EnemyHealthController.Instance.SliderFill.color);
        Assert.Equal(new[] { 5 }, ShownEffects());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PickupsGiveMoneyAndAmmo()
    {
        City(pistol: 50, rifle: 300);
        PlayerController.I.ControlMoney.Money = 0;
        // Left from fists selects the rifle. Holding attack for a second kills the locked man, and
        // he drops money.
        Tap(ChooseWeaponButtonsInGameUI.Left);
        TapOn(Man());
        EngineHost.PointerDown(AttackButton);
        EngineHost.Run(1f);
        EngineHost.PointerUp(AttackButton);
        Assert.False(ManLife.isLived);
        GameObject money = GameObject.Find("Money(Clone)");
        Assert.NotNull(money);
        // The hero is placed half a metre below the pickup, and two steps let it be taken and
        // removed.
        CurrentPlayer.Info.TF.position = money.transform.position - Vector3.up * 0.5f;
        EngineHost.Step();
        EngineHost.Step();
        Assert.Null(GameObject.Find("Money(Clone)"));
        int got = PlayerController.I.ControlMoney.Money;
        // The money view shows the exact amount, with a plus sign.
        Assert.InRange(got, 50, 150);
        Assert.Equal("+" + got, Object.FindObjectOfType<TakenMoneyView>().Label.text);

        int ammo = Pistol.OverAllAmmo;
        // The PistolCash pickup adds one clip, 17 rounds, to the weapon and to the profile.
        CurrentPlayer.Info.TF.position = GameObject.Find("PistolCash").transform.position - Vector3.up * 0.5f;
        EngineHost.Step();
        EngineHost.Step();
        Assert.Null(GameObject.Find("PistolCash"));
        Assert.Equal(ammo + 17, Pistol.OverAllAmmo);
        Assert.Equal(ammo + 17, StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.DefaultPistol]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EmptyGunOffersAmmo()
    {
        City(rifle: 0);
        UIUserDialogMessage popup = Object.FindObjectOfType<UIUserDialogMessage>();
        EngineHost.Run(1f);
        Assert.False(popup.Panel.activeSelf); // the cops' and bandits' guns, out and unloaded, offer nothing
        Tap(ChooseWeaponButtonsInGameUI.Left);
        // Holding attack for 3 s with an empty rifle opens the low-ammo prompt. Its text depends
        // on StaticData.RUL.
        EngineHost.PointerDown(AttackButton);
        EngineHost.Run(3f);
        EngineHost.PointerUp(AttackButton);
        Assert.Equal("0/0", Hud.LabelCountAmmoInGame.text);
        Assert.True(popup.Panel.activeSelf);
        Assert.Equal(StaticData.RUL ? "Мало брони" : "子弹不足", popup.MainText.text);
        // No ad loaded: the +30 ammo offer is not shown, only Cancel.
        Assert.False(popup.AcceptButton.gameObject.activeSelf);
        Tap(popup.CancelButton.gameObject);
        Assert.False(popup.Panel.activeSelf);
        Assert.Equal("0/0", Hud.LabelCountAmmoInGame.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AmmoCallsRaiseAndSaveTheReserve()
    {
        City(pistol: 20);
        int ammo = Pistol.OverAllAmmo;
        // With 20 in the profile, the pistol shows a full clip of 17 and the rest as reserve.
        Assert.Equal(Reserve(17), Control.ViewCountAmmo(WeaponsKinds.DefaultPistol));
        // Without an amount, the call adds one clip's worth (17) and writes the new total to the
        // profile.
        Control.AddWeaponAmmo(WeaponsKinds.DefaultPistol);
        Assert.Equal(ammo + 17, Pistol.OverAllAmmo);
        Assert.Equal(ammo + 17, StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.DefaultPistol]);
        Assert.False(Control.IsFullAmmo(WeaponsKinds.DefaultPistol));
        // The large amount is capped: the total stops at 1020, shown as 17/1003, and IsFullAmmo
        // turns true.
        Control.AddWeaponAmmo(WeaponsKinds.DefaultPistol, 5000);
        Assert.Equal("17/1003", Control.ViewCountAmmo(WeaponsKinds.DefaultPistol));
        Assert.True(Control.IsFullAmmo(WeaponsKinds.DefaultPistol));
        // For kind 2 the label is empty and IsFullAmmo is false.
        Assert.Equal(string.Empty, Control.ViewCountAmmo((WeaponsKinds)2));
        Assert.False(Control.IsFullAmmo((WeaponsKinds)2));

        // What the save holds (clip and reserve) comes back as clip and reserve, plus what the start gives every gun.
        Control.AddWeaponAmmo(WeaponsKinds.DefaultPistol, -1000);
        StaticData.SavePlayerData();
        int pistol = StaticData.PD.CountAmmoWeapons[0], rifle = StaticData.PD.CountAmmoWeapons[3];
        Assert.Equal(20, pistol);
        City(pistol, rifle);
        // After the reload, the rifle's surplus over its saved count is the start gift. The pistol
        // must hold its saved 20 plus that same gift.
        int gift = Control.GetWeaponByKind(WeaponsKinds.RifleM16).OverAllAmmo - rifle;
        Assert.Equal(17, Pistol.CurrentCountAmmoInCage);
        Assert.Equal(pistol + gift, Pistol.OverAllAmmo);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FistsNeedSomeoneWithinReach()
    {
        City();
        // At 3 m the man is out of reach. The punch switches fight mode on, and it ends within a
        // second without harming him.
        StandBefore(Man(), 3f);
        Tap(AttackButton);
        Assert.True(Control.Damager.FightMode);
        EngineHost.Run(1f);
        Assert.False(Control.Damager.FightMode);
        Assert.Equal(100, ManLife.HP);
        // Nor does a tap on a man lock him with bare hands.
        TapOn(Man());
        Assert.Null(PlayerCrosshair.Instance.TARGET);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RifleEmptiesItsClipThenReloadsAndLosesTheDeadTarget()
    {
        City(rifle: 300);
        Tap(ChooseWeaponButtonsInGameUI.Left);
        TapOn(Man());
        EngineHost.PointerDown(AttackButton);
        // 2.6 s of automatic fire empties the 30-round clip and kills the man.
        EngineHost.Run(2.6f);
        EngineHost.PointerUp(AttackButton);
        Assert.False(ManLife.isLived);
        // One step after the death, the target lock and its marker are gone.
        EngineHost.Step();
        Assert.Null(PlayerCrosshair.Instance.TARGET);
        Assert.False(CurrentPlayer.Info.GetComponent<TargetCrosshair>().ParentForTargets.activeSelf);
        PropertiesWeapon rifle = Control.GetWeaponByKind(WeaponsKinds.RifleM16);
        Assert.Equal(0, rifle.CurrentCountAmmoInCage);
        // Within 3.5 s the clip is full again, and CountAmmo equals the total minus what is in the
        // clip.
        EngineHost.Run(3.5f);
        Assert.Equal(30, rifle.CurrentCountAmmoInCage);
        Assert.Equal(rifle.OverAllAmmo - 30, rifle.CountAmmo);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ShotOnAParkedCarShowsTheMetalEffect()
    {
        City();
        StandBefore(GameObject.Find("Alfa Town"), 10f);
        Tap(ChooseWeaponButtonsInGameUI.Right);
        TapOn(GameObject.Find("Alfa Town"));
        Tap(AttackButton);
        // One pistol hit on the car shows a single effect of kind 1. Within 6 s it is back in the
        // pool, inactive.
        Assert.Equal(new[] { 1 }, ShownEffects());
        EngineHost.Run(6f, 0.25f);
        Assert.Empty(ShownEffects());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TrafficCarShotSmokesBurnsAndExplodesIntoAWreck()
    {
        City(rifle: 300);
        GameObject car = GameObject.Find("TrafficCar1");
        Transform engine = car.transform.Find("Engine");
        // With the rifle locked on the traffic car from 12 m and fire held: smoke shows after 1 s
        // and fire by 2.5 s. By 6.5 s the car is gone and its wreck stands where it was.
        StandBefore(car, 12f);
        Tap(ChooseWeaponButtonsInGameUI.Left);
        TapOn(car);
        EngineHost.PointerDown(AttackButton);
        EngineHost.Run(1f);
        Assert.Equal("CarEngineSmoke(Clone)", engine.GetChild(0).name);
        EngineHost.Run(1.5f);
        Assert.Equal("CarEngineFire(Clone)", engine.GetChild(engine.childCount - 1).name);
        EngineHost.Run(4f);
        EngineHost.PointerUp(AttackButton);
        Assert.False(car.activeSelf);
        Assert.Equal(car.transform.position, GameObject.Find("W_Green Sun(Clone)").transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HealthBarColourAndHiding()
    {
        City();
        EnemyHealthController bar = EnemyHealthController.Instance;
        // A value of 0.5 turns the fill yellow, and 0.2 turns it red.
        bar.ViewHealthSlider(0.5f, Man().transform);
        Assert.Equal(Color.yellow, bar.SliderFill.color);
        bar.ViewHealthSlider(0.2f);
        Assert.Equal(Color.red, bar.SliderFill.color);
        // The bar is still showing 1.5 s after the last update. A value of 0 hides it by the next
        // step.
        EngineHost.Run(1.5f);
        Assert.True(bar.HealthSlider.gameObject.activeSelf);
        bar.ViewHealthSlider(0f);
        EngineHost.Step();
        Assert.False(bar.HealthSlider.gameObject.activeSelf);
    }

    [Fact]
    public void DroppedMoneyBurnsAway()
    {
        City();
        Vector3 at = new Vector3(20f, 0f, 20f);
        DropObjects.DropMoney(10, ref at);
        Assert.NotNull(GameObject.Find("Money(Clone)"));
        // Left untouched, the dropped money is gone within 20.5 s, run in half-second steps.
        EngineHost.Run(20.5f, 0.5f);
        Assert.Null(GameObject.Find("Money(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
