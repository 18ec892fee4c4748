// Shops, house and bonuses: the weapon, clothes and car shops and the safe house, each
// entered by walking into its door zone; the shop/house window with its 3D preview camera; the
// car delivery zone; the mask slot on the hero's head; the bonus panel; the catalogues' prefabs.
// As a scene file would hold them: src/ classes, inspector references, blank art.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the shops, the house, the bonus panel and the shared shop window. BuildCity calls
    /// this after the player, HUD, weapons, vehicles, life, side-mission and story parts, so
    /// city.Canvas, city.CarsStore and city.Player may already be set. Each of them is checked for
    /// null before it is used or replaced here.
    /// </summary>
    static partial void CityShops(CityScene city)
    {
        // The clothes and weapon model paths are registered each time the city is built, before
        // any controller below is made.
        RegisterShopPrefabs();
        // Reuses the canvas from another part when there is one. Otherwise this makes a bare root
        // with only a Canvas and no parent, and every window and panel below hangs from whichever
        // canvas is used.
        GameObject canvas = city.Canvas != null ? city.Canvas : ShopUi("Canvas", null, typeof(Canvas));
        // The canvas may be shared, so the existing SpriteData is fetched first and a new one is
        // added only when none is there.
        SpriteData sprites = canvas.GetComponent<SpriteData>();
        if (sprites == null)
            sprites = canvas.AddComponent<SpriteData>();
        // Shops (three entries), House and Gems are overwritten on every build, whatever another
        // part put there.
        sprites.Shops = new[] { new Sprite(), new Sprite(), new Sprite() };
        sprites.House = new Sprite();
        sprites.Gems = new Sprite();
        // Only Money keeps a value another part already set; it is filled only when it is empty.
        if (sprites.Money == null)
            sprites.Money = new Sprite();

        // The building controller is made with no references set.
        city.Buildings = new GameObject("GoToBuilding").AddComponent<ControllerGoToBuilding>();

        // Preview: root -> pivot -> camera (not the main camera); the model place spins.
        var viewRoot = new GameObject("ViewModelRoot");
        // The preview rig sits 500 units below the origin, far from the objects this build places
        // near y = 0, so the preview camera frames the model rather than the city.
        viewRoot.transform.position = new Vector3(0f, -500f, 0f);
        var viewPivot = new GameObject("Pivot");
        viewPivot.transform.SetParent(viewRoot.transform, false);
        var viewCam = new GameObject("ViewCamera").AddComponent<Camera>();
        viewCam.transform.SetParent(viewPivot.transform, false);
        // The preview camera starts disabled, so at scene start only the main camera renders.
        // Turning it on is left to the ItemViewCamera that holds it as Cam.
        viewCam.enabled = false;
        var place = new GameObject("PlaceModel");
        // PlaceModel is a separate root at the rig's world position, not a child of it. Spinning
        // the model therefore never turns the pivot or the camera.
        place.transform.position = viewRoot.transform.position;
        var view = viewRoot.AddComponent<ItemViewCamera>();
        view.Cam = viewCam;
        view.PlaceModel = place.transform;
        view.RotateScript = place.AddComponent<RotateObjectOnPlace>();
        view.RotateScript.SpeedRotate = 30f;
        view.RotateScript.Unscale = true;

        // One panel serves all four controllers: the weapon, clothes and car shops and the house
        // each get this same UIShopAndHousePanel as UI.
        UIShopAndHousePanel window = ShopWindow(canvas);
        city.ShopWindow = window;

        var weapons = new GameObject("WeaponShop").AddComponent<ControllerShopWeapons>();
        weapons.UI = window;
        // The catalogue is written into a field named categories through reflection. If that field
        // is renamed, GetField returns null and SetShopField throws a NullReferenceException.
        SetShopField(weapons, "categories", new List<ShopWeaponCategory>
        {
            new ShopWeaponCategory { Category = WeaponsSubTypes.PISTOLS, Available = 1, Visible = 1, Models = new List<ShopWeapon>
                { new ShopWeapon { Type = WeaponsKinds.DefaultPistol, PriceMoney = 200, AddCountAmmo = 30, Available = 1, Visible = 1 } } },
            new ShopWeaponCategory { Category = WeaponsSubTypes.RIFLES, Available = 1, Visible = 1, Models = new List<ShopWeapon>
                { new ShopWeapon { Type = WeaponsKinds.RifleM16, PriceMoney = 500, AddCountAmmo = 60, Available = 1, Visible = 1 } } },
        });

        var masks = new List<ShopCloth>();
        // masks.Count is read before each Add, so the prices rise by 50 in list order: JasonD 100,
        // WildTiger 150, Grin 200, Panda 250.
        foreach (ClothKinds kind in new[] { ClothKinds.JasonD, ClothKinds.WildTiger, ClothKinds.Grin, ClothKinds.Panda })
            masks.Add(new ShopCloth { Type = kind, PriceMoney = 100 + 50 * masks.Count, Available = 1, Visible = 1 });
        var clothes = new GameObject("ClothesShop").AddComponent<ControllerShopClothes>();
        clothes.UI = window;
        SetShopField(clothes, "categories", new List<ShopClothCategory>
            { new ShopClothCategory { Category = ClothesSubTypes.MASKS, Available = 1, Visible = 1, Models = masks } });

        // The car shop and the zone (ID 1) where a bought car is delivered.
        var cars = new GameObject("CarShop").AddComponent<ControllerShopCars>();
        cars.UI = window;
        SetShopField(cars, "categories", new List<ShopCarCategory>
        {
            new ShopCarCategory { Category = CategoryCar.CUSTOM, Available = 1, Visible = 1, Models = new List<ShopCar> {
                new ShopCar { Type = CarsKinds.AlfaTown, PriceMoney = 1000, Available = 1, Visible = 1 },
                new ShopCar { Type = CarsKinds.GreenSun, PriceMoney = 1500, Available = 1, Visible = 1 } } },
            new ShopCarCategory { Category = CategoryCar.SPORTCARS, Available = 1, Visible = 1, Models = new List<ShopCar> {
                new ShopCar { Type = CarsKinds.Dominator, PriceMoney = 5000, Available = 1, Visible = 1 } } },
        });
        // Buy delivers to zone 1: the vehicles part's store if it has that zone, else one beside the shop.
        cars.InteractiveCarsStore = city.CarsStore;
        // The || short-circuits, so a missing store never has its zones read. A store that has no
        // zone with ID 1 is left unchanged, and the car shop alone gets its own store below.
        if (cars.InteractiveCarsStore == null || Array.Find(cars.InteractiveCarsStore.InteractiveZones, z => z.ID == 1) == null)
        {
            // The delivery point is 12 units in front of the car shop door at (80, 0, -40). Center
            // is one unit above it, and HalfSize (2, 1, 3) spans a 4 × 2 × 6 box.
            var delivery = new Vector3(80f, 0f, -52f);
            cars.InteractiveCarsStore = new GameObject("CarShopDelivery").AddComponent<InteractiveCarsStore>();
            cars.InteractiveCarsStore.InteractiveZones = new[] { new InteractiveCreateZone
                { ID = 1, Position = delivery, Center = delivery + Vector3.up, HalfSize = new Vector3(2f, 1f, 3f), PositionTriggerZone = delivery } };
        }

        // The house shares the shop window, so the house sections and the Use button are wired
        // into that same panel.
        city.House = new GameObject("SafeHouse").AddComponent<ControllerHouse>();
        city.House.UI = window;

        // Door zones, walked into by the player.
        city.WeaponShopDoor = ShopDoor("WeaponShopDoor", ObjectType.WEAPON_SHOP, 0, new Vector3(60f, 0f, -40f));
        // Every door has ID 0, so only ObjectType tells the doors apart. They stand 10 units apart
        // along x at z = -40, from 60 for weapons to 90 for the house.
        city.ClothesShopDoor = ShopDoor("ClothesShopDoor", ObjectType.CLOTHES_SHOP, 0, new Vector3(70f, 0f, -40f));
        city.CarShopDoor = ShopDoor("CarShopDoor", ObjectType.CARS_SHOP, 0, new Vector3(80f, 0f, -40f));
        city.HouseDoor = ShopDoor("SafeHouseDoor", ObjectType.HOUSE, 0, new Vector3(90f, 0f, -40f));

        // Masks are worn on the hero's head.
        if (city.Player != null)
        {
            // HeadPoint is parented with worldPositionStays false, so the local position 1.7 above
            // the player's root holds wherever the player stands.
            var head = new GameObject("HeadPoint");
            head.transform.SetParent(city.Player.transform, false);
            head.transform.localPosition = new Vector3(0f, 1.7f, 0f);
            // When there is no player, neither HeadPoint nor ClothesController is made.
            city.Player.AddComponent<ClothesController>().HeadPoint = head.transform;
        }

        // The bonus panel and its plus button are built on the same canvas, after the shop window.
        city.Bonuses = ShopBonuses(canvas);
    }

    // The catalogues' prefabs (StaticDataObjects), blank art with a renderer for the preview.
    static void RegisterShopPrefabs()
    {
        // Enum.GetValues visits every ClothKinds value, and kinds with no ClothInfo are skipped.
        // Each remaining kind registers two head prefabs: the Game one and the Models one.
        foreach (ClothKinds kind in Enum.GetValues(typeof(ClothKinds)))
        {
            ClothInfo info = StaticDataObjects.Clothes.GetInfo((int)kind);
            if (info == null) continue;
            ShopPrefab("Clothes/Game/Head/" + info.Name);
            ShopPrefab("Clothes/Models/Head/" + info.Name);
        }
        // Weapon ids 0 to 7 are probed. An id with no WeaponInfo registers nothing, and ids from 8
        // up are never registered.
        for (int id = 0; id < 8; id++)
        {
            WeaponInfo info = StaticDataObjects.Weapons.GetInfo(id);
            if (info != null) ShopPrefab("Weapons/Models/" + info.Name);
        }
    }

    static void ShopPrefab(string path)
    {
        // The object's name is the text after the last '/', so "a/b/c" gives "c". A path with no
        // '/' makes LastIndexOf return -1, so the whole path is used.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        // The factory makes a fresh GameObject on every call, each with a MeshFilter and
        // MeshRenderer that the preview camera can render.
        EngineHost.RegisterPrefab(path, () => new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer)));
    }

    static MapInteractiveObject ShopDoor(string name, ObjectType type, int id, Vector3 position)
    {
        var door = new GameObject(name);
        door.transform.position = position;
        var box = door.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The trigger box is 3 × 3 × 3 and centred on the door's position, so it reaches 1.5 units
        // on every side of it.
        box.size = new Vector3(3f, 3f, 3f);
        var zone = door.AddComponent<MapInteractiveObject>();
        zone.Type = type;
        zone.ID = id;
        return zone;
    }

    // The shop and house window: categories, item with stats and count, prev/next, buy, house sections.
    static UIShopAndHousePanel ShopWindow(GameObject canvas)
    {
        var go = ShopUi("ShopWindow", canvas);
        var w = go.AddComponent<UIShopAndHousePanel>();

        // Fills the item area: prev/next buttons, name, lock, ammo icon and count, and the item
        // number text.
        w.Items = new UIShopAndHousePanel.WindowItems
        {
            PrevNextButtons = ShopButtons("PrevNext", go, "Prev", "Next"),
            InfoItems = new UIShopAndHousePanel.WindowItems.ItemsInfo
            {
                Name = ShopText("ItemName", go), LockImg = ShopImage("ItemLock", go), IconItem = ShopImage("AmmoIcon", go), Count = ShopText("AmmoCount", go)
            },
            Property = new UIShopAndHousePanel.WindowItems.PropertyItems { stats = new UIShopAndHousePanel.WindowItems.PropertyItems.PropertyStats[3] },
            Count = ShopText("ItemNumber", go),
        };
        // The stats array was given length 3 just above; this loop fills every slot with a name
        // text and a Slider.
        for (int i = 0; i < 3; i++)
            w.Items.Property.stats[i] = new UIShopAndHousePanel.WindowItems.PropertyItems.PropertyStats
                { Name = ShopText("StatName" + i, go), Slider = ShopUi("Stat" + i, go, typeof(Slider)).GetComponent<Slider>() };

        // Categories is sized from tabs.Elements.Length, so it always matches the number of tab
        // names passed, four here.
        var tabs = ShopButtons("Categories", go, "Category0", "Category1", "Category2", "Category3");
        w.Categories = new UIShopAndHousePanel.WindowCategories
        {
            CategoryButtons = tabs, ActiveCategory = new Sprite(), DeactiveCategory = new Sprite(), Categories = new SetUIShopContainer[tabs.Elements.Length]
        };
        for (int i = 0; i < tabs.Elements.Length; i++)
        {
            // Each tab's SetUIShopContainer sits on the same object as its button Image, with the
            // name text and lock image as its children.
            var tab = tabs.Elements[i].gameObject.AddComponent<SetUIShopContainer>();
            tab.Button = tabs.Elements[i];
            tab.Name = ShopText("Name", tab.gameObject);
            tab.Lock = ShopImage("Lock", tab.gameObject);
            w.Categories.Categories[i] = tab;
        }

        var shopHead = ShopUi("ShopHeadLine", go);
        w.ShopHead = new UIShopAndHousePanel.ShopHeadLine { HeadLinePanel = shopHead, Money = ShopText("Money", shopHead) };
        var buy = ShopButtons("BuyButtons", go, "Buy");
        w.ButtonsStore = new UIShopAndHousePanel.BuyButtons
        {
            BuyButtonsTrigger = buy, ActiveSprite = new Sprite(), DeactiveSprite = new Sprite(),
            Buttons = new[] { new UIShopAndHousePanel.BuyButtons.BuyButton {
                // The single Buy element is Elements[0], and the one BuyButton entry reads its
                // price, currency icon and message from children of it.
                PriceText = ShopText("Price", buy.Elements[0].gameObject), IconCurrency = ShopImage("Currency", buy.Elements[0].gameObject),
                Message = ShopText("Message", buy.Elements[0].gameObject) } }
        };

        var houseHead = ShopUi("HouseHeadLine", go);
        var sections = ShopButtons("Sections", houseHead, "ButtonWeapons", "ButtonClothes", "ButtonCars");
        w.HouseHead = new UIShopAndHousePanel.HouseHeadLine
        {
            HeadLinePanel = houseHead, Buttons = sections, ActiveSprite = new Sprite(), DeactiveSprite = new Sprite(),
            Names = Array.ConvertAll(sections.Elements, e => ShopText("Name", e.gameObject))
        };
        var use = ShopButtons("HouseButtons", go, "Use");
        w.ButtonsHouse = new UIShopAndHousePanel.HouseButtons
            { ButtonTrigger = use, Message = ShopText("Message", use.Elements[0].gameObject), ActiveSprite = new Sprite(), DeactiveSprite = new Sprite() };

        w.ModelView = new UIShopAndHousePanel.ViewModel { Img = ShopUi("ModelView", go, typeof(RawImage)).GetComponent<RawImage>() };
        // The close button calls w.Active(false) on the window built above.
        ShopUi("Close", go, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => w.Active(false));
        // The window starts hidden, but only after every reference has been wired.
        go.SetActive(false);
        return w;
    }

    // The bonus panel: "+" opens it; one card per quick bonus (health, armour, ammo, stars).
    static BonusController ShopBonuses(GameObject canvas)
    {
        var bonuses = new GameObject("Bonuses").AddComponent<BonusController>();
        bonuses.PlusButton = ShopButtons("PlusButtons", canvas, "PlusButton");
        var panelGo = ShopUi("BonusesPanel", canvas);
        var panel = panelGo.AddComponent<UIBonusesPanel>();
        panel.BonusesMainPanel = panelGo;
        // The time-bonus containers and the image list are given zero-length arrays rather than
        // left unset.
        panel.TimeBonusesContainers = new BonusPanel[0];
        panel.QuickBonusesContainers = new BonusPanel[4];
        panel.BonusImagesDictionary = new BonusImages[0];
        // Makes four cards, one per QuickBonusesContainers slot, each with a take button, three
        // texts, an icon and a time slider.
        for (int i = 0; i < 4; i++)
        {
            var card = ShopUi("Bonus" + i, panelGo).AddComponent<BonusPanel>();
            card.TakeBonusButton = ShopUi("Take", card.gameObject, typeof(Image), typeof(Button)).GetComponent<Button>();
            // The button's image is set to the Image added on the same object together with it.
            card.TakeBonusButton.image = card.TakeBonusButton.GetComponent<Image>();
            card.NameText = ShopText("Name", card.gameObject);
            card.NumberText = ShopText("Number", card.gameObject);
            card.TimeText = ShopText("Time", card.gameObject);
            card.BonusImage = ShopImage("Icon", card.gameObject);
            card.TimeSlider = ShopUi("TimeSlider", card.gameObject, typeof(Slider)).GetComponent<Slider>();
            panel.QuickBonusesContainers[i] = card;
        }
        // Cancel is a child of the panel and calls panel.OnClickCancelButton.
        ShopUi("Cancel", panelGo, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(panel.OnClickCancelButton);
        // The panel starts hidden; the plus button made above stays visible on the canvas.
        panelGo.SetActive(false);
        bonuses.UIPanel = panel;
        return bonuses;
    }

    /// <summary>
    /// Every UI object gets a RectTransform. A null parent leaves it as a scene root; otherwise
    /// SetParent with false keeps its local values under the parent.
    /// </summary>
    static GameObject ShopUi(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    static Image ShopImage(string name, GameObject parent)
    {
        var image = ShopUi(name, parent, typeof(Image)).GetComponent<Image>();
        // Each Image gets its own new Sprite.
        image.sprite = new Sprite();
        return image;
    }

    static Text ShopText(string name, GameObject parent)
    {
        return ShopUi(name, parent, typeof(Text)).GetComponent<Text>();
    }

    static void SetShopField(object target, string field, object value)
    {
        // The lookup covers public and non-public instance fields. A name that matches no field
        // makes GetField return null and this line throw.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }

    static UIPointerDownUpElements ShopButtons(string name, GameObject parent, params string[] buttons)
    {
        var group = ShopUi(name, parent).AddComponent<UIPointerDownUpElements>();
        // Makes one Image child per name. Elements keeps the order of the arguments, so ("Prev",
        // "Next") gives Prev at 0 and Next at 1.
        group.Elements = Array.ConvertAll(buttons, b => ShopImage(b, group.gameObject));
        return group;
    }
}

public partial class CityScene
{
    /// <summary>
    /// These fields are filled by CityShops so that other parts of the city can reach the shop
    /// objects.
    /// </summary>
    public ControllerGoToBuilding Buildings;
    public UIShopAndHousePanel ShopWindow;
    /// <summary>
    /// One trigger zone per door, each returned by ShopDoor.
    /// </summary>
    public MapInteractiveObject WeaponShopDoor, ClothesShopDoor, CarShopDoor, HouseDoor;
    public ControllerHouse House;
    public BonusController Bonuses;
}
