//Mode of the SetUIShopNhouse window.
public enum MyObjectType
{
    SHOP,
    HOUSE
}
