/// <summary>
/// Finds a shop item by category and id, and gives the message text for a status.
/// </summary>
public interface IStore
{
    IShopModel GetShopModel(int category, int id);
    string StatusMessage(StatusModelShop status);
}
