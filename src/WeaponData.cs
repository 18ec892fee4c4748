//WeaponData:
public class WeaponData : TemplateData<WeaponInfo>
{
    /// <summary>
    /// Labels for the three stats, filled by WeaponStaticData during its Init.
    /// </summary>
    public static string[] StatsName;

    public WeaponData(int ID, WeaponInfo maxStats, WeaponInfo[] items) { Init(ID, maxStats, items);}


    /// <summary>
    /// Each stat is the item value divided by the category maximum, or 0 when that maximum is not
    /// positive. The float casts avoid integer division, so body damage 15 over 100 gives 0.15
    /// instead of 0.
    /// </summary>
    public override Stats[] ViewStats(WeaponInfo info)
    {
        Stats[] stats = new Stats[3];

        stats[0] = new Stats() { Name = StatsName[0], Value = MaxStats.DamageInBody <= 0 ? 0f : (float)info.DamageInBody / MaxStats.DamageInBody };
        stats[1] = new Stats() { Name = StatsName[1], Value = MaxStats.MaxDistance <= 0 ? 0f : info.MaxDistance / MaxStats.MaxDistance };
        stats[2] = new Stats() { Name = StatsName[2], Value = MaxStats.MaxCountAmmoInCage <= 0 ? 0f : (float)info.MaxCountAmmoInCage / MaxStats.MaxCountAmmoInCage };
        return stats;
    }
}
