// Side missions: the quest givers and their touch zones, the mission controller, the
// countdown timer, the giver's offer, the mission HUD, the tasks panel, the target arrows, the
// courier course and the car-steal waypoints (the complete/failed popups are the story part's
// CtrlQuestUIn). As a scene file would hold them: src/ classes, inspector references, blank art.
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

    static partial void CitySideMissions(CityScene city)
    {
        EngineHost.RegisterPrefab("Prefab/CheckPointArrow", () => FImage("CheckPointArrow", null));
        EngineHost.RegisterPrefab("Map/Icon", () => new GameObject("Icon", typeof(SpriteRenderer), typeof(IconFollower)));

        var control = new GameObject("SideMissions", typeof(SOLTAZOMissionControl), typeof(SOLTAZOQuestGiverControl), typeof(SOLTAZOTimeController));
        control.AddComponent<IconsData>().Icons = new[] { new Sprite(), new Sprite(), new Sprite() };

        city.QuestGivers = new SOLTAZOQuestGiver[GiverKinds.Length];
        for (int i = 0; i < GiverKinds.Length; i++)
        {
            var giver = new GameObject("QuestGiver_" + i);
            giver.transform.position = new Vector3(20f, 0f, 10f * i);
            var giverInfo = new SOLTAZOQuestGiverInfo { ID = i, SecondsDelay = 60f, SOLTAZOMiniMissionList = new[] { GiverKinds[i] }, FaceImage = new Sprite() };
            city.QuestGivers[i] = giver.AddComponent<SOLTAZOQuestGiver>();
            BSetField(city.QuestGivers[i], "info", giverInfo);
            var view = new GameObject("View", typeof(SOLTAZOQuestGiverTrigger));
            view.transform.SetParent(giver.transform, false);
            var zone = view.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            zone.size = new Vector3(3f, 2f, 3f);
        }

        // Courier course (child 0 is the moving checkpoint) and the car-steal spawn points (child 0 is the drop-off).
        var course = new GameObject("CheckpointsCars");
        FZone("MainCheckPoint", course);
        for (int i = 0; i < 5; i++)
            FPoint("Point", course, new Vector3(-60f * i, 0f, 60f));
        course.AddComponent<CheckpointsCars>();
        var steal = new GameObject("WaypointsCars");
        FZone("DropOff", steal).transform.position = new Vector3(-100f, 0f, -100f);
        for (int i = 0; i < 3; i++)
            FPoint("Waypoint", steal, new Vector3(40f, 0f, -40f * i));
        steal.AddComponent<WaypointsCars>();

        // Target arrows on the HUD.
        var arrows = FUi("CheckPointArrows", city.Canvas);
        BSetField(arrows.AddComponent<MiniPullCheckArrow>(), "ParentArrows", arrows.GetComponent<RectTransform>());
        arrows.AddComponent<CheckPointArrow>().ViewCam = city.Camera.GetComponent<Camera>();

        // Mission HUD.
        var hud = FUi("SOLTAZOMissionUI", city.Canvas).AddComponent<SOLTAZOMissionUI>();
        var hudPanel = FUi("Panel", hud.gameObject);
        BSetField(hud, "PanelSOLTAZOMissionUI", hudPanel);
        BSetField(hud, "Timer", FText("Timer", hudPanel, ""));
        BSetField(hud, "Count", FText("Count", hudPanel, ""));
        BSetField(hud, "AddInfo", FText("AddInfo", hudPanel, ""));
        BSetField(hud, "ProgressTimer", FUi("ProgressTimer", hudPanel).AddComponent<Slider>());
        BSetField(hud, "ProgressCount", FUi("ProgressCount", hudPanel).AddComponent<Slider>());
        BSetField(hud, "IconMission", FImage("Icon", hudPanel).GetComponent<Image>());
        BSetField(hud, "Targets", new[] { FImage("TargetCount", hudPanel).GetComponent<Image>(), FImage("TargetTimer", hudPanel).GetComponent<Image>() });
        hudPanel.SetActive(false);

        // The giver's offer (shown while the game is paused).
        var offer = FUi("SOLTAZOQuestGiverUI", city.Canvas).AddComponent<SOLTAZOQuestGiverUI>();
        var offerPanel = FUi("Panel", offer.gameObject);
        var available = FUi("Available", offerPanel);
        var waiting = FUi("NotAvailable", offerPanel);
        BSetField(offer, "PanelSOLTAZOQuestGiverUI", offerPanel);
        BSetField(offer, "PanelAvailable", available);
        BSetField(offer, "PanelNotAvailable", waiting);
        offer.Name = FText("Name", available, "");
        offer.Description = FText("Description", available, "");
        offer.CurrentFaceQuestGiver = FImage("Face", available).GetComponent<Image>();
        offer.MissionIcon = FImage("MissionIcon", available).GetComponent<Image>();
        offer.RewardText = new[] { FText("Reward0", available, ""), FText("Reward1", available, "") };
        offer.TimerWait = FText("TimerWait", waiting, "");
        FButton("Accept", available, "ACCEPT", offer.AcceptMission);
        FButton("Cancel", offerPanel, "CANCEL", offer.CancelMission);
        offerPanel.SetActive(false);

        // The tasks panel (the TASKS tab of the pause menu).
        var tasks = FUi("TasksPanel", city.PausePanel.gameObject);
        var none = FText("NotAvailableMission", tasks, "Mission not available");
        var card = FUi("MissionTaskPanel", tasks).AddComponent<MissionTaskPanel>();
        card.Name = FText("Name", card.gameObject, "");
        card.Description = FText("Description", card.gameObject, "");
        card.Timer = FText("Timer", card.gameObject, "");
        card.PercentProgress = FText("PercentProgress", card.gameObject, "");
        card.Giver = FText("Giver", card.gameObject, "");
        card.MissionIcon = FImage("MissionIcon", card.gameObject).GetComponent<Image>();
        card.RewardText = new[] { FText("Reward0", card.gameObject, ""), FText("Reward1", card.gameObject, "") };
        card.ProgressCount = FUi("Progress", card.gameObject).AddComponent<Slider>();
        var panel = tasks.AddComponent<TasksPanelUI>();
        panel.MissionTaskPanel = card;
        BSetField(panel, "NotAvailableMission", none.gameObject);
        FButton("Restart", card.gameObject, "RELOAD", panel.ClickRestartButton);
        FButton("Skip", card.gameObject, "SKIP", card.Skip);
        tasks.SetActive(false);
        city.TasksPanel = panel;
        var tabs = city.PausePanel.GetComponentInChildren<TabButtonsControl>(true); // the pause menu's tabs (menus part)
        if (tabs != null)
        {
            var tab = FImage("TasksTab", tabs.gameObject).AddComponent<TabButton>();
            tab.SpriteON = tab.SpriteOff = new Sprite();
            tab.Panel = tasks;
            FText("Text", tab.gameObject, "TASKS");
            tabs.TabButtons = new List<TabButton>(tabs.TabButtons) { tab }.ToArray();
        }
    }

    static GameObject FUi(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject FImage(string name, GameObject parent)
    {
        var go = FUi(name, parent);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    static Text FText(string name, GameObject parent, string text)
    {
        var t = FUi(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button FButton(string name, GameObject parent, string label, UnityEngine.Events.UnityAction click)
    {
        var button = FImage(name, parent).AddComponent<Button>();
        FText("Text", button.gameObject, label);
        button.onClick.AddListener(click);
        return button;
    }

    static GameObject FPoint(string name, GameObject parent, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }

    static GameObject FZone(string name, GameObject parent)
    {
        var go = FPoint(name, parent, Vector3.zero);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(8f, 4f, 8f);
        go.AddComponent<TriggerZone>();
        return go;
    }
}

public partial class CityScene
{
    public SOLTAZOQuestGiver[] QuestGivers;
    public TasksPanelUI TasksPanel;
}
