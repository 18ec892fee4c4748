/*
 * Clothing entry for the house screen. It is built as visible and available. Its status and
 * selection go through ClothesController: selecting puts the item in its slot, and deselecting
 * takes it off.
 */
using UnityEngine;
public class HouseCloth : ClothModel, IHouseModel
{
	public HouseCloth(ClothKinds type)
	{
		Type = type;
		Init();
		Visible = Available = 1;
	}

	public bool CanSelect(bool state)
	{
		StatusModelHouse status = GetStatus();
		// Selecting requires CanUse and deselecting requires Used, so only worn items can be taken
		// off.
		return ((state && (status == StatusModelHouse.CanUse)) || (!state && (status == StatusModelHouse.Used)));
	}

	public bool Select(bool state)
	{
		if (CanSelect (state)) {
			ClothesController.I.SetInSlot (Type,state);
			return true;
		}
		return false;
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
		return ClothesController.I.GetClothDressStatus (Type);
	}

	Model IHouseModel.GetModel 
	{
		get { return GetModel; }
	}
}
