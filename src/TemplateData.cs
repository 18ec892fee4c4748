//Catalogue category: its items and the maximum stats they are measured by.
public abstract class TemplateData<T> : IdentifierClass where T : IdentifierClass
{
    public T MaxStats;
    public T[] Items;

    /// <summary>
    /// Stamps every item's Type with this category's id. items must not be null, and the array is
    /// kept as the same reference.
    /// </summary>
    protected void Init(int id, T maxStats, T[] items)
    {
        ID = id;
        MaxStats = maxStats;
        Items = items;
        for (int i = 0; i < items.Length; i++)
            items[i].Type = id;
    }

    public abstract Stats[] ViewStats(T info);
}
