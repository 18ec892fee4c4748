using UnityEngine;
using UnityEngine.UI;

// Label of the money just taken, shown on the HUD where the money was
public class TakenMoneyView : MonoBehaviour {
    public Text Label;
    public float LifeTime = 1.5f;

    public void SetText(string text, bool positive) {
        GameMenu.Instance.SetParentTakenMoneyView(transform as RectTransform);
        Label.text = positive ? "+" + text : text;
        Label.color = positive ? Color.green : Color.red;
        Destroy(gameObject, LifeTime);
    }
}
