//WeaponInformation:

public class WeaponInfo : IdentifierClass
{
    public int MaxCountAmmoInCage, MaxCountAmmo;
    public float ReloadTime, BetweenShots;

    public int DamageInOther, DamageInBody;
    public float MaxDistance;

    /// <summary>
    /// Arguments map in order to magazine size, total ammo, other damage, body damage, reload time,
    /// time between shots and distance. ID and Type start at int.MinValue until an initializer sets
    /// them.
    /// </summary>
    public WeaponInfo(int cage, int ammo, int dmgO, int dmgB, float reload, float time, float dist)
    {
        ID = int.MinValue;
        Type = int.MinValue;
        Name = string.Empty;

        MaxCountAmmoInCage = cage;
        MaxCountAmmo = ammo;
        MaxDistance = dist;
        DamageInOther = dmgO;
        DamageInBody = dmgB;
        ReloadTime = reload;
        BetweenShots = time;
    }
}
