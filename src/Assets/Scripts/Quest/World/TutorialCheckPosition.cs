/*
 * Trigger marker that raises OnReached when a collider tagged Player enters it, then deactivates
 * its own GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class TutorialCheckPosition : MonoBehaviour
{
    public event UnityAction OnReached;
    private bool isActive = false;

    public bool onlyCar = false;

    public virtual void SetActive()
    {
        gameObject.SetActive(true);
        isActive = true;
    }

    public virtual void SetInActive()
    {
        gameObject.SetActive(false);
        isActive = false;
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            if (OnReached != null)
            {
                OnReached();
            }
            // Because the object switches itself off after the event, it fires once per
            // activation, and SetActive must be called to arm it again.
            SetInActive();
        }
    }
}
