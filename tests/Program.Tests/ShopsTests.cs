// Shops, house and bonuses: walk into a door, the shop window, weapons and ammo, masks,
// cars, free money, the safe house, the catalogues and the bonus panel.
using UnityEngine;
using UnityEngine.UI;
using UserDialogMessage;
using Xunit;

public class ShopsTests
{
    // The profile is static (loaded once per run, as in the game): each test starts from a known one.
    static void City(int money = 1000, string path = null, System.Action<StaticData.PlayerData> profile = null)
    {
        // The mask test passes Application.persistentDataPath here to reload what its earlier
        // autosave wrote, in place of a fresh store.
        EngineHost.Reset(path);
        // This is written before Load, so the profile that Load builds sees the flag.
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1"); // a profile past mission 1
        // PD is static and outlives a test, so it is replaced here; otherwise money, ammo and
        // clothes from the previous test would leak in.
        StaticData.PD = new StaticData.PlayerData();
        StaticData.PD.Load();
        if (path == null)
            StaticData.PD.Money = money;
        if (profile != null)
            profile(StaticData.PD);
        // Boot comes before the city load so the city starts from the re-seeded random state and
        // finds the ad SDK manager already alive.
        Scenes.Register();
        StartTests.Boot();
        EngineHost.LoadScene(Scenes.City);
        // One step lets the scene's objects run their first frame before any test reads their
        // fields.
        EngineHost.Step();
    }

    /// <summary>
    /// Shop and safe house share this one window; ShopHead and HouseHead are the two head lines
    /// that tell them apart.
    /// </summary>
    static UIShopAndHousePanel W { get { return ControllerHouse.I.UI; } }
    static UIUserDialogMessage Dialog { get { return ControllerUserDialogMessage.I.UIUserDialogMessagePanel; } }
    static Transform Head { get { return ClothesController.I.HeadPoint; } }

    // Walks the hero into a door zone and answers the prompt.
    static void Enter(string door, bool accept = true)
    {
        // The hero is parked at the origin for one frame first. This way the door zone sees a
        // fresh arrival even when he is still standing in it from an earlier visit.
        CurrentPlayer.Info.TF.position = Vector3.zero;
        EngineHost.Step();
        CurrentPlayer.Info.TF.position = GameObject.Find(door).transform.position;
        EngineHost.Step();
        // The door prompt opens on the frame after arrival; its accept or cancel button is clicked
        // directly.
        EngineHost.Click((accept ? Dialog.AcceptButton : Dialog.CancelButton).gameObject);
    }

    static void Tap(UIPointerDownUpElements buttons, int id = 0)
    {
        // Elements are indexed by id. For PrevNextButtons, 0 steps back and 1 steps forward.
        EngineHost.Click(buttons.Elements[id].gameObject);
    }

    [Fact]
    public void WalkingIntoADoorAsksThenOpensTheShop()
    {
        City();
        // Cancelling leaves the prompt's text readable and the window shut; the second walk-in
        // then accepts.
        Enter("WeaponShopDoor", accept: false);
        Assert.Equal("你想进入武器商店吗?", Dialog.MainText.text);
        Assert.False(W.gameObject.activeSelf);
        Enter("WeaponShopDoor");
        Assert.False(Dialog.Panel.activeSelf);
        Assert.True(W.gameObject.activeSelf);
        Assert.True(W.ShopHead.HeadLinePanel.activeSelf);
        Assert.False(W.HouseHead.HeadLinePanel.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ShopWindowShowsTabsItemsStatsPreviewAndCloses()
    {
        City(money: 1234);
        Enter("WeaponShopDoor");
        // The header shows the profile money verbatim, here 1234.
        Assert.Equal("1234", W.ShopHead.Money.text);
        Assert.Equal(StaticDataObjects.Weapons.GetData(2).Name, W.Categories.Categories[0].Name.text);
        // The third category tab stays hidden in the weapon shop.
        Assert.False(W.Categories.Categories[2].gameObject.activeSelf);
        Assert.Equal("Glock", W.Items.InfoItems.Name.text);
        // The first stat slider shows the catalogue's own value for the default pistol, unscaled.
        Assert.Equal(StaticDataObjects.Weapons.ViewStats(WeaponsKinds.DefaultPistol)[0].Value, W.Items.Property.stats[0].Slider.value);
        Assert.Equal("200", W.ButtonsStore.Buttons[0].PriceText.text);
        Assert.Equal("Glock(Clone)", ItemViewCamera.I.PlaceModel.GetChild(0).name);
        Assert.True(ItemViewCamera.I.Cam.enabled);
        // Category 1 is the rifles. The name label changes at once, but the preview model is only
        // swapped on the next frame, hence the Step.
        Tap(W.Categories.CategoryButtons, 1);
        Assert.Equal("m4", W.Items.InfoItems.Name.text); // MapsControl renames it for China next frame
        EngineHost.Step();
        Assert.Equal("m4(Clone)", ItemViewCamera.I.PlaceModel.GetChild(0).name);
        // A count of 1 shows the pistol model was replaced, not stacked under the rifle.
        Assert.Equal(1, ItemViewCamera.I.PlaceModel.childCount);

        EngineHost.Click(W.transform.Find("Close").gameObject);
        Assert.False(W.gameObject.activeSelf);
        // Closing the window also turns off the preview camera.
        Assert.False(ItemViewCamera.I.Cam.enabled);
        Enter("ClothesShopDoor");
        Assert.Equal("1/4", W.Items.Count.text);
        // The counter starts at 1/4; one step forward gives 2/4.
        Tap(W.Items.PrevNextButtons, 1);
        Assert.Equal("2/4 Wild Tiger", W.Items.Count.text + " " + W.Items.InfoItems.Name.text);
        // Two steps back from 2/4 wrap round: 2 goes to 1, then 1 goes to 4.
        Tap(W.Items.PrevNextButtons, 0);
        Tap(W.Items.PrevNextButtons, 0);
        Assert.Equal("4/4 Panda", W.Items.Count.text + " " + W.Items.InfoItems.Name.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WeaponShopSellsAmmoForSavedMoney()
    {
        // With 1000 and a pistol price of 200, one buy leaves 800 and adds 30 rounds to slot 0.
        City(money: 1000);
        int ammo = StaticData.PD.CountAmmoWeapons[0];
        Enter("WeaponShopDoor");
        Tap(W.ButtonsStore.BuyButtonsTrigger);
        Assert.Equal("800", W.ShopHead.Money.text);
        Assert.Equal(ammo + 30, StaticData.PD.CountAmmoWeapons[0]);
        // The item's count label is the text the weapon controller itself renders, so shop and
        // weapon agree after the buy.
        Assert.Equal(PlayerController.I.ControlWeapon.ViewCountAmmo(WeaponsKinds.DefaultPistol), W.Items.InfoItems.Count.text);
        Assert.Equal("Glock", ControllerHouse.I.Weapons.GetItem((int)WeaponsSubTypes.PISTOLS, (int)WeaponsKinds.DefaultPistol).Name); // listed in the house
        // Running 11 s in 0.1 s steps lets the autosave fire. Money is stored in PlayerPrefs as a
        // string, hence the comparison with "800".
        EngineHost.Run(11f, 0.1f); // the autosave
        Assert.Equal("800", PlayerPrefs.GetString("PD.Money"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // Not enough money, or the ammo already full ("限制"): the buy button is locked and a tap buys nothing.
    [Theory]
    [InlineData("WeaponShopDoor", 100, 0, "")]
    [InlineData("WeaponShopDoor", 1000, 1003, "限制")]
    [InlineData("CarShopDoor", 900, 0, "")]
    public void BuyingIsRefused(string door, int money, int ammo, string message)
    {
        // The callback seeds ammo slot 0. For example, 100 is below the pistol's 200 and 1003
        // rounds trips the limit. For the car, 900 is below Alfa Town's 1000 (2500 drops to 1500
        // in the car test).
        City(money, profile: pd => pd.CountAmmoWeapons[0] = ammo);
        Enter(door);
        Assert.Equal(message, W.ButtonsStore.Buttons[0].Message.text);
        Assert.False(W.ButtonsStore.Buttons[0].PriceText.enabled);
        Assert.Same(W.ButtonsStore.DeactiveSprite, W.ButtonsStore.BuyButtonsTrigger.Elements[0].sprite);
        Tap(W.ButtonsStore.BuyButtonsTrigger);
        // The money is unchanged and the window stays open; a successful car buy would have closed
        // it.
        Assert.Equal(money, StaticData.PD.Money);
        Assert.True(W.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MaskIsBoughtWornSavedAndPutOnAgainAtStart()
    {
        City(money: 1000);
        Enter("ClothesShopDoor");
        // The first mask, Jason D, costs 100: 1000 becomes 900. It is worn at once and marked as
        // owned with a 1 in Clothes.
        Tap(W.ButtonsStore.BuyButtonsTrigger);
        Assert.Equal(900, StaticData.PD.Money);
        Assert.Equal("Jason D(Clone)", Head.GetChild(0).name);
        Assert.Equal(1, StaticData.PD.Clothes[(int)ClothKinds.JasonD]);
        Assert.Equal("购买", W.ButtonsStore.Buttons[0].Message.text); // bought: locked
        Tap(W.Items.PrevNextButtons, 1);
        // The next mask, Wild Tiger, costs 150: 900 becomes 750. The swap on the head finishes on
        // the next frame.
        Tap(W.ButtonsStore.BuyButtonsTrigger);
        EngineHost.Step();
        Assert.Equal(750, StaticData.PD.Money);
        // There is a single head slot, so Wild Tiger replaces Jason D rather than joining it.
        Assert.Equal(1, Head.childCount); // one head slot
        Assert.Equal("Wild Tiger(Clone)", Head.GetChild(0).name);
        // This lets the autosave write both the money and the worn mask before the restart.
        EngineHost.Run(11f, 0.1f);

        // With a path, City keeps the saved money, and the hero is dressed again from the saved
        // profile.
        City(path: Application.persistentDataPath); // the game started again
        Assert.Equal("Wild Tiger(Clone)", Head.GetChild(0).name);
        Assert.Equal(750, PlayerController.I.ControlMoney.Money);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CarShopDeliversTheCarToZoneOneSeatsThePlayerAndSellsASecondCar()
    {
        City(money: 2500);
        Enter("CarShopDoor");
        Assert.Equal("Alfa Town", W.Items.InfoItems.Name.text);
        // SelectModelByType gives null for Alfa Town under SPORTCARS.
        Assert.Null(ControllerShopCars.I.SelectModelByType(CategoryCar.SPORTCARS, CarsKinds.AlfaTown)); // not a sports car
        Tap(W.ButtonsStore.BuyButtonsTrigger);
        Assert.Equal(1500, StaticData.PD.Money);
        // Buying a car closes the window and seats the player in the new car.
        Assert.False(W.gameObject.activeSelf);
        AboutCar car = CurrentPlayer.CurrentObjectPlayerControl.GetComponent<AboutCar>();
        Assert.Equal("Alfa Town", car.ID.Name);
        // The car is delivered exactly at the position of the store zone whose ID is 1.
        InteractiveCreateZone zone = System.Array.Find(ControllerShopCars.I.InteractiveCarsStore.InteractiveZones, z => z.ID == 1);
        Assert.Equal(zone.Position, car.transform.position);

        // A while in the car, then out and back to the door: the shop asks again and sells a second car.
        EngineHost.Run(1f);
        // CarButton takes the player out of the car before walking back to the door.
        EngineHost.Click(GameObject.Find("CarButton"));
        Enter("CarShopDoor");
        Assert.True(W.gameObject.activeSelf);
        Tap(W.ButtonsStore.BuyButtonsTrigger);
        Assert.Equal(500, StaticData.PD.Money);
        // 1500 becomes 500, and the player now sits in a different AboutCar than the first.
        Assert.NotSame(car, CurrentPlayer.CurrentObjectPlayerControl.GetComponent<AboutCar>());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FreeMoneyButtonIsAddedOnceAndGives300()
    {
        City(money: 100);
        // The wait is longer than the SDK's 14 s preload, so the free-money button can appear.
        EngineHost.Run(15f, 0.1f); // the ad SDK preloads its videos (14 s)
        Enter("WeaponShopDoor");
        EngineHost.Click(W.transform.Find("Close").gameObject);
        Enter("ClothesShopDoor");
        Transform head = W.ShopHead.HeadLinePanel.transform;
        // Opening two shops still leaves exactly one FreeAds button next to the money label; it is
        // added once, not per opening.
        Assert.Equal(2, head.childCount); // money label and one button
        Assert.Equal("免费获取300金钱", head.Find("FreeAds").GetComponentInChildren<Text>().text);
        EngineHost.Click(head.Find("FreeAds").gameObject);
        // The click adds 300 (100 becomes 400), and the header refreshes to match.
        Assert.Equal(400, StaticData.PD.Money);
        Assert.Equal("400", W.ShopHead.Money.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SafeHouseListsOwnedItemsTakesMasksOffAndCarsOut()
    {
        City(profile: pd =>
        {
            // The profile owns Panda (a 1 in Clothes) and wears it in the head slot before the
            // scene starts.
            pd.Clothes[(int)ClothKinds.Panda] = 1;
            pd.ClothesOnHero[(int)ClothesSlotType.HEAD] = (int)ClothKinds.Panda;
        });
        Assert.Equal("Panda(Clone)", Head.GetChild(0).name); // dressed at start

        Enter("SafeHouseDoor");
        Assert.True(W.HouseHead.HeadLinePanel.activeSelf);
        Assert.False(W.ShopHead.HeadLinePanel.activeSelf);
        // The house shows three tab labels in place of the shop's categories.
        Assert.Equal(new[] { "武器", "衣服", "载具" }, System.Array.ConvertAll(W.HouseHead.Names, t => t.text));
        Assert.Equal("Glock 已装备", W.Items.InfoItems.Name.text + " " + W.ButtonsHouse.Message.text);

        // Tab 1 is clothes; the worn mask is listed as worn.
        Tap(W.HouseHead.Buttons, 1);
        Assert.Equal("Panda 已穿戴", W.Items.InfoItems.Name.text + " " + W.ButtonsHouse.Message.text);
        // The first press takes the mask off. After one frame the head is empty and the slot holds
        // -1. A second press puts Panda back on.
        Tap(W.ButtonsHouse.ButtonTrigger);
        EngineHost.Step();
        Assert.Equal(0, Head.childCount);
        Assert.Equal(-1, StaticData.PD.ClothesOnHero[(int)ClothesSlotType.HEAD]);
        Assert.Equal("穿戴", W.ButtonsHouse.Message.text);
        Tap(W.ButtonsHouse.ButtonTrigger);
        Assert.Equal("Panda(Clone)", Head.GetChild(0).name);

        // With no car in the garage, tab 2 does nothing and the clothes item stays shown.
        Tap(W.HouseHead.Buttons, 2); // no car stored: the section stays shut
        Assert.Equal("Panda", W.Items.InfoItems.Name.text);
        // The scene's parked Alfa Town is packed into the garage so the vehicles tab has something
        // to list.
        Assert.True(GarageController.I.TryPackVehicle(GameObject.Find("Alfa Town")));
        Tap(W.HouseHead.Buttons, 2);
        Assert.Equal("Alfa Town 获取", W.Items.InfoItems.Name.text + " " + W.ButtonsHouse.Message.text);
        // Taking the car out closes the window and seats the player in that car.
        Tap(W.ButtonsHouse.ButtonTrigger);
        Assert.False(W.gameObject.activeSelf);
        Assert.Equal("Alfa Town", CurrentPlayer.CurrentObjectPlayerControl.GetComponent<AboutCar>().ID.Name);
        EngineHost.Run(1f);
        EngineHost.Click(GameObject.Find("CarButton")); // out, then a walk back into the house door
        Transform hero = CurrentPlayer.Info.TF;
        // The hero stands 5 units short of the door on z, at his own height. Pushing the
        // joystick's touch up (y 200) walks him forward. Up to 60 steps of 0.1 s (6 s) are allowed
        // for the door zone to raise its prompt.
        hero.position = GameObject.Find("SafeHouseDoor").transform.position + new Vector3(0f, hero.position.y, -5f);
        EngineHost.PointerDown(GameObject.Find("Joystick"));
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(0f, 200f), phase = TouchPhase.Moved });
        for (int i = 0; i < 60 && !Dialog.Panel.activeSelf; i++)
            EngineHost.Step(0.1f);
        EngineHost.PointerUp(GameObject.Find("Joystick"));
        Assert.True(Dialog.Panel.activeSelf);
        Assert.Equal("你是否想进入藏身屋?", Dialog.MainText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CataloguesNameItemsRateThemAndLoadTheirPrefabs()
    {
        City();
        Assert.Equal("Jason D", StaticDataObjects.Clothes.GetInfo((int)ClothKinds.JasonD).Name);
        Assert.Equal(ClothesSlotType.HEAD, StaticDataObjects.Clothes.GetInfo((int)ClothKinds.Grin).SlotType);
        Assert.Equal("m4", StaticDataObjects.Weapons.GetInfo((int)WeaponsKinds.RifleM16).Name);
        Assert.Equal((int)WeaponsSubTypes.RIFLES, StaticDataObjects.Weapons.GetInfo((int)WeaponsKinds.RifleM16).Type);
        Stats[] car = StaticDataObjects.Cars.ViewStats(CarsKinds.Dominator);
        // Dominator's three stats come back in catalogue order: 0.7, 1 and 0.7.
        Assert.Equal(new[] { 0.7f, 1f, 0.7f }, System.Array.ConvertAll(car, s => s.Value));
        // The category name depends on StaticData.RUL.
        Assert.Equal(StaticData.RUL ? "Спорткары" : "跑车", StaticDataObjects.Cars.GetData(1).Name);
        Assert.Equal("Grin", StaticDataObjects.Clothes.GetPrefab((int)ClothKinds.Grin, 0).name);
        Assert.Equal("Carabin", StaticDataObjects.Weapons.GetPrefab(4, 1).name);
        Assert.Null(StaticDataObjects.Weapons.GetInfo(1)); // no such weapon
    }

    [Fact]
    public void PlusButtonOpensTheBonusPanel()
    {
        City();
        // One short run lets the bonus controller finish its start before its panel is read.
        EngineHost.Run(0.1f);
        GameObject panel = BonusController.Instance.UIPanel.gameObject;
        Assert.True(GameObject.Find("PlusButton").activeInHierarchy);
        Assert.False(panel.activeSelf);
        EngineHost.Click(GameObject.Find("PlusButton"));
        Assert.True(panel.activeSelf);
        BonusPanel[] cards = BonusController.Instance.UIPanel.QuickBonusesContainers;
        // Without a loaded ad, every quick-bonus card keeps its take button disabled.
        Assert.All(cards, c => Assert.False(c.TakeBonusButton.enabled)); // no ad loaded (AdCernel)
        EngineHost.Click(panel.transform.Find("Cancel").gameObject);
        Assert.False(panel.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    // +50 HP, +50 armour, +50 ammo to each gun, -2 stars; then 300 s (ammo 60 s) until ready again.
    [Fact]
    public void BonusesGiveTheirBoostAndCoolDown()
    {
        City();
        EngineHost.Run(0.1f);
        BonusController bonuses = BonusController.Instance;
        HealthController life = CurrentPlayer.Info.LifeControl;
        // HP 40 plus 50 gives 90. Armour ends at 50, ammo slot 3 gains 50, and 2 stars minus 2
        // leaves 0.
        life.HP = 40;
        int ammo = StaticData.PD.CountAmmoWeapons[3];
        PoliceController.Instance.Stars = 2;
        bonuses.ActiveBonusByID(GiftType.HEALTH);
        bonuses.ActiveBonusByID(GiftType.ARMOR);
        bonuses.ActiveBonusByID(GiftType.AMMO);
        bonuses.ActiveBonusByID(GiftType.COP_STARS);
        Assert.Equal(new[] { 90, 50, ammo + 50, 0 }, new[] { life.HP, life.ARMOR, StaticData.PD.CountAmmoWeapons[3], PoliceController.Instance.Stars });
        // An active bonus reports true while it cools down.
        Assert.True(bonuses.CheckBonusByID(GiftType.HEALTH));
        EngineHost.Run(2.5f);
        // After 2.5 s, 300 - 2 = 298 s is left, shown as 04:58 with the half second dropped.
        Assert.Equal("04:58", bonuses.UIPanel.QuickBonusesContainers[0].TimeText.text);
        bonuses.gameObject.SetActive(false); // the controller off a while: the countdown goes on when it is back
        EngineHost.Run(1f);
        bonuses.gameObject.SetActive(true);
        // About 63.5 s in, the 60 s ammo cooldown is over but the 300 s health one is not.
        EngineHost.Run(60f, 0.5f); // a tick a second
        Assert.False(bonuses.CheckBonusByID(GiftType.AMMO));
        Assert.True(bonuses.CheckBonusByID(GiftType.HEALTH));
        // About 303.5 s in, the health cooldown is over too.
        EngineHost.Run(240f, 0.5f);
        Assert.False(bonuses.CheckBonusByID(GiftType.HEALTH));
        Assert.Empty(EngineHost.Exceptions);
    }
}
