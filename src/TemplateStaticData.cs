/*
 * Generic lookup table for item records T grouped into category records T2, plus prefab lists per
 * kind. The constructor calls the subclass Init, which fills both lists and registers prefab paths
 * through InitPrefabs; the lists are then frozen into arrays. GetInfo and GetData search those
 * arrays by ID and keep the last hit for each array.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TemplateStaticData<T, T2> where T : IdentifierClass where T2 : IdentifierClass
{
    /// <summary>
    /// Keyed by prefab kind; the subclasses register kinds 0 and 1.
    /// </summary>
    private Dictionary<int, CategoryPrefabs> PrefabsData;
    private T2[] Categories;
    private T[] AllItems;
    private T cacheInfo;
    private T2 cacheData;

    protected abstract void Init(out List<T> itemsList, out List<T2> categoryList);
    public TemplateStaticData()
    {
        PrefabsData = new Dictionary<int, CategoryPrefabs>(2);

        Init(out List<T> items, out List<T2> categories);
        Categories = categories.ToArray();
        AllItems = items.ToArray();
    }

    public T GetInfo(int ID)
    {
        Get(ID, AllItems, ref cacheInfo);
        return cacheInfo;
    }

    public T2 GetData(int ID)
    {
        Get(ID, Categories, ref cacheData);
        return cacheData;
    }

    /// <summary>
    /// A kind that was never registered makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public GameObject GetPrefab(int elem, int typePrefab) { return PrefabsData[typePrefab].Get(elem); }

    void Get<T3>(int ID, T3[] array, ref T3 cache) where T3 : IdentifierClass
    {
        // Asking again for the cached ID skips the scan. The scan runs from the end, so a
        // duplicate ID resolves to the later entry, and a miss stores and returns null.
        if (cache != null && cache.ID == ID) return;

        for (int i = array.Length - 1; i >= 0; i--)
        {
            if (array[i].ID == ID)
            {
                cache = array[i];
                return;
            }
        }
        cache = null;
    }

    /// <summary>
    /// Each path is path plus the item name. Calling again with the same type replaces the earlier
    /// set.
    /// </summary>
    protected void InitPrefabs(int type, List<T> list, string path, bool cache)
    {
        CategoryPrefabs categoryPrefabs = new CategoryPrefabs(list.Count);

        for (int i = 0; i < categoryPrefabs.Prefabs.Length; i++)
        {
            T info = list[i];
            categoryPrefabs.Prefabs[i] = new PrefabInfo() { ID = info.ID, Path = path + info.Name, Cache = cache };
        }

        if (PrefabsData.ContainsKey(type)) PrefabsData[type] = categoryPrefabs;
        else PrefabsData.Add(type, categoryPrefabs);
    }
}
