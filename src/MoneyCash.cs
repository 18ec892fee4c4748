/*
 * Pays out cash when something passing TriggerZone.ConditionsEnterPlayerOrPlayerCar enters the
 * trigger. It randomizes the amount unless FixMoney, adds a positive amount to the money counter,
 * spawns a label at the pickup's screen position and destroys the pickup.
 */
using UnityEngine;

public class MoneyCash : DropObject {
    public int CountMoney;
    public bool FixMoney; // будет ли умножаться сумма на случайный множитель или вернется как есть
    public float MultiMin = 0.5f;
    public float MultiMax = 1.5f;

    protected override bool ConditionsTakeDropObject(GameObject sender) =>
        TriggerZone.ConditionsEnterPlayerOrPlayerCar(sender);

    protected override void EnterToTrigger(GameObject sender) {
        // Stops the lifetime countdown first. Unless FixMoney is set, CountMoney is overwritten by
        // a random multiple. For example, 100 with the default multipliers gives a float from 50
        // to 150, and the cast truncates 123.7 to 123.
        Burn(false);
        // Get Count
        if (!FixMoney)
            CountMoney = (int)Random.Range(CountMoney * MultiMin, CountMoney * MultiMax);
        // Add
        if (CountMoney > 0)
            PlayerController.I.ControlMoney.Money += CountMoney;
        // Message
        (Instantiate(
            PrefabsData.Get("TakenMoneyView"),
            FreeLookCam.I.cam.WorldToScreenPoint(transform.position),
            Quaternion.identity 
            ) as GameObject).GetComponent<TakenMoneyView>().SetText(CountMoney.ToString(), CountMoney >= 0);

        // Destroy
        Destroy(gameObject);
    }
}
