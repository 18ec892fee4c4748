/*
 * A scene singleton that keeps every registered mission controller in an array with an explicit
 * count. When a registered mission starts, StartQuest switches all controllers off, and the
 * started controller is recorded as current. When a mission ends, EndQuest clears the current one
 * and switches all controllers back on. When the player dies, the current mission is broken.
 * Register and UnRegister rebuild the array on each call. Start subscribes to the player's death
 * event, so CurrentPlayer.Info must be set up by that point.
 */
using UnityEngine;

public class CtrlMainQuest : MonoBehaviour
{
    public static CtrlMainQuest I;

    private IControllerMission[] controllersMission;    //контролы миссий
    private IControllerMission currentActive;
	/// <summary>
	/// действий миссии
	/// </summary>
    private int lenghtCtrl;     //число контролов миссий
    public bool ActiveMission;
    public bool CloseOpenMissions; // Закрыть или нет заставку при запуске сцены
    private bool actQuest;
    private bool closeQuest;
	/// <summary>
	/// смена состояния миссии
	/// </summary>
    public void ActiveMissions(bool state)
    {
        // A request to switch on is ignored while actQuest is set; a request to switch off always
        // goes through.
        if (actQuest) { if (state) { return; } }
        CloseOpenMissions = closeQuest = state;
        // Every registered controller receives the same state; the loop runs from the last entry
        // to the first.
        for (int i = lenghtCtrl - 1; i >= 0; --i)
        {
            controllersMission[i].Active(state);//запуск логики
        }
    }
	/// <summary>
	/// лог старта миссии
	/// </summary>
    private void StartQuest()
    {
        // Both flags are overwritten to false by the next call, because ActiveMissions sets them
        // to its argument.
        CloseOpenMissions = closeQuest = true;
        ActiveMissions(false);
    }

    private void EndQuest()
    {
        currentActive = null;
        CloseOpenMissions = closeQuest = false;
        ActiveMissions(true);
    }

    public void Register(IControllerMission control)
    {
        // The array grows by one on each registration, so registering n controllers copies O(n²)
        // entries in total.
        IControllerMission[] contMiss = new IControllerMission[lenghtCtrl + 1];
        for (int i = lenghtCtrl - 1; i >= 0; --i) { contMiss[i] = controllersMission[i]; }
        contMiss[lenghtCtrl] = control;
        control.MissionStart += StartQuest;
        // The IndexOf check records this controller as current only while it is still in the
        // registered array.
        control.MissionStart += delegate { if (System.Array.IndexOf(controllersMission, control) >= 0) currentActive = control; };
        control.MissionEnd += EndQuest;
        ++lenghtCtrl;
        controllersMission = contMiss;
    }

    public void UnRegister(IControllerMission control)
    {
        int index = -1;
        for (int i = lenghtCtrl - 1; i >= 0; --i)
        {
            if (controllersMission[i] == control) { index = i; break; }
        }
        // A controller that was never registered is ignored.
        if (index < 0) { return; }

        IControllerMission[] contMiss = new IControllerMission[lenghtCtrl - 1];

        // Entries are copied in order with the removed slot skipped, so the remaining controllers
        // keep their relative order.
        for (int i = 0, j = 0; i < lenghtCtrl; ++i)
        {
            if (i != index) { contMiss[j++] = controllersMission[i]; }
        }
        control.MissionStart -= StartQuest;
        control.MissionEnd -= EndQuest;
        // The current mission is cleared here so that a later player death does not break a
        // controller that has been removed.
        if (currentActive == control) currentActive = null;
        --lenghtCtrl;
        controllersMission = contMiss;
    }
	/// <summary>
	/// подписка на событие, что игрок помер
	/// </summary>
    private void DeathPlayer(GameObject sender)
    {
        // If no mission is running, a death does nothing.
        if (currentActive != null) currentActive.BreakMission();
    }

    private void Awake()
    {
        I = this;
    }

    private void Start()
    {
        // подписка на событие CtrlMainQuest подписался на событие
        CurrentPlayer.Info.LifeControl.OnDeath += DeathPlayer;
    }
}
