/*
 * A TriggerElement that by default reacts only to the object the player currently controls, and
 * republishes entering and leaving as events. Active(false) resets the state to Exit before hiding
 * the zone, so a later activation starts from outside. UseExit raises Exit by hand, but only while
 * something is inside.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerZone : TriggerElement
{
    public event UnityAction Enter;
    public event UnityAction Exit;
    public event UnityAction<GameObject> EnterSender;

    public Transform TF { get { return transform; } }

    public TriggerZone()
    {
        Conditions = ConditionsEnterPlayerOrPlayerCar;
    }

    // true for the player's body or the car the player drives
    public static bool ConditionsEnterPlayerOrPlayerCar(GameObject sender)
    {
        Transform player = CurrentPlayer.CurrentObjectPlayerControl;
        // sender.transform must be the exact transform CurrentPlayer reports; any other object, or
        // no current player, gives false.
        return sender != null && player != null && sender.transform == player;
    }

    public void Active(bool status)
    {
        if (!status)
            state = TriggerZoneState.Exit;
        gameObject.SetActive(status);
    }

    // leave the zone now, as if the object went out of it
    public void UseExit()
    {
        if (state != TriggerZoneState.Enter) return;
        state = TriggerZoneState.Exit;
        ExitFromTrigger();
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Enter != null) Enter();
        if (EnterSender != null) EnterSender(sender);
    }

    protected override void ExitFromTrigger()
    {
        if (Exit != null) Exit();
    }
}
