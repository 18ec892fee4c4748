/*
 * Shop controller built on the category lookup. It exposes visible categories and items to the
 * shop panel, opens that panel on itself through ActiveByID, and maps purchase statuses to
 * strings. Start initialises every category before the subclass Init; statusMessage needs an entry
 * for each StatusModelShop value before StatusMessage is called.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class ControllerShop<T, T2> : ControllerSelection<T, T2>, IStore, IBuildingInteractive
    where T : TemplateCategory<T2>
    where T2 : Model, IShopModel
{
    public UIShopAndHousePanel UI;
    protected string[] statusMessage; //строковые сообщения для статусов покупки предмета магазина.
    protected int currentID;
    
    protected abstract void Init();

    public ShopType Type { get; set; }
    public Sprite Icon
    {
        // Indexes the Shops array by the numeric value of Type, so that array has to follow the
        // ShopType order.
        get { return SpriteData.I.Shops[(int) Type]; }
    }
    public override DataCategory[] GetCategories()
    {
        List<T2> items;
        T category;
        T2 item;
        DataCategory tmpData;

        // Two passes: first count the visible categories to size the array, then fill it.
        int n = 0;
        for (int i = categories.Count - 1; i >= 0; i--)
        {
            if (categories[i].Visible == 1) n++;
        }
        DataCategory[] cat = new DataCategory[n];


        // Filling from index n-1 downward while scanning from the end keeps the stored order:
        // categories A (hidden), B, C give [B, C].
        int index = n - 1, index2;
        for (int i = categories.Count - 1; i >= 0; i--)
        {
            category = categories[i];
            if (category.Visible != 1) continue;
            
            tmpData = new DataCategory
            {
                Name = category.Name,
                ID = category.ID,
                Available = category.Available == 1
            };
            
            int j, k = 0;
            items = category.Models;
            for (j = items.Count - 1; j >= 0; j--)
            {
                if (items[j].Visible == 1) k++;
            }
            // Item IDs are gathered the same way, so Types lists only visible models, in their
            // stored order.
            tmpData.Types = new int[k];

            for (j = items.Count - 1, index2 = k - 1; j >= 0; j--)
            {
                item = items[j];
                if (item.Visible != 1) continue;
                tmpData.Types[index2--] = item.ID;
            }
            cat[index--] = tmpData;
        }

        return cat;
    }

    public string WelcomeMessage { get; set; }

    public void ActiveByID(int ID)
    {
        currentID = ID;
        // The controller passes itself both as the selector and as the store.
        UI.SetStore(this, this);
    }

    public IShopModel GetShopModel(int category, int id)
    {
        return SelectItem(category, id);
    }

    public string StatusMessage(StatusModelShop status)
    {
        return statusMessage[(int) status];
    }

    private void Start()
    {
        for (int i = categories.Count-1; i >=0; i--)
        {
            categories[i].Init();
        }
        Init();
    }
}
