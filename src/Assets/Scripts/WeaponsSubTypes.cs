// Weapon categories: the int is the category ID of WeaponStaticData; choosing by turns runs over 9 values (% 9)
public enum WeaponsSubTypes
{
    FISTS = 0,
    MELEE = 1,
    PISTOLS = 2,
    SHOTGUNS = 3,
    RIFLES = 4,
    SNIPER_RIFLES = 5,
    GRENADES = 6
}
