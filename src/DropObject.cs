/*
 * Gives a dropped item a self-destruct timer: Burn(true) shows it and restarts a countdown of
 * LifeTime seconds, after which Wise destroys it, while Burn(false) cancels the countdown.
 */
using System.Collections;
using UnityEngine;

public abstract class DropObject : TriggerElement {
    private Coroutine burn;
    public float LifeTime = 15.0f;

    protected DropObject() {
    }

    public void Burn(bool status) {
        if (status) {
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            if (LifeTime >= 0.0f) {
                // Stopping the previous countdown leaves one timer, so each call restarts the full
                // LifeTime.
                if (burn != null)
                    StopCoroutine(burn);
                this.burn = StartCoroutine(Wise());
            }
        }
        else {
            if (burn != null)
                StopCoroutine(burn);
        }
    }

    private void Awake() {
        // Points Conditions at the virtual method, so a subclass override takes effect.
        Conditions = ConditionsTakeDropObject;
    }

    protected virtual bool ConditionsTakeDropObject(GameObject sender) =>
        sender != null;

    private IEnumerator Wise() {
        yield return new WaitForSeconds(LifeTime);
        Destroy(gameObject);
    }

}
