// Weapon kinds: the int is the item ID of WeaponStaticData and the index in PD.CountAmmoWeapons
public enum WeaponsKinds
{
    DefaultPistol = 0,
    RifleM16 = 3
}
