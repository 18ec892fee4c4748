/*
 * Mission-complete panel. Set shows the coin and ammo rewards, hides each text and icon whose
 * amount is zero or less, and then activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public sealed class UIMissionCompletedInfo:PanelElementUI
{
    public Text RewardCoinsText;
    public Text RewardAmmoText;
    public Image RewardCoinsImage;
    public Image RewardAmmoImage;

    public void Set(int coins=0,int ammo=0)
    {
        RewardCoinsText.enabled = (coins > 0);
        RewardCoinsImage.enabled = (coins > 0);
        RewardAmmoText.enabled = (ammo > 0);
        RewardAmmoImage.enabled = (ammo > 0);
        if (coins > 0)
            RewardCoinsText.text = coins.ToString();
        if (ammo > 0)
            RewardAmmoText.text = ammo.ToString();
        Active(true);
    }
}
