/*
 * Pools checkpoint arrow UI elements in a free list and a used list. Get reuses the first free
 * arrow or instantiates the CheckPointArrow prefab under ParentArrows at Scale. It then activates
 * the arrow and records it as used. Return hides an arrow and moves it back to the free list.
 * Disabling hides every used arrow, and destroying the component destroys the arrows in both
 * lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MiniPullCheckArrow : MonoBehaviour
{
    [SerializeField] private RectTransform ParentArrows;
    [SerializeField] private Vector3 Scale = Vector3.one;
    private List<RectTransform> pullFreeArrows = new List<RectTransform>();
    private List<RectTransform> pullUsedArrows = new List<RectTransform>();

    public RectTransform Get()
    {
        RectTransform result;
        if (pullFreeArrows.Count == 0)
        {
            GameObject go = Instantiate(PrefabsData.Get("CheckPointArrow"));
            result = go.GetComponent<RectTransform>();
            result.SetParent(ParentArrows);
            result.localScale = Scale;
        }
        else
        {
            result = pullFreeArrows[0];
            // Taking index 0 shifts the rest of the list down by one.
            pullFreeArrows.RemoveAt(0);
        }
        result.gameObject.SetActive(true);
        pullUsedArrows.Add(result);
        return result;
    }

    public void Return(RectTransform rt)
    {
        rt.gameObject.SetActive(false);
        // List.Remove returns false without error when the arrow isn't in the used list, and the
        // arrow is still added to the free list.
        pullUsedArrows.Remove(rt);
        pullFreeArrows.Add(rt);
    }

    public void ActivityUsedArrows(bool state)
    {
        foreach (RectTransform rt in pullUsedArrows)
        {
            // Unity's null check also skips arrows whose objects were destroyed elsewhere.
            if (rt != null)
            {
                rt.gameObject.SetActive(state);
            }
        }
    }

    public void ClearAll()
    {
        for (int i = 0; i < pullUsedArrows.Count; i++)
        {
            if (pullUsedArrows[i] != null)
            {
                Destroy(pullUsedArrows[i].gameObject);
            }
        }
        for (int i = 0; i < pullFreeArrows.Count; i++)
        {
            if (pullFreeArrows[i] != null)
            {
                Destroy(pullFreeArrows[i].gameObject);
            }
        }
        // Both lists are cleared after destruction, so later Get calls instantiate fresh arrows.
        pullUsedArrows.Clear();
        pullFreeArrows.Clear();
    }

    void OnDisable()
    {
        ActivityUsedArrows(false);
    }

    void OnDestroy()
    {
        ClearAll();
    }
}
