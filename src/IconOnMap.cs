/*
 * Wraps one minimap icon: Init instantiates the IconMiniMap prefab and sets its Image sprite,
 * after which the other members show, hide, reparent and move it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IconOnMap
{
    RectTransform Icon;
    GameObject thisGO;

    public void Show()
    {
        if (!thisGO.activeSelf)
        {
            thisGO.SetActive(true);
        }
    }

    public void Hide()
    {
        if (thisGO.activeSelf)
        {
            thisGO.SetActive(false);
        }
    }

    public GameObject GetGO()
    {
        return thisGO;
    }

    public void SetParent(RectTransform parent)
    {
        Icon.SetParent(parent);
        // SetParent keeps the world scale by default, so localScale is reset to one to follow the
        // new parent's scale instead.
        Icon.localScale = Vector3.one;
    }

    public Vector3 Position
    {
        get { return Icon.position; }
        set { Icon.position = value; }
    }

    public Vector3 Rotation
    {
        get { return Icon.eulerAngles; }
        set { Icon.eulerAngles = value; }
    }

    public void Init(Sprite sprite)
    {
        thisGO = UnityEngine.Object.Instantiate(PrefabsData.Get("IconMiniMap"));
        Icon = thisGO.GetComponent<RectTransform>();

        Icon.GetComponent<Image>().sprite = sprite;
    }
}
