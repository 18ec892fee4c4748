/*
 * Drives the condition system by hand: assigning CondType fetches the matching predicate from
 * ConditionsController and arms it through SetCondition. For MONEY the check runs on every money
 * change until at least 1000 is held, then unhooks itself and raises a Caller; for GUN_AVAILABLE
 * it checks once, at assignment. The test methods evaluate a predicate against the inspector
 * values and, on success, raise a Caller whose name reports the result.
 * ConditionsController.Instance must exist before CondType is set or any test method runs.
 */
using UnityEngine;

// Этот класс применяется для отладки системы Caller-Conditions
public class TestConditions : MonoBehaviour
{
    [Header("Test parameters:")]
    public int GunAvailableTest;
    public int MissionsNumberTest;
    System.Predicate<int> Conditions;
    ConditionType conditionType;
    public ConditionType CondType
    {
        get
        {
            return conditionType;
        }

        set
        {
            conditionType = value;
            Conditions = ConditionsController.Instance.GetCondition(value);
            SetCondition();
        }
    }

    void Start()
    {
    }

    void ChangeCondition()
    {
        // Reassigns the current type so the setter fetches the predicate again and rearms the
        // check.
        CondType = conditionType;
    }

    void SetCondition()
    {
        // Selects the Russian or the other line for each dialog entry.
        bool isRus = StaticData.RUL;
        switch (conditionType)
        {
            #region MONEY
            case ConditionType.MONEY:
                PlayerController.I.ControlMoney.Change += CheckMoney;
                break;
            #endregion
            case ConditionType.GUN_AVAILABLE:
                // The gun predicate ignores its argument, so the 0 passed here is arbitrary.
                if (Conditions(0))
                {
                    Caller caller = new Caller("Y");
                    caller.dialogText = new string[]
                    {
                        !isRus ? "你有手枪" : "У вас есть пистолет",
                        !isRus?"在任务中使用":"Используйте его в миссиях"
                    };

                    ConditionsController.Instance.Action(caller);
                }
                break;
        }
    }


    #region CheckFunctions
    void CheckMoney(int money)
    {
        // The money argument is unused; the predicate reads the current balance and compares it
        // with 1000. Unsubscribing before raising the Caller keeps it from firing again on later
        // changes.
        if (Conditions(1000))
        {
            PlayerController.I.ControlMoney.Change -= CheckMoney;
            Caller caller = new Caller("X");
            bool isRus = StaticData.RUL;
            caller.dialogText = new string[]
            {
                    !isRus ? "你有一千!" : "У вас есть 1000!",
                    !isRus?"你可以买武器和弹药!": "Можете их потратить на патроны и оружие!"
            };

            ConditionsController.Instance.Action(caller);
        }
    }
    #endregion

    void AddCallerToList(string name)
    {
        Caller caller = new Caller(name);
        // A one-line empty dialog, so the caller carries only its name.
        caller.dialogText = new string[] { string.Empty };
        ConditionsController.Instance.Action(caller);
    }

    #region TEST_VOIDS
    void CheckGunAvailableTest()
    {
        Conditions = ConditionsController.Instance.GetCondition(ConditionType.GUN_AVAILABLE);
        if (Conditions(GunAvailableTest))
        {
            AddCallerToList("Gun N" + GunAvailableTest + " -> OK!");
        }
    }
    void CheckGunAndAmmoAvailableTest()
    {
        Conditions = ConditionsController.Instance.GetCondition(ConditionType.HAS_GUN_AND_AMMO);
        if (Conditions(GunAvailableTest))
        {
            AddCallerToList("Gun & ammo N" + GunAvailableTest + " -> OK!");
        }
    }
    void CheckMissionsCompleteTest()
    {
        Conditions = ConditionsController.Instance.GetCondition(ConditionType.CURRENT_NUMBER_MISSION_COMPLETE);
        if (Conditions(MissionsNumberTest))
        {
            AddCallerToList("Missions N" + MissionsNumberTest + " -> OK!");
        }
    }

    void CheckNumberOfMissionsTest()
    {
        Conditions = ConditionsController.Instance.GetCondition(ConditionType.CURRENT_NUMBER_MISSION_COMPLETE);
        if (Conditions(MissionsNumberTest))
        {
            AddCallerToList("Missions N" + MissionsNumberTest + " -> OK!");
        }
    }
    #endregion
}
