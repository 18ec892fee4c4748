/// <summary>
/// One item for sale, with its price, status and purchase for each currency.
/// </summary>
public interface IShopModel
{
    Model GetModel { get; }
    int GetPrice(CurrencyType Currency);
    StatusModelShop GetStatus(CurrencyType Currency);
    bool Buy(CurrencyType Currency);
}
