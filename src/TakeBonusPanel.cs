/*
 * Shows a bonus offer with text and an optional image. Through TakeBonusEvent it reports whether
 * the player accepted (button 0) or declined (button 1).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TakeBonusPanel : PanelElementUI
{
    [Header("UI")]
    public Text PanelText;
    public Image BonusImage;
    public UIPointerDownUpElements Buttons;
    public GameObject PanelObject;

    public event UnityAction<bool> TakeBonusEvent; //Callback

    void Awake()
    {
        Buttons.Callback += OnClickButtons;
    }

    void OnClickButtons(int id, bool status)
    {
        // Acts only on a false status. Other button ids are ignored.
        if (status) return;
        switch (id)
        {
            case 0: TakeBonus(true); break;
            case 1: TakeBonus(false); break;
        }
    }

    public void ShowPanel(string bonusText, Sprite bonusSprite, UnityAction callback = null)
    {
        PanelText.text = bonusText;
        // BonusImage is optional. With a null sprite, the image is hidden rather than left showing
        // an old sprite.
        if (BonusImage)
        {
            if (bonusSprite != null)
            {
                BonusImage.enabled = true;
                BonusImage.sprite = bonusSprite;
            }
            else
            {
                BonusImage.enabled = false;
            }
        }

        if (!PanelObject.activeSelf) Active(true); 
    }

    private void TakeBonus(bool status)
    {
        // The panel hides before listeners run, so a listener may show it again.
        Active(false);
        if (TakeBonusEvent != null)
            TakeBonusEvent(status);
    }
}
