//Indexes ControllerShop.statusMessage[].
public enum StatusModelShop
{
    /// <summary>
    /// The values are array indexes counting from 0, so reordering them shifts every message.
    /// </summary>
    Unavailable,
    CanBuy,
    Bought,
    NoEnoughMoney,
    NoCanBuyForCurrency
}
