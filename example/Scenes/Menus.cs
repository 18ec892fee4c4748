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
    static partial void MenuParts(MenuScene menu)
    {
        var canvas = JUi("MenuCanvas", null, typeof(Canvas));
        // Play: the tutorial level until the tutorial has been played through, then the city.
        JButton("Play", canvas, "PLAY", () => SceneLoadAnalytics.SceneLoad(PlayerPrefs.GetInt("Tutorial", 0) == 1 ? City : Tutorial));

        // The tasks screen: sort and order buttons, the cards (one per task, from the view prefab).
        var tasksGo = JUi("TasksScreen", canvas);
        var template = JImage("TaskView", canvas);
        template.SetActive(false);
        var view = template.AddComponent<TaskInfoView>();
        view.DescriptionText = JText("Description", template, "");
        view.CompleteImage = JImage("Complete", template).GetComponent<Image>();
        view.TaskIcon = JImage("Icon", template).GetComponent<Image>();
        var tasks = tasksGo.AddComponent<TasksListControl>();
        tasks.ViewPrefab = template;
        tasks.QuestIcons = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        tasks.DefaultQuestIcon = new Sprite();
        tasks.ContentTransform = JUi("Content", tasksGo).GetComponent<RectTransform>();
        tasks.TasksNumberText = JText("Number", tasksGo, "");
        tasks.TasksModeText = JText("Mode", tasksGo, "");
        tasks.ChangeModeButtonText = JText("Text", JButton("ModeButton", tasksGo, null, tasks.ChangeSortMode).gameObject, "");
        var order = JButton("OrderButton", tasksGo, null, tasks.ChangeOrderMode);
        tasks.ButtonOrderText = JText("Text", order.gameObject, "");
        tasks.ButtonOrderTransform = order.GetComponent<RectTransform>();
        var current = JUi("CurrentTask", tasksGo).AddComponent<CurrentTaskPanel>();
        current.NameNPCText = JText("Name", current.gameObject, "");
        current.MissionText = JText("Mission", current.gameObject, "");
        current.DescriptionText = JText("Description", current.gameObject, "");
        current.MissionIcon = JImage("Icon", current.gameObject).GetComponent<Image>();
        var gifts = JUi("Gifts", tasksGo).AddComponent<TempTab>();
        gifts.Container = gifts.GetComponent<RectTransform>();
        gifts.Container.sizeDelta = new Vector2(400f, 60f);
        gifts.TabElements = new RectTransform[3];
        for (int i = 0; i < 3; i++)
            gifts.TabElements[i] = JText("Gift" + i, gifts.gameObject, "").GetComponent<RectTransform>();

        // The right panel: main (map) button, tasks button, settings button and panel.
        var settings = JSettings(canvas);
        var right = JUi("RightPanel", canvas).AddComponent<RightPanel>();
        right.Panels = new[] { tasksGo };
        right.SettingsPanel = settings.gameObject;
        right.MapButton = JButton("MapButton", right.gameObject, "MAP", () => right.SetPanel(-1)).image;
        right.PanelButtons = new[] { JButton("TasksButton", right.gameObject, "TASKS", () => right.SetPanel(0)).image };
        JButton("SettingsButton", right.gameObject, "SETTINGS", () => right.OpenOrCloseSettings(true));
        JButton("Close", settings.gameObject, "CLOSE", () => right.OpenOrCloseSettings(false));
        settings.gameObject.SetActive(false);

        // Notification widgets: the sliding banner, the legend panel and its button, the mission countdown.
        var about = JUi("AboutPanel", canvas).AddComponent<NotificationPanel>();
        about.CenterRect = JImage("Center", about.gameObject).GetComponent<RectTransform>();
        about.CenterRect.sizeDelta = new Vector2(0f, 80f);
        about.LeftEdgeRect = JImage("Left", about.gameObject).GetComponent<RectTransform>();
        about.RightEdgeRect = JImage("Right", about.gameObject).GetComponent<RectTransform>();
        about.RightEdgeRect.sizeDelta = new Vector2(20f, 80f);
        about.AchievmentMessageRect = JText("Message", about.gameObject, "").GetComponent<RectTransform>();
        var legend = JButton("LegendButton", canvas, null, null).gameObject.AddComponent<LegendPanelControl>();
        legend.LegendButtonSprites = new[] { new Sprite(), new Sprite() };
        legend.currentRect = JImage("Legend", canvas).GetComponent<RectTransform>();
        var quest = JUi("QuestPanel", canvas).AddComponent<QuestCountdownPanel>();
        quest.QuestPanel = JImage("Panel", quest.gameObject);
        quest.MissionTimeSlider = JUi("TimeSlider", quest.QuestPanel, typeof(Slider)).GetComponent<Slider>();
        quest.MissionProgressSlider = JUi("ProgressSlider", quest.QuestPanel, typeof(Slider)).GetComponent<Slider>();
        quest.MissionTimeText = JText("Time", quest.QuestPanel, "");
        quest.MissionProgressText = JText("Progress", quest.QuestPanel, "");
    }

    static partial void CityHud(CityScene city)
    {
        EngineHost.RegisterPrefab("UI/LoadingPanel", () =>
        {
            var panel = JUi("LoadingPanel", null).AddComponent<UIPanelLoading>();
            panel.LoadPercent = JText("Percent", panel.gameObject, "");
            panel.LoadText = JText("Text", panel.gameObject, "");
            panel.LoadSlider = JUi("Slider", panel.gameObject, typeof(Slider)).GetComponent<Slider>();
            return panel.gameObject;
        });
        EngineHost.RegisterPrefab("Map/IconMap", () =>
        {
            var icon = new GameObject("IconMap").AddComponent<MapIcon>();
            icon.GO = icon.gameObject;
            icon.Trans = icon.transform;
            icon.Icon = icon.gameObject.AddComponent<SpriteRenderer>();
            icon.AnimControl = icon.gameObject.AddComponent<SpriteAnimationPlayer>();
            return icon.gameObject;
        });
        EngineHost.RegisterPrefab("Map/IconMiniMap", () =>
        {
            var icon = JImage("IconMiniMap", null).AddComponent<MiniMapIcon>();
            icon.GO = icon.gameObject;
            icon.Trans = icon.GetComponent<RectTransform>();
            icon.Icon = icon.GetComponent<Image>();
            icon.AnimControl = icon.gameObject.AddComponent<AnimationsInCanvas>();
            return icon.gameObject;
        });
        GameObject canvas = city.Canvas;

        // The pause menu: MAP and SETTINGS tabs (RELOAD in the settings), MENU, CLOSE; the HUD's pause button opens it.
        var tabs = JUi("Tabs", city.PausePanel.gameObject).AddComponent<TabButtonsControl>();
        tabs.Back = JImage("Back", tabs.gameObject).GetComponent<Image>();
        var settings = JSettings(tabs.gameObject);
        tabs.TabButtons = new[] { JTab("MapTab", tabs.gameObject, "MAP", JImage("MapPanel", tabs.gameObject)), JTab("SettingsTab", tabs.gameObject, "SETTINGS", settings.gameObject) };
        JButton("Reload", settings.gameObject, "RELOAD", tabs.OnClickButtonReload);
        JButton("Menu", tabs.gameObject, "MENU", canvas.GetComponent<GameMenu>().OnMenu);
        JButton("Close", tabs.gameObject, "CLOSE", () => tabs.Active(false));
        JButton("PauseButton", canvas, null, () => tabs.Active(true));

        // Maps: the big map (icons in the world above the city, seen from above), the minimap (HUD icons around the player's arrow).
        var maps = new GameObject("Maps");
        var control = maps.AddComponent<MapsControl>();
        control.BigMap = maps.AddComponent<BigMapControl>();
        control.BigMap.UIElement = JImage("BigMap", canvas);
        control.MiniMap = maps.AddComponent<MiniMapControl>();
        control.MiniMap.UIElement = JImage("MiniMap", canvas);
        var objects = control.MapObjects = maps.AddComponent<MapObjectsControl>();
        objects.mapIconsRoot = new GameObject("MapIcons").transform;
        objects.playerMapArrow = new GameObject("PlayerMapArrow", typeof(SpriteRenderer)).transform;
        objects.minimapIconsRoot = JUi("Icons", control.MiniMap.UIElement).GetComponent<RectTransform>();
        objects.playerMinimapArrow = JImage("PlayerArrow", control.MiniMap.UIElement).transform;
        maps.AddComponent<CameraSwitcher>().MainCamera = city.CameraRig;
        var close = JButton("Close", control.BigMap.UIElement, "CLOSE", () => control.ShowMap(false));
        close.onClick.AddListener(() => control.ShowMiniMap(true));
        JMapMark("Gunshop", new Vector3(8f, 0f, 0f), 25f, MapObjectInfo.ObjectType.Gunshop);
        JMapMark("Hospital", new Vector3(0f, 0f, 100f), 25f, MapObjectInfo.ObjectType.Hospital);
        JMapMark("House", new Vector3(-100f, 0f, 0f), -1f, MapObjectInfo.ObjectType.ProfitBuilding);

        // City sound and the listener that follows the player.
        new GameObject("EnvironmentSound").AddComponent<EnvironmentSoundComponent>().citySoundsClip = Resources.Load<AudioClip>("Sounds/City");
        new GameObject("AudioListener", typeof(AudioListener)).AddComponent<AudioListenerController>();
    }

    static void JMapMark(string name, Vector3 at, float maxDist, MapObjectInfo.ObjectType type)
    {
        var mark = new GameObject("MapMark_" + name).AddComponent<MapObjectInfo>();
        mark.transform.position = at;
        mark.MaxDist = maxDist;
        mark.type = type;
        mark.Sprite = new Sprite();
    }

    // Sound and music on/off buttons (each pair swaps).
    static SoundSettingsPanel JSettings(GameObject parent)
    {
        var set = JUi("SettingsPanel", parent).AddComponent<SoundSettingsPanel>();
        set.SoundOnButton = JButton("SoundOn", set.gameObject, "SOUND", set.SwitchSound).gameObject;
        set.SoundOffButton = JButton("SoundOff", set.gameObject, "SOUND", set.SwitchSound).gameObject;
        set.MusicOnButton = JButton("MusicOn", set.gameObject, "MUSIC", set.SwitchMusic).gameObject;
        set.MusicOffButton = JButton("MusicOff", set.gameObject, "MUSIC", set.SwitchMusic).gameObject;
        return set;
    }

    static TabButton JTab(string name, GameObject parent, string label, GameObject panel)
    {
        var tab = JImage(name, parent).AddComponent<TabButton>();
        tab.SpriteON = new Sprite();
        tab.SpriteOff = new Sprite();
        tab.Panel = panel;
        JText("Text", tab.gameObject, label);
        return tab;
    }

    static GameObject JUi(string name, GameObject parent, params System.Type[] types)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        foreach (System.Type t in types)
            go.AddComponent(t);
        return go;
    }

    static GameObject JImage(string name, GameObject parent)
    {
        var go = JUi(name, parent);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    static Text JText(string name, GameObject parent, string text)
    {
        var label = JUi(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button JButton(string name, GameObject parent, string label, UnityAction onClick)
    {
        var button = JImage(name, parent).AddComponent<Button>();
        if (label != null)
            JText("Text", button.gameObject, label);
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }
}
