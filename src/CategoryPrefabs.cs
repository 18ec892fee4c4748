/*
 * Looks up a prefab by item ID in the Prefabs table and loads it from Resources on demand, keeping
 * it in a dictionary only when its entry asks for caching.
 */
using System.Collections.Generic;
using UnityEngine;

//Prefabs of one kind (game, model, wreck) of a catalogue, loaded from Resources by item ID.
public class CategoryPrefabs
{
    public PrefabInfo[] Prefabs;
    private Dictionary<int, GameObject> cached;

    public CategoryPrefabs(int count)
    {
        Prefabs = new PrefabInfo[count];
        cached = new Dictionary<int, GameObject>(count);
    }

    public GameObject Get(int id)
    {
        GameObject prefab;
        if (cached.TryGetValue(id, out prefab) && prefab != null) return prefab;

        // Scanning backwards, a duplicate ID resolves to its last entry; an unknown ID returns
        // null.
        for (int i = Prefabs.Length - 1; i >= 0; i--)
        {
            PrefabInfo info = Prefabs[i];
            if (info == null || info.ID != id) continue;

            prefab = Resources.Load<GameObject>(info.Path);
            if (info.Cache) cached[id] = prefab;
            return prefab;
        }
        return null;
    }
}

public class PrefabInfo
{
    public int ID;
    public string Path;
    public bool Cache;
}
