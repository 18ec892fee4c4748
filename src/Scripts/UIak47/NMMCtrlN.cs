using UnityEngine;
using UnityEngine.UI;


public class NMMCtrlN : MonoBehaviour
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
