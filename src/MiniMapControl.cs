/*
 * Show toggles the UI element and this component's enabled flag together.
 */
using UnityEngine;
using UnityEngine.UI;


public class MiniMapControl : MonoBehaviour
{
    public GameObject UIElement;

    void Start()
    {

    }
    void Update()
    {

    }
    public void Show(bool state)
    {
        UIElement.SetActive(state);
        enabled = state;
    }
}
