/*
 * Catalog model for a weapon kind, read from StaticDataObjects.Weapons. Its count text is the
 * player's loaded/total ammo, fetched through PlayerController.I, or empty when that weapon isn't
 * carried.
 */
using UnityEngine;

[System.Serializable]
public class WeaponModel : Model
{
	public WeaponsKinds Type;
	
	public override Stats[] ViewStats()
	{
		return StaticDataObjects.Weapons.ViewStats(Type);
	}
	
	public override GameObject GetObject()
	{
		return Object.Instantiate(StaticDataObjects.Weapons.GetPrefab((int)Type,1));
	}
	
	public override string GetCount()
	{
		return PlayerController.I.ControlWeapon.ViewCountAmmo(Type);
	}

	public override void Init()
	{
		IdentifierClass info = StaticDataObjects.Weapons.GetInfo((int)this.Type);
		this.ID = info.ID;
		this.Name = info.Name;
		this.SubType = info.Type;
	}
}
