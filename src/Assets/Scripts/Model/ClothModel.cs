/*
 * Catalog model for a clothing kind. Stats, prefab, ID, name and subtype are all read from
 * StaticDataObjects.Clothes by the ClothKinds value in Type, and it reports no count.
 */
using UnityEngine;

public class ClothModel : Model
{
	public ClothKinds Type;

	public override Stats[] ViewStats()
	{
		return StaticDataObjects.Clothes.ViewStats(Type);
	}

	public override GameObject GetObject()
	{
		// Spawns prefab variant 1, while ClothesController uses variant 0 for the worn object.
		return Object.Instantiate(StaticDataObjects.Clothes.GetPrefab((int)Type,1));
	}

	public override string GetCount()
	{
		return string.Empty;
	}

	public override void Init()
	{
		// Type must be set before Init, because it is the lookup key.
		IdentifierClass info = StaticDataObjects.Clothes.GetInfo((int)this.Type);
		this.ID = info.ID;
		this.Name = info.Name;
		this.SubType = info.Type;
	}
}
