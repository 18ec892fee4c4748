// Menus, HUD, map, sound and ads: the main menu (Play, the tasks screen, sound settings, the
// notification widgets) and the city's pause menu (tabs, reload, menu), the big map and minimap with
// their icons, the city sound, the listener and the loading panel. As a scene file would hold them:
// src/ classes, inspector references, blank art.
using GameMaps;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the main menu under one root canvas: the Play button, the tasks screen, the right
    /// panel with its sound settings, and the notification widgets.
    /// </summary>
    static partial void MenuParts(MenuScene menu)
    {
        // The canvas has no parent, so it is a root object, and everything else in the menu hangs
        // under it.
        var canvas = MenuUi("MenuCanvas", null, typeof(Canvas));
        // Play: the tutorial level until the tutorial has been played through, then the city.
        MenuButton("Play", canvas, "PLAY", () => SceneLoadAnalytics.SceneLoad(PlayerPrefs.GetInt("Tutorial", 0) == 1 ? City : Tutorial));

        // The tasks screen: sort and order buttons, the cards (one per task, from the view prefab).
        var tasksGo = MenuUi("TasksScreen", canvas);
        // The card template is hidden right away, so it never shows as a card of its own.
        var template = MenuImage("TaskView", canvas);
        template.SetActive(false);
        var view = template.AddComponent<TaskInfoView>();
        view.DescriptionText = MenuText("Description", template, "");
        view.CompleteImage = MenuImage("Complete", template).GetComponent<Image>();
        view.TaskIcon = MenuImage("Icon", template).GetComponent<Image>();
        var tasks = tasksGo.AddComponent<TasksListControl>();
        tasks.ViewPrefab = template;
        // There are four quest icons plus a default one, all blank art.
        tasks.QuestIcons = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        tasks.DefaultQuestIcon = new Sprite();
        tasks.ContentTransform = MenuUi("Content", tasksGo).GetComponent<RectTransform>();
        tasks.TasksNumberText = MenuText("Number", tasksGo, "");
        tasks.TasksModeText = MenuText("Mode", tasksGo, "");
        // The button is built without a label, so a Text named Text can be added here and kept as
        // ChangeModeButtonText. The button's click calls ChangeSortMode.
        tasks.ChangeModeButtonText = MenuText("Text", MenuButton("ModeButton", tasksGo, null, tasks.ChangeSortMode).gameObject, "");
        // Like the mode button, the order button gets its own kept Text. It also hands its
        // RectTransform to the list.
        var order = MenuButton("OrderButton", tasksGo, null, tasks.ChangeOrderMode);
        tasks.ButtonOrderText = MenuText("Text", order.gameObject, "");
        tasks.ButtonOrderTransform = order.GetComponent<RectTransform>();
        var current = MenuUi("CurrentTask", tasksGo).AddComponent<CurrentTaskPanel>();
        current.NameNPCText = MenuText("Name", current.gameObject, "");
        current.MissionText = MenuText("Mission", current.gameObject, "");
        current.DescriptionText = MenuText("Description", current.gameObject, "");
        current.MissionIcon = MenuImage("Icon", current.gameObject).GetComponent<Image>();
        var gifts = MenuUi("Gifts", tasksGo).AddComponent<TempTab>();
        // The container is the Gifts object's own RectTransform, sized 400 x 60, and it holds
        // three gift entries.
        gifts.Container = gifts.GetComponent<RectTransform>();
        gifts.Container.sizeDelta = new Vector2(400f, 60f);
        gifts.TabElements = new RectTransform[3];
        for (int i = 0; i < 3; i++)
            gifts.TabElements[i] = MenuText("Gift" + i, gifts.gameObject, "").GetComponent<RectTransform>();

        // The right panel: main (map) button, tasks button, settings button and panel.
        var settings = SoundSettings(canvas);
        var right = MenuUi("RightPanel", canvas).AddComponent<RightPanel>();
        right.Panels = new[] { tasksGo };
        right.SettingsPanel = settings.gameObject;
        // The map button calls SetPanel(-1). The tasks button calls SetPanel(0), which is the
        // index of tasksGo in Panels.
        right.MapButton = MenuButton("MapButton", right.gameObject, "MAP", () => right.SetPanel(-1)).image;
        right.PanelButtons = new[] { MenuButton("TasksButton", right.gameObject, "TASKS", () => right.SetPanel(0)).image };
        MenuButton("SettingsButton", right.gameObject, "SETTINGS", () => right.OpenOrCloseSettings(true));
        MenuButton("Close", settings.gameObject, "CLOSE", () => right.OpenOrCloseSettings(false));
        // The panel is hidden only after its Close button is in place. The SETTINGS button opens
        // it again through OpenOrCloseSettings(true).
        settings.gameObject.SetActive(false);

        // Notification widgets: the sliding banner, the legend panel and its button, the mission countdown.
        var about = MenuUi("AboutPanel", canvas).AddComponent<NotificationPanel>();
        // The banner has a centre image, two edge images and a message text. Only the sizes of the
        // centre and the right edge are set here.
        about.CenterRect = MenuImage("Center", about.gameObject).GetComponent<RectTransform>();
        about.CenterRect.sizeDelta = new Vector2(0f, 80f);
        about.LeftEdgeRect = MenuImage("Left", about.gameObject).GetComponent<RectTransform>();
        about.RightEdgeRect = MenuImage("Right", about.gameObject).GetComponent<RectTransform>();
        about.RightEdgeRect.sizeDelta = new Vector2(20f, 80f);
        about.AchievmentMessageRect = MenuText("Message", about.gameObject, "").GetComponent<RectTransform>();
        // This button gets neither a label nor a click listener. LegendPanelControl sits on the
        // same object, with two blank button sprites and the RectTransform of the Legend image.
        var legend = MenuButton("LegendButton", canvas, null, null).gameObject.AddComponent<LegendPanelControl>();
        legend.LegendButtonSprites = new[] { new Sprite(), new Sprite() };
        legend.currentRect = MenuImage("Legend", canvas).GetComponent<RectTransform>();
        var quest = MenuUi("QuestPanel", canvas).AddComponent<QuestCountdownPanel>();
        quest.QuestPanel = MenuImage("Panel", quest.gameObject);
        // Both sliders and both texts hang under the Panel image, not under the QuestPanel root.
        quest.MissionTimeSlider = MenuUi("TimeSlider", quest.QuestPanel, typeof(Slider)).GetComponent<Slider>();
        quest.MissionProgressSlider = MenuUi("ProgressSlider", quest.QuestPanel, typeof(Slider)).GetComponent<Slider>();
        quest.MissionTimeText = MenuText("Time", quest.QuestPanel, "");
        quest.MissionProgressText = MenuText("Progress", quest.QuestPanel, "");
    }

    /// <summary>
    /// Adds the city's HUD parts: prefabs for the loading panel and the map icons, the pause tabs,
    /// the maps, the map marks and the sound. It reads city.Canvas, city.PausePanel, city.CameraRig
    /// and the GameMenu on the canvas, so CityPlayer has to have run first.
    /// </summary>
    static partial void CityHud(CityScene city)
    {
        // Each registered factory builds a new object whenever its path is loaded. The loading
        // panel has no parent and sits at the root.
        EngineHost.RegisterPrefab("UI/LoadingPanel", () =>
        {
            var panel = MenuUi("LoadingPanel", null).AddComponent<UIPanelLoading>();
            panel.LoadPercent = MenuText("Percent", panel.gameObject, "");
            panel.LoadText = MenuText("Text", panel.gameObject, "");
            panel.LoadSlider = MenuUi("Slider", panel.gameObject, typeof(Slider)).GetComponent<Slider>();
            return panel.gameObject;
        });
        EngineHost.RegisterPrefab("Map/IconMap", () =>
        {
            // The big-map icon is a world object drawn by a SpriteRenderer and animated by a
            // SpriteAnimationPlayer.
            var icon = new GameObject("IconMap").AddComponent<MapIcon>();
            icon.GO = icon.gameObject;
            icon.Trans = icon.transform;
            icon.Icon = icon.gameObject.AddComponent<SpriteRenderer>();
            icon.AnimControl = icon.gameObject.AddComponent<SpriteAnimationPlayer>();
            return icon.gameObject;
        });
        EngineHost.RegisterPrefab("Map/IconMiniMap", () =>
        {
            // The minimap icon is a UI Image with a RectTransform, animated by AnimationsInCanvas.
            var icon = MenuImage("IconMiniMap", null).AddComponent<MiniMapIcon>();
            icon.GO = icon.gameObject;
            icon.Trans = icon.GetComponent<RectTransform>();
            icon.Icon = icon.GetComponent<Image>();
            icon.AnimControl = icon.gameObject.AddComponent<AnimationsInCanvas>();
            return icon.gameObject;
        });
        GameObject canvas = city.Canvas;

        // The pause menu: MAP and SETTINGS tabs (RELOAD in the settings), MENU, CLOSE; the HUD's pause button opens it.
        var tabs = MenuUi("Tabs", city.PausePanel.gameObject).AddComponent<TabButtonsControl>();
        tabs.Back = MenuImage("Back", tabs.gameObject).GetComponent<Image>();
        var settings = SoundSettings(tabs.gameObject);
        // Each tab is tied to the panel it shows: the blank MapPanel image for MAP, or the sound
        // settings panel for SETTINGS.
        tabs.TabButtons = new[] { MenuTab("MapTab", tabs.gameObject, "MAP", MenuImage("MapPanel", tabs.gameObject)), MenuTab("SettingsTab", tabs.gameObject, "SETTINGS", settings.gameObject) };
        // RELOAD is a child of the settings panel, so it is hidden whenever that panel is.
        MenuButton("Reload", settings.gameObject, "RELOAD", tabs.OnClickButtonReload);
        // This lookup relies on the GameMenu that CityPlayer adds to the HUD canvas.
        MenuButton("Menu", tabs.gameObject, "MENU", canvas.GetComponent<GameMenu>().OnMenu);
        MenuButton("Close", tabs.gameObject, "CLOSE", () => tabs.Active(false));
        // The pause button sits on the HUD canvas itself, outside the hidden pause panel.
        MenuButton("PauseButton", canvas, null, () => tabs.Active(true));

        // Maps: the big map (icons in the world above the city, seen from above), the minimap (HUD icons around the player's arrow).
        var maps = new GameObject("Maps");
        // MapsControl is given the big-map, minimap and map-objects controls, all of which sit on
        // the one Maps object.
        var control = maps.AddComponent<MapsControl>();
        control.BigMap = maps.AddComponent<BigMapControl>();
        control.BigMap.UIElement = MenuImage("BigMap", canvas);
        control.MiniMap = maps.AddComponent<MiniMapControl>();
        control.MiniMap.UIElement = MenuImage("MiniMap", canvas);
        var objects = control.MapObjects = maps.AddComponent<MapObjectsControl>();
        // Big-map icons and the player's big-map arrow are world objects. Minimap icons and the
        // minimap arrow are UI children of the MiniMap image.
        objects.mapIconsRoot = new GameObject("MapIcons").transform;
        objects.playerMapArrow = new GameObject("PlayerMapArrow", typeof(SpriteRenderer)).transform;
        objects.minimapIconsRoot = MenuUi("Icons", control.MiniMap.UIElement).GetComponent<RectTransform>();
        objects.playerMinimapArrow = MenuImage("PlayerArrow", control.MiniMap.UIElement).transform;
        maps.AddComponent<CameraSwitcher>().MainCamera = city.CameraRig;
        // One click on Close fires two listeners: the first hides the big map, and the second
        // shows the minimap.
        var close = MenuButton("Close", control.BigMap.UIElement, "CLOSE", () => control.ShowMap(false));
        close.onClick.AddListener(() => control.ShowMiniMap(true));
        // There are three map marks at fixed places. The House passes -1 for MaxDist, where the
        // other two pass 25.
        MapMark("Gunshop", new Vector3(8f, 0f, 0f), 25f, MapObjectInfo.ObjectType.Gunshop);
        MapMark("Hospital", new Vector3(0f, 0f, 100f), 25f, MapObjectInfo.ObjectType.Hospital);
        MapMark("House", new Vector3(-100f, 0f, 0f), -1f, MapObjectInfo.ObjectType.ProfitBuilding);

        // City sound and the listener that follows the player.
        new GameObject("EnvironmentSound").AddComponent<EnvironmentSoundComponent>().citySoundsClip = Resources.Load<AudioClip>("Sounds/City");
        new GameObject("AudioListener", typeof(AudioListener)).AddComponent<AudioListenerController>();
    }

    /// <summary>
    /// Creates an unparented marker at the given point, with its type, range and a blank sprite. No
    /// reference to it is kept; the object stays in the scene on its own.
    /// </summary>
    static void MapMark(string name, Vector3 at, float maxDist, MapObjectInfo.ObjectType type)
    {
        var mark = new GameObject("MapMark_" + name).AddComponent<MapObjectInfo>();
        mark.transform.position = at;
        mark.MaxDist = maxDist;
        mark.type = type;
        mark.Sprite = new Sprite();
    }

    // Sound and music on/off buttons (each pair swaps).
    static SoundSettingsPanel SoundSettings(GameObject parent)
    {
        // Both buttons of a pair call the same switch method. Both sound buttons read SOUND, and
        // both music buttons read MUSIC.
        var set = MenuUi("SettingsPanel", parent).AddComponent<SoundSettingsPanel>();
        set.SoundOnButton = MenuButton("SoundOn", set.gameObject, "SOUND", set.SwitchSound).gameObject;
        set.SoundOffButton = MenuButton("SoundOff", set.gameObject, "SOUND", set.SwitchSound).gameObject;
        set.MusicOnButton = MenuButton("MusicOn", set.gameObject, "MUSIC", set.SwitchMusic).gameObject;
        set.MusicOffButton = MenuButton("MusicOff", set.gameObject, "MUSIC", set.SwitchMusic).gameObject;
        return set;
    }

    /// <summary>
    /// A tab is an image with on and off sprites, the panel it controls, and a Text child showing
    /// its label.
    /// </summary>
    static TabButton MenuTab(string name, GameObject parent, string label, GameObject panel)
    {
        var tab = MenuImage(name, parent).AddComponent<TabButton>();
        tab.SpriteON = new Sprite();
        tab.SpriteOff = new Sprite();
        tab.Panel = panel;
        MenuText("Text", tab.gameObject, label);
        return tab;
    }

    /// <summary>
    /// This is the base of every menu helper. It creates an object with a RectTransform and, when a
    /// parent is given, parents it without keeping its world position. It then adds each listed
    /// component type in order; with no parent, the object stays at the root.
    /// </summary>
    static GameObject MenuUi(string name, GameObject parent, params System.Type[] types)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        foreach (System.Type t in types)
            go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Adds an Image with a blank sprite.
    /// </summary>
    static GameObject MenuImage(string name, GameObject parent)
    {
        var go = MenuUi(name, parent);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    /// <summary>
    /// Adds a Text child set to the given string. Callers pass an empty string for labels that the
    /// components fill in later.
    /// </summary>
    static Text MenuText(string name, GameObject parent, string text)
    {
        var label = MenuUi(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Creates a Button on an image. A null label skips the Text child, and a null onClick skips
    /// the listener, so callers can attach their own.
    /// </summary>
    static Button MenuButton(string name, GameObject parent, string label, UnityAction onClick)
    {
        var button = MenuImage(name, parent).AddComponent<Button>();
        if (label != null)
            MenuText("Text", button.gameObject, label);
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }
}
