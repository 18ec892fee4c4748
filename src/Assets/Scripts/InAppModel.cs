/*
 * Holds plain data for a bonus item: icon, ID, name, description, price, gems and a change event.
 */
using UnityEngine;

//Бонусные предметы
public class InAppModel {
	public Sprite Icon;	
    public int ID = 1;
    public string Name = string.Empty;
    public string Description = "Description text";
	public int price = 1000;
	public int gems = 0;
	
    public event System.Action ChangeModel;
	
	public bool isBuy
	{
		get{ return true; }
		set
		{
			
		}
	}
}
