/*
 * Builds the clothing table from one head category whose four items are copied into the item list.
 * It then registers their game and model prefab paths under kinds 0 and 1, both uncached.
 */
using UnityEngine;

public class ClothStaticData : TemplateStaticData<ClothInfo, ClothData>
{
    protected override void Init(out System.Collections.Generic.List<ClothInfo> itemsList, out System.Collections.Generic.List<ClothData> categoryList)
    {
        itemsList = new System.Collections.Generic.List<ClothInfo>(4);
        categoryList = new System.Collections.Generic.List<ClothData>(3);

        //ClothData:
        ClothData data;

        //Head:
        const ClothesSlotType headType = ClothesSlotType.HEAD;
        // Item IDs do not follow list order. Lookups by ID are unaffected, but prefab entries
        // follow list order: the third entry has ID 3 and path Clothes/Game/Head/ plus its name.
        data = new ClothData(1, new ClothInfo(headType), new ClothInfo[]
        {
            new ClothInfo(headType, 0) { Name = "Jason D" },
            new ClothInfo(headType, 1) { Name = "Wild Tiger" },
            new ClothInfo(headType, 3) { Name = "Panda" },
            new ClothInfo(headType, 2) { Name = "Grin" }
        }) { Name = !StaticData.RUL ? "面具" : "Маски" };

        categoryList.Add(data);
        itemsList.AddRange(data.Items);

        //Init Prefabs:
        InitPrefabs(0, itemsList, "Clothes/Game/Head/", false);
        InitPrefabs(1, itemsList, "Clothes/Models/Head/", false);
    }


    /// <summary>
    /// Finds the item by kind, then its category through the item's Type, and asks that category
    /// for the stats.
    /// </summary>
    public Stats[] ViewStats(ClothKinds elem)
    {
        ClothInfo info = GetInfo((int)elem);

        return GetData(info.Type).ViewStats(info);
    }
}
