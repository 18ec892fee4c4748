//Identifier of a catalogue element: ID, category (Type) and name.
[System.Serializable]
public class IdentifierClass
{
    /// <summary>
    /// In SaveVehicleInfo this holds the vehicle type ID, with the category in a separate field.
    /// </summary>
    public int ID;
    public int Type;
    public string Name;
}
