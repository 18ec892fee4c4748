/*
 * Runs a clothing shop. ShopCloth prices an item per currency and reports its status; on purchase
 * it equips the item and adds it to the house wardrobe. ShopClothCategory fills its ID and name
 * from static clothing data, and ControllerShopClothes sets the shop messages and registers under
 * CLOTHES_SHOP. Ownership is read back from ClothesController, so a cloth already owned reports
 * Bought and cannot be bought again.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShopCloth : ClothModel, IShopModel
{
    public int PriceMoney;
    public int PriceGems;

    public int GetPrice(CurrencyType Currency)
    {
        return Currency == CurrencyType.MONEY ? PriceMoney : PriceGems;
    }

    public bool Buy(CurrencyType Currency)
    {
        // Money is deducted before the cloth is added to the player and to the house list. A
        // non-MONEY currency never reaches this branch.
        if (GetStatus(Currency) == StatusModelShop.CanBuy)
        {
            if (Currency == CurrencyType.MONEY)
                PlayerController.I.ControlMoney.Money -= PriceMoney;
            ClothesController.I.AddClothesAndSetInSlot(this.Type);
            ControllerHouse.I.Clothes.AddItem(this.Type);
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
        return Currency == CurrencyType.MONEY ? (PlayerController.I.ControlMoney.Money >= PriceMoney ? StatusModelShop.CanBuy : StatusModelShop.NoEnoughMoney) : StatusModelShop.NoCanBuyForCurrency;
    }

    public bool IsBought()
    {
        // Ownership is kept in ClothesController, not in this object.
        return ClothesController.I.GetClothStatus(this.Type);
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
public class ShopClothCategory : TemplateCategory<ShopCloth>
{
    #region Param

    public ClothesSubTypes Category;

    #endregion

    #region Interface

    public override void Init()
    {
        // The Category enum value serves as the key into the static clothing data. Every model
        // then runs Init, from last to first.
        IdentifierClass tempClass = StaticDataObjects.Clothes.GetData((int)Category);
        ID = tempClass.ID;
        Name = tempClass.Name;
        for (int i = this.Models.Count - 1; i >= 0; --i)
            this.Models[i].Init();
    }

    #endregion
}




//УПРАВЛЕНИЕ МАГАЗИНОМ С ОДЕЖДОЙ
public sealed class ControllerShopClothes : ControllerShop<ShopClothCategory, ShopCloth>
{
    #region Inherited

    protected override void Init()
    {
        base.Type = ShopType.CLOTHES;
        base.WelcomeMessage = (StaticData.RUL ? "你想进服装店吗?" : "你想进服装店吗?");
        base.statusMessage = new string[] { (StaticData.RUL ? "不可用" : "不可用"), string.Empty, (StaticData.RUL ? "购买" : "购买"), string.Empty };
        ControllerGoToBuilding.I.RegistryController(ObjectType.CLOTHES_SHOP, this);
    }

    public ShopCloth SelectModelByType(ClothesSubTypes subType, ClothKinds type)
    {
        // Both enums are cast to int to select the category and the item within it.
        return SelectItem((int)subType, (int)type);
    }

    #endregion
}
