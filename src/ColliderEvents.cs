/*
 * Forwards Unity's trigger and collision enter and exit messages to assignable delegates, so other
 * code can react to this collider's contacts; unassigned delegates are skipped.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderEvents : MonoBehaviour
{
    public UnityAction<Collider> OnTrEnter, OnTrExit;
    public UnityAction<Collision> OnColEnter, OnColExit;


    void OnTriggerEnter(Collider col)
    {
        if (OnTrEnter != null) OnTrEnter(col);
    }
    void OnTriggerExit(Collider col)
    {
        if (OnTrExit != null) OnTrExit(col);
    }
    void OnCollisionEnter(Collision col)
    {
        if (OnColEnter != null) OnColEnter(col);
    }
    void OnCollisionExit(Collision col)
    {
        if (OnColExit != null) OnColExit(col);
    }
}
