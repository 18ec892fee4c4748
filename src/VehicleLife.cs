using System;
using UnityEngine;

public abstract class VehicleLife : MonoBehaviour
{
    /// <summary>
    /// Subclasses raise these with a GameObject argument.
    /// </summary>
    public abstract event Action<GameObject> OnDeath;
    public abstract event Action<GameObject> OnAfterDeath;
}
