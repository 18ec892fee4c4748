/*
 * Holds Inspector-assigned references to the shop menu's buy buttons, price labels, item
 * navigation buttons, item image and button graphics, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuView : MonoBehaviour
{		[Header("General UI:")]
		public Button BuyMoneyButton;
		public Button BuyGemsButton;
		public Text PriceMoneyText;
		public Text PriceGemsText;

		public Button NextItemButton;
		public Button PrevItemButton;
		
		public Image ItemImage;
		
		public Image ButtonBackground;
		public Image ButtonIcon;
}
