/*
 * Runs a car shop. ShopCar prices a car per currency and reports its status, ShopCarCategory fills
 * its ID and name from static car data, and ControllerShopCars spawns a bought car and seats the
 * player in it. A purchase checks the status, then calls ControllerShopCars.I.Buy, and only then
 * takes the money, so Awake must already have set I. Only the MONEY currency can reach CanBuy.
 */
using UnityEngine;

[System.Serializable]
public class ShopCar : CarModel, IShopModel
{
    public int PriceMoney;
    public int PriceGems;

    public int GetPrice(CurrencyType Currency)
    {
        // Any currency other than MONEY yields the gem price.
        return Currency == CurrencyType.MONEY ? PriceMoney : PriceGems;
    }

    public bool Buy(CurrencyType Currency)
    {
        // Because of the &&, the car is spawned only when the status is CanBuy, and money is
        // deducted only if spawning succeeded.
        if (GetStatus(Currency) == StatusModelShop.CanBuy && ControllerShopCars.I.Buy(1, this.Type))
        {
            if (Currency == CurrencyType.MONEY)
                PlayerController.I.ControlMoney.Money -= PriceMoney;
            return true;
        }
        return false;
    }

    public StatusModelShop GetStatus(CurrencyType Currency)
    {
        if (this.Available == 0)
            return StatusModelShop.Unavailable;
        if (IsBought())
            return StatusModelShop.Bought;
        // For example, Money 500 against PriceMoney 800 gives NoEnoughMoney. Any non-MONEY
        // currency gives NoCanBuyForCurrency.
        return Currency == CurrencyType.MONEY ? (PlayerController.I.ControlMoney.Money >= PriceMoney ? StatusModelShop.CanBuy : StatusModelShop.NoEnoughMoney) : StatusModelShop.NoCanBuyForCurrency;
    }

    /// <summary>
    /// Always false, so a car never reports Bought and can be bought again.
    /// </summary>
    public bool IsBought()
    {
        return false;
    }

    #region Interface
    Model IShopModel.GetModel
    {
        get { return this.GetModel; }
    }
    #endregion
}

//КАТЕГОРИИ
[System.Serializable]
public class ShopCarCategory : TemplateCategory<ShopCar>
{
    #region Param

    public CategoryCar Category;

    #endregion

    #region Interface

    public override void Init()
    {
        // The Category enum value serves as the lookup key into the static car data.
        IdentifierClass tempClass = StaticDataObjects.Cars.GetData((int)Category);
        ID = tempClass.ID;
        Name = tempClass.Name;
        for (int i = this.Models.Count - 1; i >= 0; --i)
            this.Models[i].Init();
    }

    #endregion
}




//УПРАВЛЕНИЕ МАГАЗИНОМ
public sealed class ControllerShopCars : ControllerShop<ShopCarCategory, ShopCar>
{
    #region Param

    public InteractiveCarsStore InteractiveCarsStore;

    #endregion

    #region Instance

    public static ControllerShopCars I;

    void Awake()
    {
        I = this;
    }

    #endregion

    #region Interface

    /// <summary>
    /// Returns false and leaves the player untouched when no car is created in the zone or the car
    /// lacks AboutCar. Otherwise it seats the player in the car and hides the shop UI.
    /// </summary>
    public bool Buy(int ID, CarsKinds type)
    {
        GameObject car = this.InteractiveCarsStore.CreateCarInZone(ID, type);
        if (car == null)
            return false;

        AboutCar aboutCar = car.GetComponent<AboutCar>();
        if (aboutCar == null)
            return false;

        PlayerController.I.CarControl.ForceSeatInVehicle(aboutCar);
        UI.Active(false);

        return true;
    }

    #endregion

    #region Inherited

    protected override void Init()
    {
        base.Type = ShopType.CARS;
        base.WelcomeMessage = (StaticData.RUL ? "你想进入汽车商店吗?" : "你想进入汽车商店吗?");
        base.statusMessage = new string[] { (StaticData.RUL ? "不可用" : "不可用"), string.Empty, (StaticData.RUL ? "购买" : "购买"), string.Empty };
        // Registers under CARS_SHOP so the building controller can reach this shop.
        ControllerGoToBuilding.I.RegistryController(ObjectType.CARS_SHOP, this);
    }

    public ShopCar SelectModelByType(CategoryCar subType, CarsKinds type)
    {
        return SelectItem((int)subType, (int)type);
    }

    #endregion
}
