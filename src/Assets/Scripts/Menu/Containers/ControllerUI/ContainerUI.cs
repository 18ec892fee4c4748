/*
 * Holds inspector references for a menu screen, grouped as the top tab buttons, money display, a
 * scrollable category list, a single-item view with previous and next buttons, a buy button and
 * stat sliders. Other code reads and fills these references. Awake clears the category container
 * list and finds the clothes button's label if none was assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ContainerUI : PanelElementUI {
	[Header ("Top line")]
	public GameObject TopButtonsPanel;
	public Button WeaponsButton;
	public Button CarsButton;
	public Button ClothesButton;
	public SelectItemByOnClick [] ButtonForegrounds;

	[Header ("Top buttons")]
	public GameObject ReloadButton;
	public GameObject BackButton;

	[Header ("Money panel")]
	public GameObject MoneyPanel;
	public Text MoneyText;
	public Image ValutIconImage;

	[Header("Scrollrect panel")]
	public GameObject CategoriesPanel;
	public ScrollRect CategoriesScrollRect;
	public RectTransform CategoriesContentRect;
	public Text[] CategoriesNameStrings;
	public Button[] CategoriesButtons;
	public Image[] CategoriesLockImages;
	public GameObject PrevCategoryButton;
	public GameObject NextCategoryButton;

	[Header ("Generate scrollrect prefab")]
	public GameObject CategoryPrefabButton;
	public List<CategoryContainer> CategoriesContainers;

	[Header ("Item panel")]
	public GameObject ItemPanel;
	public Button PrevItemButton;
	public Button NextItemButton;
	public Text ItemsNumbersText;
	public Text ItemNameText;
	public Image LockItemImage;
	public GameObject AddsInfoContainer;
	public Text AddsInfoText;
	public Image AddsInfoImage;
	public Text CurrentSlotText;
	public Button SeatToCarButton;
	public Button DressClothesButton;
	public Text ClothesButtonText;

	[Header ("Buy item button")]
	public Button BuyButton;
	public Text PriceItemText;
	public Image CoinsIcon;
	public Image ValutIcon;

	[Header ("Stats panel")]
	public GameObject StatsPanel;
	public Text[] StatsHeaders;
	public Slider[] StatsSliders;

	[Header ("Test: Sprites")]
	public Sprite[] IconsForButton;


	void Awake () {
		// Any entries assigned in the inspector are dropped here, so this list only holds
		// containers added while the game runs.
		CategoriesContainers = new List<CategoryContainer>();
		if (!ClothesButtonText) {
			// When no label is assigned, DressClothesButton must be set, or this line throws.
			ClothesButtonText = DressClothesButton.GetComponentInChildren <Text>();
		}
	}
}
