/*
 * Car data with name, stats and prices, plus a purchase setter that takes money from the player's
 * wallet and raises change and buy events. If the purchase is not possible, it raises a no-money
 * event instead.
 */
using UnityEngine;

public class CarModel2 : IModel {
	private bool bought;
	public int ID = 1;

	public string Name = string.Empty;
	public float Speed = 0.5f, Health = 0.5f, Control = 0.5f;
	public int price = 1000, gems = 10;

	public CarsKinds Kind;
	public bool isLocked = false;

	public event System.Action ChangeModelEvent;
	public event System.Action NoMoneyEvent;
	public event System.Action <CarsKinds> BuyModelEvent;
	public bool isBuy {
		get { return bought; } 
		set {
			// Needs a positive price and enough money. With 1500 money and a price of 1000, 500 is
			// left. A price of 0 always raises NoMoneyEvent.
			if (price > 0 && PlayerController.I.ControlMoney.Money >= price) {
				PlayerController.I.ControlMoney.Money -= price;
				// The price is taken off before the value is stored, whatever value is assigned,
				// but the events only fire when it is true.
				bought = value;
				if (bought && ChangeModelEvent != null) {
					ChangeModelEvent();
				}
				if (bought && BuyModelEvent != null) {
					BuyModelEvent(Kind);
				}
			}else {
				if (NoMoneyEvent != null) { NoMoneyEvent(); }
			}
		}
	}

	public void GetStats (ref string outText) {

		// Always returns an empty string.
		outText = string.Empty;
	}
}
