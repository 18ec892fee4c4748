/*
 * Presents a car kind as a Model, drawing its stats, prefab variant 0 and identity from the
 * StaticDataObjects.Cars table.
 */
using UnityEngine;

//Transport:
public class CarModel : Model
{
    public CarsKinds Type;

    public override Stats[] ViewStats() { return StaticDataObjects.Cars.ViewStats(Type); }
    public override GameObject GetObject() { return Object.Instantiate<GameObject>(StaticDataObjects.Cars.GetPrefab((int)Type, 0)); }
    public override string GetCount() { return string.Empty; }

    /// <summary>
    /// Set Type first, because this copies ID, Name and SubType from the table entry for that kind.
    /// </summary>
    public override void Init()
    {
        IdentifierClass info = StaticDataObjects.Cars.GetInfo((int)Type);
        ID = info.ID;
        Name = info.Name;
        SubType = info.Type;
    }
}
