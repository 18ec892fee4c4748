/*
 * Pause-menu panel with one button per weapon category. A click selects that category on the
 * player's weapon controller and closes the panel. OnUpdateUIPanelChooseWeaponInPause makes each
 * button clickable only if the category is available. Init must run before that refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChooseWeaponInPause : PanelElementUI
{
    /// <summary>
    /// Button index i is read as the WeaponsSubTypes value i, so the array order must match the
    /// enum.
    /// </summary>
    public Button[] ButtonsWeapon; // index = (int)WeaponsSubTypes
    WeaponController weaponControl;

    void Awake()
    {
        for (int i = 0; i < ButtonsWeapon.Length; i++)
        {
            // Each iteration gets its own local, so every lambda keeps its own category instead of
            // the final loop value.
            WeaponsSubTypes subType = (WeaponsSubTypes)i;
            ButtonsWeapon[i].onClick.AddListener(() => OnClickWeapon(subType));
        }
    }

    public void Init(WeaponController weapon)
    {
        weaponControl = weapon;
    }

    void OnClickWeapon(WeaponsSubTypes subType)
    {
        // Selection goes through PlayerController.I, not the controller passed to Init.
        PlayerController.I.ControlWeapon.ChooseWeapon(subType);
        Active(false);
    }

    public void OnUpdateUIPanelChooseWeaponInPause()
    {
        PropertiesWeapon pw = null;
        for (int i = 0; i < ButtonsWeapon.Length; i++)
        {
            WeaponsSubTypes subType = (WeaponsSubTypes)i;
            // FISTS is always clickable. Every other category asks the weapon data whether it is
            // available.
            ButtonsWeapon[i].interactable = subType == WeaponsSubTypes.FISTS || weaponControl.data.CheckAvailableWeapon(subType, ref pw);
        }
    }
}
