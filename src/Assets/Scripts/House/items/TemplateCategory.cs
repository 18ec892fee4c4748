/*
 * DataCategory is a flat snapshot of one category and its item IDs; TemplateCategory holds the
 * serialized models and flags.
 */
using System.Collections.Generic;

public class DataCategory
{
    public string Name;
    public int ID;
    public int[] Types;
    public bool Available;
}
[System.Serializable]
public abstract class TemplateCategory<T> : IdentifierClass
{
    public int Available;
    public int Visible;
    public List<T> Models;
    public abstract void Init();
    
}
