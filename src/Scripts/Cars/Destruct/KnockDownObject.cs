/*
 * Component with serialized break force and torque; Awake does nothing.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class KnockDownObject : MonoBehaviour
{
    [SerializeField]
    float BreakForce;
    [SerializeField]
    float BreakTorque;

    Collider thisCollider;

    void Awake()
    {
    }
}
