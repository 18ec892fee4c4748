/*
 * Keeps a list of inactive copies for each prefab. Spawn reuses the newest recycled copy of the
 * prefab or instantiates a new one, recording which prefab it came from. Recycle deactivates such
 * a copy and returns it to that prefab's list, and it destroys any object that Spawn did not make.
 */
using System.Collections.Generic;
using UnityEngine;

// simple pool: recycled copies are kept inactive and reused by Spawn of the same prefab
public static class PoolEx
{
    static Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
    static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject obj = null;
        List<GameObject> list;
        if (pooled.TryGetValue(prefab, out list))
        {
            // Entries destroyed while pooled compare equal to null, so they are dropped until a
            // live copy is found or the list is empty.
            while (obj == null && list.Count > 0)
            {
                obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }
        if (obj == null)
        {
            obj = Object.Instantiate(prefab);
            prefabOf[obj] = prefab;
        }
        Transform t = obj.transform;
        // Position and rotation are applied as local values under parent.
        t.SetParent(parent, false);
        t.localPosition = position;
        t.localRotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle(this Transform obj)
    {
        GameObject go = obj.gameObject;
        GameObject prefab;
        if (!prefabOf.TryGetValue(go, out prefab))
        {
            Object.Destroy(go);
            return;
        }
        go.SetActive(false);
        List<GameObject> list;
        if (!pooled.TryGetValue(prefab, out list))
            pooled[prefab] = list = new List<GameObject>();
        list.Add(go);
    }
}
