//Indexes SpriteData.Shops[].
public enum ShopType
{
    CARS,
    CLOTHES,
    WEAPONS
}
