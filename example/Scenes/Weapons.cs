// Weapons and combat: the hero's guns and fists, the weapon HUD (choose buttons, ammo label,
// attack button icon, weapon panel), the target crosshair, the hit-effect pool, the enemy health bar,
// the shots listener and the pickups (money, ammo).
// As a scene file would hold them: src/ classes, references, blank art.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityWeapons(CityScene city)
    {
        // Prefabs are registered first; the Resources.Load calls below ask for the same paths.
        RegisterWeaponPrefabs();
        GameObject player = city.Player;

        // Guns in the hero's hand (holstered: inactive until chosen); ammo comes from PD.CountAmmoWeapons.
        var data = player.GetComponent<WeaponsData>();
        // Guns are appended in order, Glock then M16, each built inactive under the WeaponsData
        // object.
        data.CurrentWeapons.Add(WeaponGun("Glock", WeaponsKinds.DefaultPistol, data));
        data.CurrentWeapons.Add(WeaponGun("M16", WeaponsKinds.RifleM16, data));
        // Fists: triggers on the hands, on while punching (reach as at the end of the punch).
        WeaponFist("FistR", player, 0.15f, 0.8f);
        WeaponFist("FistL", player, -0.15f, 0.4f);

        // Target lock: the crosshair corners drawn over the target.
        var crosshair = new GameObject("TargetCrosshairCorners", typeof(RectTransform));
        crosshair.AddComponent<Canvas>();
        for (int i = 0; i < 4; i++)
            WeaponImage("Corner" + i, crosshair).GetComponent<RectTransform>().anchoredPosition = new Vector2(i % 2 == 0 ? -40f : 40f, i < 2 ? -40f : 40f);
        player.AddComponent<TargetCrosshair>().ParentForTargets = crosshair;
        player.AddComponent<PlayerCrosshair>();

        // Weapon HUD on the player's canvas: Left / Right / Weap buttons, ammo label, attack button icons.
        var hud = WeaponUi("ChooseWeapon", city.Canvas);
        var inGame = hud.AddComponent<UIPanelChooseWeaponInGame>();
        inGame.ButtonsChooseWeapon = WeaponUi("Buttons", hud).AddComponent<UIPointerDownUpElements>();
        // Elements are ordered Left, Right, Weap.
        inGame.ButtonsChooseWeapon.Elements = new[] { WeaponImage("Left", inGame.ButtonsChooseWeapon.gameObject), WeaponImage("Right", inGame.ButtonsChooseWeapon.gameObject), WeaponImage("Weap", inGame.ButtonsChooseWeapon.gameObject) };
        inGame.LabelCountAmmoInGame = WeaponUi("AmmoLabel", hud).AddComponent<Text>();
        // Seven sprites, matching the seven pause-panel buttons below.
        inGame.WeaponSprites = BlankSprites(7);
        var panel = WeaponUi("ChooseWeaponPanel", city.Canvas);
        var inPause = panel.AddComponent<UIPanelChooseWeaponInPause>();
        inPause.ButtonsWeapon = new Button[7];
        for (int i = 0; i < 7; i++)
            inPause.ButtonsWeapon[i] = WeaponImage(((WeaponsSubTypes)i).ToString(), panel).gameObject.AddComponent<Button>();
        panel.SetActive(false);
        var control = hud.AddComponent<ChooseWeaponController>();
        control.UIPanelInGame = inGame;
        control.UIPanelInPause = inPause;
        // ButtonAttack is added onto the HUD's existing attack button object and then pointed back
        // at that same Button.
        var attack = city.Canvas.GetComponentInChildren<UIGamePanel>(true).AttackButton.Button;
        control.AttackButton = attack.gameObject.AddComponent<ButtonAttack>();
        control.AttackButton.Button = attack;
        control.AttackButton.HandsSprite = new Sprite();
        control.AttackButton.ShootSprite = new Sprite();

        // Hit effects by surface (0 wood, 1 metal, 2 concrete, 3 dirt, 4 sand, 5 flesh) and blood pools.
        var pool = new GameObject("BulletHitPool").AddComponent<BulletHitPoolController>();
        pool.HitPrefabs = new GameObject[6];
        for (int i = 0; i < 6; i++)
            pool.HitPrefabs[i] = Resources.Load<GameObject>("Effects/BulletHit" + i);
        pool.BloodPoolPrefab = Resources.Load<GameObject>("Effects/BloodPool");

        // Health bar over the enemy the hero hits.
        var bar = new GameObject("EnemyHealthBar", typeof(RectTransform));
        bar.AddComponent<Canvas>();
        var health = bar.AddComponent<EnemyHealthController>();
        health.MotionCamera = city.Camera;
        health.HealthSlider = WeaponUi("HealthSlider", bar).AddComponent<Slider>();
        health.SliderFill = WeaponImage("Fill", health.HealthSlider.gameObject);
        // The slider starts hidden, and its fill image is a child of the slider.
        health.HealthSlider.gameObject.SetActive(false);

        new GameObject("ShootsController").AddComponent<ShootingNotifier>();

        // An ammo pickup lying in the street.
        var ammo = Object.Instantiate(Resources.Load<GameObject>("Prefab/PistolCash"), new Vector3(10f, 0.5f, 0f), Quaternion.identity);
        // Instantiate appends "(Clone)" to the name, so the name is set back to the plain one.
        ammo.name = "PistolCash";
    }

    static void RegisterWeaponPrefabs()
    {
        for (int i = 0; i < 6; i++)
            EngineHost.RegisterPrefab("Effects/BulletHit" + i, () => WeaponEffect("BulletHit"));
        EngineHost.RegisterPrefab("Effects/BloodPool", () =>
        {
            var go = WeaponEffect("BloodPool");
            // The blood pool carries a second particle object, Drops, as its child.
            WeaponEffect("Drops").transform.SetParent(go.transform, false);
            return go;
        });
        EngineHost.RegisterPrefab("Prefab/Money", () =>
        {
            var go = WeaponPickup("Money");
            go.AddComponent<MoneyCash>().CountMoney = 100;
            return go;
        });
        EngineHost.RegisterPrefab("Prefab/PistolCash", () =>
        {
            var cash = WeaponPickup("PistolCash").AddComponent<WeaponCash>();
            cash.TypeWeapon = WeaponsKinds.DefaultPistol;
            // A pistol pickup gives 17 rounds; a money pickup gives 100.
            cash.ammo = 17;
            return cash.gameObject;
        });
        EngineHost.RegisterPrefab("Prefab/TakenMoneyView", () =>
        {
            var go = new GameObject("TakenMoneyView", typeof(RectTransform));
            go.AddComponent<TakenMoneyView>().Label = go.AddComponent<Text>();
            return go;
        });
    }

    static PropertiesWeapon WeaponGun(string name, WeaponsKinds kind, WeaponsData data)
    {
        var go = new GameObject(name);
        go.transform.SetParent(data.transform, false);
        // Held at local (0.3,1.2,0.4) from the WeaponsData object; both the gun and its muzzle
        // flash start inactive.
        go.transform.localPosition = new Vector3(0.3f, 1.2f, 0.4f);
        var gun = go.AddComponent<PropertiesWeapon>();
        gun.Type = kind;
        gun.Data = data;
        gun.EnableAudio = true;
        gun.AC_Shot = Resources.Load<AudioClip>("Sounds/Shot");
        gun.AC_Reload = Resources.Load<AudioClip>("Sounds/Reload");
        gun.AC_Empty = Resources.Load<AudioClip>("Sounds/Empty");
        gun.ViewEffect = new GameObject("MuzzleFlash");
        gun.ViewEffect.transform.SetParent(go.transform, false);
        gun.ViewEffect.SetActive(false);
        go.SetActive(false);
        return gun;
    }

    static void WeaponFist(string name, GameObject player, float x, float reach)
    {
        var go = new GameObject(name);
        go.transform.SetParent(player.transform, false);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // box.center sits reach/2 past z 0.2, so the box starts 0.2 in front and reaches forward
        // by reach.
        box.center = new Vector3(x, 1.2f, 0.2f + reach / 2f);
        box.size = new Vector3(0.2f, 0.3f, reach);
        go.AddComponent<MeleeFight>().Damage = 10;
    }

    static GameObject WeaponEffect(string name)
    {
        var go = new GameObject(name);
        // Effects are non-looping and carry AutoDeactiveOrDestroyParticleSystem.
        go.AddComponent<ParticleSystem>().loop = false;
        go.AddComponent<AutoDeactiveOrDestroyParticleSystem>();
        return go;
    }

    static GameObject WeaponPickup(string name)
    {
        var go = new GameObject(name);
        // Pickups are plain trigger spheres of default radius.
        go.AddComponent<SphereCollider>().isTrigger = true;
        return go;
    }

    static GameObject WeaponUi(string name, GameObject parent)
    {
        // The RectTransform is added at creation, and SetParent with false keeps its local layout
        // under the parent.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Image WeaponImage(string name, GameObject parent)
    {
        var image = WeaponUi(name, parent).AddComponent<Image>();
        image.sprite = new Sprite();
        return image;
    }

    static Sprite[] BlankSprites(int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite();
        return sprites;
    }
}
