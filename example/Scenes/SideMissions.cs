// Side missions: the quest givers and their touch zones, the mission controller, the
// countdown timer, the giver's offer, the mission HUD, the tasks panel, the target arrows, the
// courier course and the car-steal waypoints (the complete/failed popups are the story part's
// QuestResultUI). As a scene file would hold them: src/ classes, inspector references, blank art.
using System.Collections.Generic;
using SOLTAZO;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // One giver per mission kind, in a row beside the start.
    static readonly SOLTAZOTypeMission[] GiverKinds =
    {
        SOLTAZOTypeMission.KillingPeople, SOLTAZOTypeMission.CrushTruck, SOLTAZOTypeMission.StealingCars,
        SOLTAZOTypeMission.Survival, SOLTAZOTypeMission.Courier, SOLTAZOTypeMission.Rampage
    };

    /// <summary>
    /// Builds the side-mission objects. city.Canvas, city.Camera and city.PausePanel must already
    /// be set by an earlier part, because city.Camera and city.PausePanel are read directly. The
    /// fallback main camera in BuildCity is made only after every part has run.
    /// </summary>
    static partial void CitySideMissions(CityScene city)
    {
        // A null parent leaves each arrow made by this factory as a scene root.
        EngineHost.RegisterPrefab("Prefab/CheckPointArrow", () => MissionImage("CheckPointArrow", null));
        EngineHost.RegisterPrefab("Map/Icon", () => new GameObject("Icon", typeof(SpriteRenderer), typeof(IconFollower)));

        // The mission control, the quest-giver control and the time controller all sit on one
        // object.
        var control = new GameObject("SideMissions", typeof(SOLTAZOMissionControl), typeof(SOLTAZOQuestGiverControl), typeof(SOLTAZOTimeController));
        control.AddComponent<IconsData>().Icons = new[] { new Sprite(), new Sprite(), new Sprite() };

        // One giver per GiverKinds entry, six in all, with each giver's ID equal to its index.
        city.QuestGivers = new SOLTAZOQuestGiver[GiverKinds.Length];
        for (int i = 0; i < GiverKinds.Length; i++)
        {
            var giver = new GameObject("QuestGiver_" + i);
            // The givers stand in a row at x = 20, 10 units apart along z: giver 0 at z 0 and
            // giver 5 at z 50.
            giver.transform.position = new Vector3(20f, 0f, 10f * i);
            // Each giver offers exactly one mission kind, GiverKinds[i], with SecondsDelay 60.
            var giverInfo = new SOLTAZOQuestGiverInfo { ID = i, SecondsDelay = 60f, SOLTAZOMiniMissionList = new[] { GiverKinds[i] }, FaceImage = new Sprite() };
            city.QuestGivers[i] = giver.AddComponent<SOLTAZOQuestGiver>();
            SetField(city.QuestGivers[i], "info", giverInfo);
            // The touch zone is a 3 × 2 × 3 trigger on the child View, not on the giver itself.
            var view = new GameObject("View", typeof(SOLTAZOQuestGiverTrigger));
            view.transform.SetParent(giver.transform, false);
            var zone = view.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            zone.size = new Vector3(3f, 2f, 3f);
        }

        // Courier course (child 0 is the moving checkpoint) and the car-steal spawn points (child 0 is the drop-off).
        var course = new GameObject("CheckpointsCars");
        // MainCheckPoint is created first, which makes it child 0 of the course, as the comment
        // above needs. The five Points follow as children 1 to 5.
        MissionZone("MainCheckPoint", course);
        for (int i = 0; i < 5; i++)
            MissionPoint("Point", course, new Vector3(-60f * i, 0f, 60f));
        // CheckpointsCars is added only after all its children exist.
        course.AddComponent<CheckpointsCars>();
        var steal = new GameObject("WaypointsCars");
        // The drop-off is made at the origin and then moved to (-100, 0, -100); as child 0 it
        // comes before the three waypoints.
        MissionZone("DropOff", steal).transform.position = new Vector3(-100f, 0f, -100f);
        for (int i = 0; i < 3; i++)
            MissionPoint("Waypoint", steal, new Vector3(40f, 0f, -40f * i));
        steal.AddComponent<WaypointsCars>();

        // Target arrows on the HUD.
        var arrows = MissionUi("CheckPointArrows", city.Canvas);
        // ParentArrows is the arrows object's own RectTransform.
        SetField(arrows.AddComponent<MiniPullCheckArrow>(), "ParentArrows", arrows.GetComponent<RectTransform>());
        // The arrows project targets through the Camera component on city.Camera.
        arrows.AddComponent<CheckPointArrow>().ViewCam = city.Camera.GetComponent<Camera>();

        // Mission HUD.
        var hud = MissionUi("SOLTAZOMissionUI", city.Canvas).AddComponent<SOLTAZOMissionUI>();
        var hudPanel = MissionUi("Panel", hud.gameObject);
        SetField(hud, "PanelSOLTAZOMissionUI", hudPanel);
        SetField(hud, "Timer", MissionText("Timer", hudPanel, ""));
        SetField(hud, "Count", MissionText("Count", hudPanel, ""));
        SetField(hud, "AddInfo", MissionText("AddInfo", hudPanel, ""));
        SetField(hud, "ProgressTimer", MissionUi("ProgressTimer", hudPanel).AddComponent<Slider>());
        SetField(hud, "ProgressCount", MissionUi("ProgressCount", hudPanel).AddComponent<Slider>());
        SetField(hud, "IconMission", MissionImage("Icon", hudPanel).GetComponent<Image>());
        // The Targets array order is the count image first, then the timer image.
        SetField(hud, "Targets", new[] { MissionImage("TargetCount", hudPanel).GetComponent<Image>(), MissionImage("TargetTimer", hudPanel).GetComponent<Image>() });
        // The HUD panel starts hidden, after all its references are set.
        hudPanel.SetActive(false);

        // The giver's offer (shown while the game is paused).
        var offer = MissionUi("SOLTAZOQuestGiverUI", city.Canvas).AddComponent<SOLTAZOQuestGiverUI>();
        var offerPanel = MissionUi("Panel", offer.gameObject);
        var available = MissionUi("Available", offerPanel);
        var waiting = MissionUi("NotAvailable", offerPanel);
        SetField(offer, "PanelSOLTAZOQuestGiverUI", offerPanel);
        SetField(offer, "PanelAvailable", available);
        SetField(offer, "PanelNotAvailable", waiting);
        offer.Name = MissionText("Name", available, "");
        offer.Description = MissionText("Description", available, "");
        offer.CurrentFaceQuestGiver = MissionImage("Face", available).GetComponent<Image>();
        offer.MissionIcon = MissionImage("MissionIcon", available).GetComponent<Image>();
        offer.RewardText = new[] { MissionText("Reward0", available, ""), MissionText("Reward1", available, "") };
        offer.TimerWait = MissionText("TimerWait", waiting, "");
        // Accept is a child of Available. Cancel is a direct child of the panel, so it is not
        // hidden along with Available.
        MissionButton("Accept", available, "ACCEPT", offer.AcceptMission);
        MissionButton("Cancel", offerPanel, "CANCEL", offer.CancelMission);
        // The offer panel starts hidden.
        offerPanel.SetActive(false);

        // The tasks panel (the TASKS tab of the pause menu).
        var tasks = MissionUi("TasksPanel", city.PausePanel.gameObject);
        // This text starts as "Mission not available" and is handed to the panel as
        // NotAvailableMission.
        var none = MissionText("NotAvailableMission", tasks, "Mission not available");
        var card = MissionUi("MissionTaskPanel", tasks).AddComponent<MissionTaskPanel>();
        card.Name = MissionText("Name", card.gameObject, "");
        card.Description = MissionText("Description", card.gameObject, "");
        card.Timer = MissionText("Timer", card.gameObject, "");
        card.PercentProgress = MissionText("PercentProgress", card.gameObject, "");
        card.Giver = MissionText("Giver", card.gameObject, "");
        card.MissionIcon = MissionImage("MissionIcon", card.gameObject).GetComponent<Image>();
        card.RewardText = new[] { MissionText("Reward0", card.gameObject, ""), MissionText("Reward1", card.gameObject, "") };
        card.ProgressCount = MissionUi("Progress", card.gameObject).AddComponent<Slider>();
        var panel = tasks.AddComponent<TasksPanelUI>();
        panel.MissionTaskPanel = card;
        SetField(panel, "NotAvailableMission", none.gameObject);
        // Restart calls the panel's handler, while Skip calls the card's.
        MissionButton("Restart", card.gameObject, "RELOAD", panel.ClickRestartButton);
        MissionButton("Skip", card.gameObject, "SKIP", card.Skip);
        tasks.SetActive(false);
        city.TasksPanel = panel;
        // Passing true lets the search find inactive children too. When no TabButtonsControl is
        // found, no TASKS tab is added.
        var tabs = city.PausePanel.GetComponentInChildren<TabButtonsControl>(true); // the pause menu's tabs (menus part)
        if (tabs != null)
        {
            var tab = MissionImage("TasksTab", tabs.gameObject).AddComponent<TabButton>();
            // SpriteON and SpriteOff share one Sprite instance.
            tab.SpriteON = tab.SpriteOff = new Sprite();
            tab.Panel = tasks;
            MissionText("Text", tab.gameObject, "TASKS");
            // The existing tabs are copied into a list, the new tab is appended last, and the
            // result is written back as a new array.
            tabs.TabButtons = new List<TabButton>(tabs.TabButtons) { tab }.ToArray();
        }
    }

    static GameObject MissionUi(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject MissionImage(string name, GameObject parent)
    {
        var go = MissionUi(name, parent);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    static Text MissionText(string name, GameObject parent, string text)
    {
        var t = MissionUi(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button MissionButton(string name, GameObject parent, string label, UnityEngine.Events.UnityAction click)
    {
        var button = MissionImage(name, parent).AddComponent<Button>();
        MissionText("Text", button.gameObject, label);
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// SetParent uses false, and then the world position is set. The point therefore ends at the
    /// given world position whatever its parent's transform is.
    /// </summary>
    static GameObject MissionPoint(string name, GameObject parent, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }

    static GameObject MissionZone(string name, GameObject parent)
    {
        var go = MissionPoint(name, parent, Vector3.zero);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // Mission zones are 8 × 4 × 8 triggers carrying a TriggerZone.
        box.size = new Vector3(8f, 4f, 8f);
        go.AddComponent<TriggerZone>();
        return go;
    }
}

public partial class CityScene
{
    /// <summary>
    /// Filled by CitySideMissions, one giver per GiverKinds entry, in the same order.
    /// </summary>
    public SOLTAZOQuestGiver[] QuestGivers;
    public TasksPanelUI TasksPanel;
}
