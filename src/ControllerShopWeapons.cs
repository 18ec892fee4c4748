/*
 * Runs a weapon shop where each purchase adds a batch of ammo. ShopWeapon prices the weapon and
 * checks its status; on purchase it adds AddCountAmmo rounds and records the weapon in the house
 * list. A weapon reports Bought only while its ammo is full, so it can be bought again and again
 * until then. ShopWeaponCategory and ControllerShopWeapons set the category data, the messages and
 * the WEAPON_SHOP registration.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShopWeapon : WeaponModel, IShopModel
{
    /// <summary>
    /// Number of rounds added to the player's stock per purchase.
    /// </summary>
    public int AddCountAmmo;
    public int PriceMoney;
    public int PriceGems;

    public int GetPrice(CurrencyType Currency)
    {
        return Currency == CurrencyType.MONEY ? PriceMoney : PriceGems;
    }

    public bool Buy(CurrencyType Currency)
    {
        if (GetStatus(Currency) == StatusModelShop.CanBuy)
        {
            if (Currency == CurrencyType.MONEY)
                PlayerController.I.ControlMoney.Money -= PriceMoney;
            // Ammo is added first, and then the house list records the weapon type.
            PlayerController.I.ControlWeapon.AddWeaponAmmo(this.Type, this.AddCountAmmo);
            ControllerHouse.I.Weapons.AddItem(this.Type);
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
        // Full ammo counts as bought. A weapon with full ammo reports Bought, and once some ammo
        // is spent it reports CanBuy or NoEnoughMoney again.
        return PlayerController.I.ControlWeapon.IsFullAmmo(this.Type);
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
public class ShopWeaponCategory : TemplateCategory<ShopWeapon>
{
    #region Param

    public WeaponsSubTypes Category;

    #endregion

    #region Interface

    public override void Init()
    {
        IdentifierClass tempClass = StaticDataObjects.Weapons.GetData((int)Category);
        ID = tempClass.ID;
        Name = tempClass.Name;
        for (int i = this.Models.Count - 1; i >= 0; --i)
            this.Models[i].Init();
    }

    #endregion
}




//УПРАВЛЕНИЕ МАГАЗИНОМ
public sealed class ControllerShopWeapons : ControllerShop<ShopWeaponCategory, ShopWeapon>
{
    #region Inherited

    protected override void Init()
    {
        base.Type = ShopType.WEAPONS;
        base.WelcomeMessage = (StaticData.RUL ? "你想进入武器商店吗?" : "你想进入武器商店吗?");
        base.statusMessage = new string[] { (StaticData.RUL ? "不可用" : "不可用"), string.Empty, (StaticData.RUL ? "限制" : "限制"), string.Empty };
         ControllerGoToBuilding.I.RegistryController(ObjectType.WEAPON_SHOP, this);
    }

    public ShopWeapon SelectModelByType(WeaponsSubTypes subType, WeaponsKinds type)
    {
        // Both enums are cast to int to select the category and the item within it.
        return SelectItem((int)subType, (int)type);
    }

    #endregion
}
