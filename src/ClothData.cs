//ClothData:
public class ClothData : TemplateData<ClothInfo>
{
    public ClothData(int id, ClothInfo maxStats, ClothInfo[] items) { Init(id, maxStats, items); }


    /// <summary>
    /// Clothes have no stats to show, so this returns an empty array.
    /// </summary>
    public override Stats[] ViewStats(ClothInfo info) { return new Stats[0]; }
}
