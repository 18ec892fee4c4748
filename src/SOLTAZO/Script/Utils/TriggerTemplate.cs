using System;
using UnityEngine;

/// <summary>
/// Base trigger that tracks a single object at a time. Subclasses must set Conditions before any
/// trigger event.
/// </summary>
public abstract class TriggerElement : MonoBehaviour
{
    /// <summary>current condition of trigger </summary>
    protected Predicate<GameObject> Conditions;
    // trigger state
    protected enum TriggerZoneState
    {
        Exit = 0,
        Enter = 1,
    }
    protected TriggerZoneState state;

    // Object that enter to trigger but it may be null
    private GameObject triggerObject;


    /// <summary>
    /// An object destroyed or deactivated inside the zone gets no OnTriggerExit, so the exit is
    /// detected here.
    /// </summary>
    void Update()
    {
        if (state == TriggerZoneState.Enter)
            if (triggerObject == null || !triggerObject.activeSelf) // проверка на случай если объект уничтожен раньше чем вышел из триггера
            {
                state = TriggerZoneState.Exit;
                triggerObject = null;
                ExitFromTrigger();
            }
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (Conditions == null)
        {
            EditorDebugError.ObjectIsNull(this.GetType(), "Conditions is null");
            return;     // we must exit
        }
        // While one object is inside, any other object entering is ignored.
        if (state != TriggerZoneState.Exit) return;// we could not exit the trigger that not enter before

        if (Conditions(other.gameObject))         // проверяем на условия
        {
            state = TriggerZoneState.Enter;
            triggerObject = other.gameObject;
            EnterToTrigger(triggerObject);
        }

        // если условия не выполнены то мы ничего не делаем
    }

    private void OnTriggerExit(Collider other)
    {
        OnExit(other.gameObject);
    }

    private void OnExit(GameObject go)
    {
        if (Conditions == null)
        {
            EditorDebugError.ObjectIsNull(this.GetType(), "Conditions is null");
            return;      // we must exit
        }
        if (state != TriggerZoneState.Enter) return;    // if we did not enter we we could not exit
        // Exit is also accepted from any other object that meets Conditions, not only from the
        // tracked one.
        if (go == triggerObject || Conditions(go))     // the object that entered can always leave
        {
            state = TriggerZoneState.Exit;
            triggerObject = null;
            ExitFromTrigger();
        }
    }

    /// <summary>This method called if conditions are true</summary>
    /// <param name="sender">enter object </param>
    protected virtual void EnterToTrigger(GameObject sender)
    { }

    /// <summary>This method called if conditions are true</summary>
    protected virtual void ExitFromTrigger()
    { }
}
