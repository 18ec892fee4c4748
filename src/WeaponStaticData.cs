/*
 * Builds the weapon table from four categories with IDs 2 to 5. Each category holds one weapon,
 * and all are rated against one shared maximum record. The items of each category are appended to
 * the item list. Prefab paths are registered as kind 0 for game objects, uncached, and kind 1 for
 * models, cached.
 */
using UnityEngine;

public class WeaponStaticData : TemplateStaticData<WeaponInfo, WeaponData>
{
    protected override void Init(out System.Collections.Generic.List<WeaponInfo> itemsList, out System.Collections.Generic.List<WeaponData> categoryList)
    {
        itemsList = new System.Collections.Generic.List<WeaponInfo>(6);
        categoryList = new System.Collections.Generic.List<WeaponData>(9);

        //Stats:
        WeaponInfo maxstats = new WeaponInfo(30, 2000, 100, 100, 5.0f, 1.0f, 200.0f);
        // Labels and category names use the language picked by StaticData.RUL. StatsName must be
        // set before any WeaponData.ViewStats call.
        WeaponData.StatsName = new string[] { !StaticData.RUL ? "伤害" : "Урон", !StaticData.RUL ? "射距" : "Дальность", !StaticData.RUL ? "弹药" : "Патроны" };

        //Pistols:
        WeaponData data = new WeaponData(2, maxstats, new WeaponInfo[] { new WeaponInfo(17, 1003, 5, 15, 3.0f, 0.5f, 50.0f) { ID = 0, Name = "Glock" } }) { Name = !StaticData.RUL ? "手枪" : "Пистолеты" };
        // Rated against the shared maximum (magazine 30, body damage 100, distance 200), the
        // pistol entry scores about 0.57, 0.15 and 0.25.
        categoryList.Add(data);
        itemsList.AddRange(data.Items);

        //Shotguns:
        data = new WeaponData(3, maxstats, new WeaponInfo[] { new WeaponInfo(8, 1000, 3, 7, 3.0f, 1.0f, 50.0f) { ID = 2, Name = "Shotgun" } }) { Name = !StaticData.RUL ? "散弹枪" : "Дробовики" };
        categoryList.Add(data);
        itemsList.AddRange(data.Items);
        //Asault rifle:
        data = new WeaponData(4, maxstats, new WeaponInfo[] { new WeaponInfo(30, 1020, 5, 15, 3.0f, 0.05f, 100.0f) { ID = 3, Name = "m4" } }) { Name = !StaticData.RUL ? "突击步枪" : "Винтовки" };
        categoryList.Add(data);
        itemsList.AddRange(data.Items);
        //Snipers:
        data = new WeaponData(5, maxstats, new WeaponInfo[] { new WeaponInfo(5, 1000, 20, 100, 3.0f, 2.0f, 200.0f) { ID = 4, Name = "Carabin" } }) { Name = !StaticData.RUL ? "狙击枪" : "Снайперки" };
        categoryList.Add(data);
        itemsList.AddRange(data.Items);



        //Prefabs:
        InitPrefabs(0, itemsList, "Weapons/Game/", false);
        InitPrefabs(1, itemsList, "Weapons/Models/", true);
    }


    /// <summary>
    /// Finds the weapon by kind, then its category through the weapon's Type, and rates it there.
    /// </summary>
    public Stats[] ViewStats(WeaponsKinds elem)
    {
        WeaponInfo info = GetInfo((int)elem);

        return GetData(info.Type).ViewStats(info);
    }
}
