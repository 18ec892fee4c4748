//Mode of the UIShopAndHousePanel window.
public enum MyObjectType
{
    SHOP,
    HOUSE
}
