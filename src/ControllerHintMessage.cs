/*
 * Publishes the most recently awakened instance in the static I.
 */
using UnityEngine;

public class ControllerHintMessage : MonoBehaviour
{
    public static ControllerHintMessage I;

    private void Awake()
    {
        I = this;
    }
}
