//Buildings the player can enter (MapInteractiveObject.Type, ControllerGoToBuilding).
public enum ObjectType
{
	/// <summary>
	/// Only HOUSE has a translation entry in GoToHousePanel.
	/// </summary>
	HOUSE,
	CARS_SHOP,
	CLOTHES_SHOP,
	WEAPON_SHOP
}
