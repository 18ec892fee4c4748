/*
 * Stores the data for a weapon item, and its isBuy setter charges the player through the linked
 * PropertiesWeapon and raises events for listeners. GetStats formats clip and total ammo from that
 * same PropertiesWeapon.
 */
using UnityEngine;

public class WeaponModel2 : IModel
{
    public int ID = 1;
    public string Name = string.Empty;
	public float Damage = 0.5f;
	public float Range = 0.5f;
	public float Ammo = 0.2f;
	public int price = 1000;
	public int gems = 10;
	bool bought = false;
	public WeaponsSubTypes SubType = WeaponsSubTypes.PISTOLS;
	public bool isLocked = false;

	public WeaponsKinds Kind;
	public PropertiesWeapon PW;
	public int AmmoInCage;
	public int AllAmmo;
	
	public event System.Action ChangeModelEvent;
	public event System.Action NoMoneyEvent;
	public event System.Action<WeaponsKinds> BuyModelEvent;
	
	public bool isBuy
	{
		get{ return bought; }
		set
		{
			// If PW is set, the price is positive and money suffices, then nothing at all happens
			// while PW.FullAmmo is true. Any failed check, including a null PW, raises
			// NoMoneyEvent.
			if(PW != null && price > 0 && PlayerController.I.ControlMoney.Money >= price) 
			{
				if(!PW.FullAmmo){
				
					PlayerController.I.ControlMoney.Money -= price;
					bought = value;
					if(bought)
					{
						if(ChangeModelEvent != null)
							ChangeModelEvent(); 
						if(BuyModelEvent != null)
							BuyModelEvent(Kind);
					}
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
		// When PW is null, outText keeps the value passed in. Otherwise, 7 rounds in the clip and
		// 30 in total give "7 / 30".
		if(PW != null )
			outText = PW.CurrentCountAmmoInCage + " / " + PW.CountAmmo;
	}
}
