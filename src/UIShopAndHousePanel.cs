/*
 * Drives one panel that browses categories and items in either shop or house mode. SetStore or
 * SetHouse first calls SetTypeObject, which shows the matching header and buttons and points
 * SetItem at SetShopItem or SetHouseItem. SetSelection then loads the category snapshot from the
 * selector and opens the first available category. Category and previous/next buttons change the
 * indices and call SetItem, which fetches the model, fills name, lock, count and stats, and hands
 * a new object to ViewModel for ItemViewCamera to render into a RawImage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIShopAndHousePanel : PanelElementUI
{
    [Serializable]
    public class WindowItems
    {
        public UIPointerDownUpElements PrevNextButtons;
        public ItemsInfo InfoItems;
        public PropertyItems Property;
        public Text Count;

        public void Init(Action<int, bool> PrevNextCallback)
        {
            // Adds the handler to the buttons' Callback event; Awake is the only caller here.
            PrevNextButtons.Callback += PrevNextCallback;
        }

        public void Set(Model item, int ind, int count)
        {
            // An item shows as locked whenever Available is anything but 1.
            InfoItems.Set(item.Name, item.Available != 1, item.GetCount());
            Property.Set(item.ViewStats());

            SetCount(ind, count);
        }

        public void SetCount(int current, int count)
        {
            // Fewer than two items blanks the counter; otherwise the zero-based index is shown
            // one-based, so index 0 of 5 reads 1/5.
            if (count < 2)
            {
                Count.text = string.Empty;
                return;
            }
            Count.text = (current + 1) +"/"+ count;
        }

        [Serializable]
        public class PropertyItems
        {
            public PropertyStats[] stats;

            public void Set(Stats[] local_stats)
            {
                // A null stats array is treated as empty, which hides every slot.
                if (local_stats == null) local_stats = new Stats[0];
                for (int i = 0; i < stats.Length; i++)
                {
                    // Each slot takes the stat at the same index. Slots past the end of the data,
                    // or whose stat has no name, are hidden: 4 slots with 2 named stats hide slots
                    // 2 and 3. Stats beyond the slot count are not shown.
                    if (i < local_stats.Length && !string.IsNullOrEmpty(local_stats[i].Name))
                    {
                        stats[i].Set(local_stats[i]);
                    }
                    else
                    {
                        stats[i].Active(false);
                    }
                }
            }

            [Serializable]
            public class PropertyStats
            {
                public Text Name;
                public Slider Slider;

                public void Set(Stats _stats)
                {
                    Name.text = _stats.Name;
                    Slider.value = _stats.Value;
                    Active(true);
                }

                public void Active(bool status)
                {
                    // State is compared first so only real changes are applied; the slider's whole
                    // object is toggled, but only the label component.
                    GameObject tmp = Slider.gameObject;
                    if (tmp.activeSelf != status)
                    {
                        tmp.SetActive(status);
                    }
                    if (Name.enabled != status)
                    {
                        Name.enabled = status;
                    }
                }
            }
        }

        [Serializable]
        public class ItemsInfo
        {
            public Text Name;
            public Image LockImg;
            public Image IconItem;
            public Text Count;

            public void Set(string _name, bool isLock, string count = "")
            {
                Name.text = _name;
                // The currency icon appears only when a count string is given.
                IconItem.enabled = !string.IsNullOrEmpty(count);
                Count.text = count;
                LockImg.enabled = isLock;
            }
        }
    }

    [Serializable]
    public class WindowCategories
    {
        public SetUIShopContainer[] Categories;
        public UIPointerDownUpElements CategoryButtons;
        public Sprite ActiveCategory;
        public Sprite DeactiveCategory;

        public void Init(Action<int, bool> callback)
        {
            CategoryButtons.Callback += callback;
            for (int i = 0; i < Categories.Length; i++)
            {
                Categories[i].Init(ActiveCategory, DeactiveCategory);
            }
        }

        public void Set(UIDataCategoriesWindow data)
        {
            int i, count = data.Categories.Length;
            // Slots beyond the data are hidden, and categories beyond the slot count are not
            // displayed.
            for (i = 0; i < Categories.Length; i++)
            {
                if (i < count)
                {
                    Categories[i].Set(data.Categories[i]);
                }
                else
                {
                    Categories[i].Active(false);
                }
            }
        }

        public void SetActiveCategory(int activeCategory)
        {
            // An out-of-range index leaves the current highlight untouched.
            if (activeCategory < 0 || activeCategory >= Categories.Length) return;
            for (int i = 0; i < Categories.Length; i++)
            {
                Categories[i].SetActiveSprite(false);
            }
            Categories[activeCategory].SetActiveSprite(true);
        }
    }

    [Serializable]
    public class ShopHeadLine
    {
        public GameObject HeadLinePanel;
        public Text Money;

        public void Active(bool status)
        {
            if (HeadLinePanel.activeSelf != status)
            {
                HeadLinePanel.SetActive(status);
            }
        }

        public void Set(int count)
        {
            Money.text = count.ToString();
        }
    }

    [Serializable]
    public class BuyButtons
    {
        public BuyButton[] Buttons;
        public UIPointerDownUpElements BuyButtonsTrigger;
        public Sprite ActiveSprite;
        public Sprite DeactiveSprite;
        /// <summary>
        /// Receives the index of the released button, which OnClickBuyButton casts to a
        /// CurrencyType.
        /// </summary>
        private Action<int> callback;

        [Serializable]
        public class BuyButton
        {
            public Text PriceText;
            public Image IconCurrency;
            public Text Message;

            public void Active(bool status)
            {
                PriceText.enabled = status;
                IconCurrency.enabled = status;
                Message.enabled = status;
            }

            public void Set(string str, Sprite sprite, bool withIcon)
            {
                // withIcon shows the price text and currency icon; otherwise only the message text
                // is shown.
                PriceText.enabled = withIcon;
                Message.enabled = !withIcon;
                IconCurrency.enabled = withIcon;
                if (withIcon)
                {
                    IconCurrency.sprite = sprite;
                    PriceText.text = str;
                }
                else
                {
                    Message.text = str;
                }
            }
        }

        public void Init(Action<int> call)
        {
            callback = call;
            BuyButtonsTrigger.Callback += OnClickButtonTrigger;
        }

        private void OnClickButtonTrigger(int id, bool status)
        {
            // Events with status true are ignored; only status false forwards the id.
            if (status) return;
            if (callback != null)
            {
                callback(id);
            }
        }

        public void Set(int id, string str, bool active,bool withIcon,Sprite sprite)
        {
            Buttons[id].Set(str, sprite, withIcon);
            // An inactive button gets the deactive sprite and stops being clickable.
            BuyButtonsTrigger.SetTriggerSprite(id, !active ? DeactiveSprite : ActiveSprite);
            BuyButtonsTrigger.ActiveClickable(id, active);
        }

        public void Active(bool status)
        {
            // Only visual 0 of the trigger is toggled, while the texts and icon of every button
            // are toggled.
            BuyButtonsTrigger.ShowVisual(0, status);
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].Active(status);
            }
        }
    }

    [Serializable]
    public class HouseHeadLine
    {
        public GameObject HeadLinePanel;
        public Text[] Names;
        public UIPointerDownUpElements Buttons;
        public Sprite ActiveSprite;
        public Sprite DeactiveSprite;
        private Action<int> callback;

        public void Init(Action<int> call, string[] names)
        {
            Buttons.Callback += OnClickButtons;
            // Labels are filled index by index; names beyond the label count are ignored, and
            // labels beyond the names keep their text.
            for (int i = 0; i < Names.Length; i++)
            {
                if (i < names.Length)
                {
                    Names[i].text = names[i];
                }
            }
            callback = call;
        }

        private void OnClickButtons(int id, bool status)
        {
            if (status) return;
            if (callback != null)
            {
                callback(id);
            }
        }

        public void Active(bool status)
        {
            if (HeadLinePanel.activeSelf != status)
            {
                HeadLinePanel.SetActive(status);
            }
        }

        public void Set(int id)
        {
            // All tabs are reset to the deactive sprite before the tab at id gets the active one.
            Buttons.SetAllTriggerSprite(DeactiveSprite);
            Buttons.SetTriggerSprite(id, ActiveSprite);
        }
    }

    [Serializable]
    public class HouseButtons
    {
        public Text Message;
        public UIPointerDownUpElements ButtonTrigger;
        public Sprite ActiveSprite;
        public Sprite DeactiveSprite;

        private Action callback;

        public void Init(Action call)
        {
            callback = call;
            ButtonTrigger.Callback += OnClickButtonTrigger;
        }

        private void OnClickButtonTrigger(int id, bool status)
        {
            // Like the buy buttons, only status false invokes the callback, here with no argument.
            if (status) return;
            if (callback != null)
            {
                callback();
            }
        }

        public void Set(string str, bool active)
        {
            Message.text = str;
            // A single button at index 0, whose sprite and clickability follow active.
            ButtonTrigger.SetTriggerSprite(0, !active ? DeactiveSprite : ActiveSprite);
            ButtonTrigger.ActiveClickable(0, active);
        }

        public void Active(bool status)
        {
            ButtonTrigger.ShowVisual(0, status);
            Message.enabled = status;
        }
    }

    public WindowItems Items;
    public WindowCategories Categories;
    /// <summary>
    /// Source of categories for the current session, set by SetSelection.
    /// </summary>
    private ISelectionCategoryItems selector;

    /// <summary>
    /// Positions in CategoriesData.Categories and in the current category's Types array.
    /// </summary>
    private int indexCategory, indexItem;
    /// <summary>
    /// countItems stays 0 until a category is opened, which keeps the previous/next handler inert.
    /// </summary>
    private int countCategories, countItems;
    private DataCategory curCat;
    /// <summary>
    /// Reused wrapper whose Categories array is replaced on each SetData.
    /// </summary>
    private UIDataCategoriesWindow CategoriesData = new UIDataCategoriesWindow();
    //===============
    public ShopHeadLine ShopHead;
    public BuyButtons ButtonsStore;
    private IStore storeCntrl;
    private IShopModel shopModel;
    //===============
    public HouseHeadLine HouseHead;
    public HouseButtons ButtonsHouse;
    private IHouseElement houseCntrl;
    private IHouseModel houseModel;
    //===============
    public ViewModel ModelView;
    //-------------
    private Action SetItem;

    [Serializable]
    public class ViewModel
    {
        public RawImage Img;
        private RenderTexture renderTexture;
        private GameObject lastGO;
        public int SizeRT = 256;

        /// <summary>
        /// Every preview object made this session, keyed by model ID, so Clear can destroy them
        /// all; a repeated ID overwrites its entry.
        /// </summary>
        Dictionary<int, GameObject> models = new Dictionary<int, GameObject>(10);

        public void Init()
        {
            // The texture is created once, SizeRT square with a 24-bit depth buffer, and reused;
            // later calls only pass it to the camera again, which ignores a texture it already
            // has.
            if (renderTexture == null)
            {
                renderTexture = new RenderTexture(SizeRT, SizeRT, 24, RenderTextureFormat.Default,
                    RenderTextureReadWrite.Default);

                Img.texture = renderTexture;
            }

            ItemViewCamera.I.SetRenderTexture(renderTexture);
        }

        public void Set(Model item)
        {
            if (lastGO != null)
            {
                // The previous preview object is destroyed before a new one is requested, so one
                // preview exists per item change.
                Destroy(lastGO, 0f);
            }
            lastGO = item.GetObject();
            models[item.ID] = lastGO;
            ItemViewCamera.I.Set(lastGO);
        }

        public void Clear()
        {
            // Unity's overloaded null check skips entries already destroyed, for example by Set.
            if (models.Count == 0) return;
            foreach (var modelsValue in models.Values)
            {
                if (modelsValue != null)
                {
                    Object.Destroy(modelsValue);
                }
            }

            models.Clear();
        }

        public void Active(bool state)
        {
            if (!ItemViewCamera.I.gameObject.IsDestroyed())
            {
                ItemViewCamera.I.Active(state);
            }
            // Turning the view off also destroys every preview object made during the session.
            if (!state)
            {
                Clear();
            }
        }
    }

    public void SetSelection(ISelectionCategoryItems control)
    {
        // Old preview objects are destroyed before the panel is shown and the new selector is
        // loaded.
        ModelView.Clear();
        Active(true);
        selector = control;
        SetData();
    }

    private void SetData()
    {
        // Counts are reset so that, if no category can be opened, previous/next does nothing.
        countCategories = countItems = 0;

        ModelView.Init();
        CategoriesData.Categories = selector.GetCategories();
        countCategories = CategoriesData.Categories.Length;

        Categories.Set(CategoriesData);

        ModelView.Img.enabled = (countCategories > 0);
        // Opens the first available category and keeps the image on; each unavailable category
        // passed turns it off. With [locked, open], index 0 disables the image and index 1 opens
        // and re-enables it; with none available no item is shown.
        for (int i = 0; i < CategoriesData.Categories.Length; i++)
        {
            if (CategoriesData.Categories[i].Available)
            {
                SetCategory(i);
                ModelView.Img.enabled = true;
                break;
            }

            ModelView.Img.enabled = false;
        }
    }

    private void OnClickNextPrevButton(int id, bool status)
    {
        if (status) return;
        if (countCategories == 0 || countItems == 0) return;
        // id 0 steps back and id 1 steps forward, since id + id - 1 is -1 or +1. The index then
        // wraps: next from index 2 of 3 goes to 0, and previous from 0 goes to 2.
        indexItem += id + id - 1;
        if (indexItem < 0)
        {
            indexItem = curCat.Types.Length - 1;
        }
        else if (indexItem == curCat.Types.Length)
        {
            indexItem = 0;
        }
        SetItem();
    }

    private void OnClickCategoryButtons(int id, bool status)
    {
        // Presses with status true and indices outside the snapshot are ignored.
        if (status || id < 0 || id >= CategoriesData.Categories.Length) return;
        SetCategory(id);
    }

    public void SetCategory(int indCateg, int indItem = 0)
    {
        // isActive must be 1, so categories open only while the panel is active. indItem is not
        // bounded here; SetShopItem and SetHouseItem return early when it is past the end.
        if (isActive !=1 || indCateg < 0 || indItem < 0 || indCateg >= CategoriesData.Categories.Length) return;
        indexCategory = indCateg;
        indexItem = indItem;

        curCat = CategoriesData.Categories[indexCategory];
        countItems = curCat.Types.Length;
        Categories.SetActiveCategory(indexCategory);
        SetItem();
    }
    //====Cntrl Store mode

    private void OnClickBuyButton(int currencyType)
    {
        // The button index is the currency type; a successful purchase redraws the item so its
        // status and button update.
        if (shopModel.Buy((CurrencyType) currencyType))
        {
            SetShopItem();
        }
    }

    public void SetStore(ISelectionCategoryItems selector, IStore control)
    {
        storeCntrl = control;
        SetTypeObject(MyObjectType.SHOP);
        // Removing before adding keeps a single subscription however often the store is opened.
        PlayerController.I.ControlMoney.Change -= OnChangeMoney;
        PlayerController.I.ControlMoney.Change += OnChangeMoney;
        // Shows the current balance at once rather than waiting for the next change.
        OnChangeMoney(PlayerController.I.ControlMoney.Money);
        // The mode is set before SetSelection so SetItem already points at SetShopItem when the
        // first category opens.
        SetSelection(selector);
    }

    private void SetShopItem()
    {
        if (indexItem >= curCat.Types.Length)
        {
            return;
        }
        shopModel = storeCntrl.GetShopModel(curCat.ID, curCat.Types[indexItem]);
        Model model = shopModel.GetModel;
        Items.Set(model, indexItem, curCat.Types.Length);
        ModelView.Set(model);

        // Only the MONEY currency is consulted, and only buy button 0 is filled.
        StatusModelShop statusModel = shopModel.GetStatus(CurrencyType.MONEY);
        // CanBuy and NoCanBuyForCurrency show the price with the money icon; any other status
        // shows the store's message instead. The button is clickable only for CanBuy.
        bool withIcon = statusModel == StatusModelShop.CanBuy || statusModel == StatusModelShop.NoCanBuyForCurrency;
        string str = withIcon ? shopModel.GetPrice(CurrencyType.MONEY).ToString() : storeCntrl.StatusMessage(statusModel);

        ButtonsStore.Set(0, str, statusModel == StatusModelShop.CanBuy, withIcon, SpriteData.I.Money);

    }

    private void OnChangeMoney(int count)
    {
        ShopHead.Set(count);
    }

    //===//===Cntrl HOUSE mode==========================

    private void OnClickHouseButton()
    {
        // Select receives whether the status is CanUse; a true result redraws the item.
        if (houseModel.Select(houseModel.GetStatus() == StatusModelHouse.CanUse))
        {
            SetHouseItem();
        }
    }

    public void SetHouse(ISelectionCategoryItems selector, IHouseElement control)
    {
        houseCntrl = control;
        SetTypeObject(MyObjectType.HOUSE);
        // The header tab is chosen by the numeric house type.
        HouseHead.Set((int) control.GetHouseType());
        SetSelection(selector);
    }
    private void SetHouseItem()
    {
        if (indexItem >= curCat.Types.Length)
        {
            return;
        }
        
        houseModel = houseCntrl.GetHouseModel(curCat.ID, curCat.Types[indexItem]);
        Model model = houseModel.GetModel;

        Items.Set(model, indexItem, curCat.Types.Length);
        ModelView.Set(model);

        StatusModelHouse statusModel = houseModel.GetStatus();
        // The button text is the controller's message for the status, and clickability comes from
        // CanSelect.
        ButtonsHouse.Set(houseCntrl.StatusMessage(statusModel), houseModel.CanSelect(statusModel == StatusModelHouse.CanUse));
    }
    //===================

    private void Awake()
    {
        // Handlers are attached once here; the Set methods only change data.
        Items.Init(OnClickNextPrevButton);
        Categories.Init(OnClickCategoryButtons);
        ButtonsStore.Init(OnClickBuyButton);
        ButtonsHouse.Init(OnClickHouseButton);
    }

    private new void OnDisable()
    {
        // Hides the preview camera and destroys the preview objects whenever the panel is
        // disabled.
        ModelView.Active(false);
        // The money unsubscription is skipped when the player object is reported destroyed.
        if (!PlayerController.I.gameObject.IsDestroyed())
        {
            PlayerController.I.ControlMoney.Change -= OnChangeMoney;
        }
    }

    private void SetTypeObject(MyObjectType type)
    {
        ButtonsHouse.Active(type == MyObjectType.HOUSE);
        ButtonsStore.Active(type == MyObjectType.SHOP);
        HouseHead.Active(type == MyObjectType.HOUSE);
        ShopHead.Active(type == MyObjectType.SHOP);
        // SetItem is replaced only for SHOP or HOUSE; any other value keeps the previous delegate.
        if (type == MyObjectType.SHOP)
        {
            SetItem = SetShopItem;
            // The extra button is created once; a child named FreeAds marks it as present.
            if (ShopHead.HeadLinePanel.transform.Find("FreeAds") == null) AddFreeMoneyGameObject();
        }
        if (type == MyObjectType.HOUSE)
        {
            SetItem = SetHouseItem;
        }
    }

    private void AddFreeMoneyGameObject()
    {
        // Builds the button entirely in code: a sliced red Image as target graphic, 350 by 120,
        // with a white, centred, 40-point child Text that may overflow horizontally.
        GameObject freeMoneyPanelBtn = new GameObject("FreeAds");
        freeMoneyPanelBtn.transform.parent = ShopHead.HeadLinePanel.transform;
        freeMoneyPanelBtn.AddComponent<Button>();
        Button _button = freeMoneyPanelBtn.GetComponent<Button>();
        _button.transition = Selectable.Transition.ColorTint;
        // Adding the Image gives the object a RectTransform, which the sizeDelta line below
        // depends on.
        freeMoneyPanelBtn.AddComponent<Image>();
        Image buttonImage = freeMoneyPanelBtn.GetComponent<Image>();
        buttonImage.sprite = Resources.Load<Sprite>("UISprite");
        buttonImage.type = Image.Type.Sliced;
        buttonImage.color = Color.red;
        freeMoneyPanelBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 120);
        GameObject textObject = new GameObject("Text")
        {
            transform = {parent = freeMoneyPanelBtn.transform}
        };
        textObject.AddComponent<Text>();
        
        Text btnText = textObject.GetComponent<Text>();
        btnText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        btnText.color = Color.white;
        btnText.text = "免费获取300金钱";
        btnText.fontSize = 40;
        btnText.horizontalOverflow = HorizontalWrapMode.Overflow;
        btnText.alignment = TextAnchor.MiddleCenter;
        // Placed 250 pixels left of the right screen edge, at the header's world height and depth.
        freeMoneyPanelBtn.transform.position = new Vector3(Screen.width - 250, ShopHead.HeadLinePanel.transform.position.y, ShopHead.HeadLinePanel.transform.position.z);
        _button.targetGraphic = buttonImage;
        // A click goes through FreeMoneyButtonDown rather than granting money directly.
        _button.onClick.AddListener(FreeMoneyButtonDown);
    }

    public void OnClickFreeAd()
    {
        // Adds 300 through the Money property of the player's money control.
        PlayerController.I.ControlMoney.Money+=300;
    }
    
    private void NoAction()
    {

    }

    private Action yesAction;

    private Action noAction;

    private void YesAction()
    {
        // Calls AdGenerator.I.ShowAnyAD(true, 1), then yesAction if assigned, then adds 200 money.
        AdGenerator.I.ShowAnyAD(true, 1);
        if (yesAction != null)
        {
            yesAction();

        }
        PlayerController.I.ControlMoney.Money +=200;
    }

    void FreeMoneyButtonDown()
    {
        // Hands OnClickFreeAd to WatchFreeCoins as its callback; the 300 is granted only if that
        // callback runs.
        YcoolSDKManager._instance.WatchFreeCoins(OnClickFreeAd);    
    }

}
