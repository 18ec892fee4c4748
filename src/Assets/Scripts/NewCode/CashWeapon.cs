/*
 * A pickup that accepts whatever TriggerZone.ConditionsEnterPlayerOrPlayerCar allows. On entry it
 * stops burning, adds its positive ammo of TypeWeapon to the player's weapons and destroys itself.
 */
using UnityEngine;

public class WeaponCash : DropObject
{
    public WeaponsKinds TypeWeapon;
    public int ammo;
    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return TriggerZone.ConditionsEnterPlayerOrPlayerCar(sender);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        Burn(false);
        if (ammo > 0)
        {
            PlayerController.I.ControlWeapon.AddWeaponAmmo(TypeWeapon, ammo);
        }
        Destroy(gameObject);
    }
}
