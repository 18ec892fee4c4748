/*
 * Maps each ConditionType to a predicate over an int argument and lets callers announce a met
 * condition. Awake publishes the scene object through the static Instance, so GetCondition and
 * Action can be reached only after that object has awoken. Callers fetch a predicate with
 * GetCondition, evaluate it themselves and, on success, pass a Caller to Action, which forwards it
 * to every ConditionDoneEvent subscriber. The predicates read live state: the player's money and
 * StaticData.PD.CompletedMissions, where a value of 1 marks a completed mission.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

// Содержит проверяемые условия.
// Этот скрипт вешается на объект в сцене и содержит функции,
// которые будут проверяться
public class ConditionsController : MonoBehaviour
{
    public static ConditionsController Instance;

    public static UnityEngine.Events.UnityAction<Caller> ConditionDoneEvent;

    void Awake()
    {
        Instance = this;
    }

    public void Action(Caller caller)
    {
        // A null caller is dropped silently, and with no subscribers the call also does nothing.
        if (caller != null)
        {
            if (ConditionDoneEvent != null) ConditionDoneEvent(caller);
        }
    }


    public Predicate<int> GetCondition(ConditionType ID)
    {
        Predicate<int> Conditions = null;
        switch (ID)
        {
            case ConditionType.MONEY:
                Conditions = CheckMoneyInCash;
                break;

            case ConditionType.GUN_AVAILABLE:
                Conditions = CheckGunAvailable;
                break;

            case ConditionType.HAS_GUN_AND_AMMO:
                Conditions = CheckGunAvailableAndHasAmmo;
                break;

            case ConditionType.CURRENT_NUMBER_MISSION_COMPLETE:
                Conditions = CheckNumberOfMissionComplete;
                break;

            case ConditionType.ALL_MISSIONS_COMPLETE:
                Conditions = CheckAllMissionsComplete;
                break;
            case ConditionType.ZERO_MISSIONS_COMPLETE:
                Conditions = CheckNoneMissionsComplete;
                break;
            case ConditionType.MISSION_COMPLETE:
                Conditions = CheckMissionComplete;
                break;
        }

        // Any type without a case leaves this null, so the caller receives a null delegate and
        // must not invoke it.
        return Conditions;
    }


    #region Check functions
    bool CheckMoneyInCash(int arg)
    {
       return PlayerController.I.ControlMoney.Money >= arg;
    }
    bool CheckMissionComplete(int arg)
    {
        return StaticData.PD.CompletedMissions[arg] == 1;
    }
    bool CheckGunAvailable(int arg)
    {
        return false;
    }
    bool CheckGunAvailableAndHasAmmo(int arg)
    {
        return false;
    }
    /// <summary>
    /// Counts every entry equal to 1 under keys 0 to Count-1, wherever it sits: for values 1,0,1
    /// the count is 2, so arg 2 passes and arg 3 fails.
    /// </summary>
    bool CheckNumberOfMissionComplete(int arg)
    {
        int missionComplete = 0;
        for (int i = 0; i < StaticData.PD.CompletedMissions.Count; i++)
            if (StaticData.PD.CompletedMissions[i] == 1)
                missionComplete++;
        return arg <= missionComplete;
    }

    /// <summary>
    /// Stops at the first entry that is not 1, so only a leading run counts: for values 1,0,1 the
    /// count is 1, so arg 2 fails.
    /// </summary>
    bool CheckNumberOfMissionCompleteByOrder(int arg)
    {
        int missionComplete = 0;
        for (int i = 0; i < StaticData.PD.CompletedMissions.Count; i++)
            if (StaticData.PD.CompletedMissions[i] == 1)
                missionComplete++;
            else
                break;

        return arg <= missionComplete;
    }

    /// <summary>
    /// Passes when no entry is 0, which also holds for an empty collection; the argument is
    /// ignored.
    /// </summary>
    bool CheckAllMissionsComplete(int arg)
    {
        return !StaticData.PD.CompletedMissions.ContainsValue(0);
    }

    bool CheckNoneMissionsComplete(int arg)
    {
        return !StaticData.PD.CompletedMissions.ContainsValue(1);
    }
    bool CheckNumberOfMissionsCompleteAndOutOfHome(int arg)
    {
        int missionComplete = 0;
        for (int i = 0; i < StaticData.PD.CompletedMissions.Count; i++)
            if (StaticData.PD.CompletedMissions[i] == 1)
                missionComplete++;

        return arg <= missionComplete;
    }
    #endregion
}
