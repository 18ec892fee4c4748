/*
 * Abstract serializable base for items: name, ID, SubType, and Available and Visible flags that
 * other code treats as on only when 1. GetModel returns the instance itself.
 */
using UnityEngine;

[System.Serializable]
public abstract class Model
{
    [HideInInspector]
    public string Name;
    [HideInInspector]
    public int ID;
    [HideInInspector]
    public int SubType;
    public byte Available;
    public byte Visible;

    public abstract void Init();
    public abstract GameObject GetObject();
    public abstract Stats[] ViewStats();
    public abstract string GetCount();
    
    public Model GetModel
    {
        get { return this; }
    }
}
