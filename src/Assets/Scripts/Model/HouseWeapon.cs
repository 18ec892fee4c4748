/*
 * Weapon entry for the house screen. It counts as Used when the player's weapon helper reports the
 * kind as available, and Select has no side effect beyond returning CanSelect.
 */
using UnityEngine;
public class HouseWeapon : WeaponModel, IHouseModel
{
	public HouseWeapon(WeaponsKinds type)
	{
		Type = type;
		Init();
		Visible = Available = 1;
	}

	public bool CanSelect(bool state)
	{
		// true only for a CanUse weapon with state true, so deselecting always fails.
		return GetStatus() == StatusModelHouse.CanUse ? state : false;
	}

	public bool Select(bool state)
	{
		return CanSelect(state);
	}

	public StatusModelHouse GetStatus()
	{
		if(Available == 0)
			return StatusModelHouse.Unavailable;
		if(IsUsed())
			return StatusModelHouse.Used;

		return StatusModelHouse.CanUse;
	}

	public bool IsUsed()
	{
		return PlayerController.I.ControlWeapon.AvailableWeapon(Type);
	}

	Model IHouseModel.GetModel 
	{
		get { return GetModel; }
	}
}
