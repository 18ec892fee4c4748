/*
 * Shows weapon icons on the choose-weapon buttons: SetSprite puts WeaponSprites[idSprite] on the
 * button with id idButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChooseWeaponInGame : MonoBehaviour
{
    public UIPointerDownUpElements ButtonsChooseWeapon; // ids: ChooseWeaponButtonsInGameUI
    public Text LabelCountAmmoInGame;
    public Sprite[] WeaponSprites; // by WeaponsSubTypes

    public void SetSprite(int idButton, int idSprite)
    {
        ButtonsChooseWeapon.SetTriggerSprite(idButton, WeaponSprites[idSprite]);
    }
}
