/*
 * Stores the data for a clothing item, and its isBuy setter charges the player and raises events
 * so listeners can react to a purchase or to a lack of money. GetStats always clears its text, so
 * clothes show no stats.
 */
using UnityEngine;

public class ClothModel2 : IModel
{
    public int ID = 1;
    public string Name = string.Empty;
    public string Description = "Description text";
	public int price = 1000;
	public int gems = 10;
    public bool isDressed = false;
    bool bought = false;
	
	public ClothesSubTypes SubType;
	public ClothKinds Kind;
	public bool isLocked = false;
	
	public event System.Action ChangeModelEvent;
	public event System.Action NoMoneyEvent;
	public event System.Action<ClothKinds, ClothesSubTypes> BuyModelEvent;
	
	public bool isBuy
	{
		get{ return bought; }
		set
		{
			// Money is deducted before value is examined. The change and buy events fire only when
			// the stored value is true.
			if(price > 0 && PlayerController.I.ControlMoney.Money >= price) 
			{
				PlayerController.I.ControlMoney.Money -= price;
				bought = value;
				if(bought)
				{
					if(ChangeModelEvent != null)
						ChangeModelEvent(); 
					if(BuyModelEvent != null)
						BuyModelEvent(Kind, SubType);
				}
			}
			else
			{
				if(NoMoneyEvent != null)
					NoMoneyEvent();
			}
		}
	}
	
	public void GetStats(ref string outText)
	{
		outText = string.Empty;
	}
}
