//ClothInformation:
public class ClothInfo : IdentifierClass
{
    public ClothesSlotType SlotType = ClothesSlotType.BODY;

    /// <summary>
    /// ID defaults to int.MinValue and Type is always int.MinValue, so SlotType and ID are the only
    /// values set here.
    /// </summary>
    public ClothInfo(ClothesSlotType slotType, int id = int.MinValue)
    {
        ID = id;
        Type = int.MinValue;
        SlotType = slotType;
    }
}
