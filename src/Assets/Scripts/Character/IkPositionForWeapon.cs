using UnityEngine;

// IK point of the hands for a two-handed weapon
public class IkPositionForWeapon : MonoBehaviour
{
    /// <summary>
    /// SetActive is skipped when the object is already in the requested state.
    /// </summary>
    public void Active(bool state)
    {
        if (gameObject.activeSelf != state)
            gameObject.SetActive(state);
    }
}
