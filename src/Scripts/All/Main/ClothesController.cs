/*
 * Dresses the hero's head point with clothing. StaticData.PD records ownership per kind and the
 * worn kind per slot, while a dictionary holds the spawned object for each slot. SetInSlot updates
 * the saved slot, then OnCloth destroys the object the slot held and, when putting on, spawns the
 * prefab under HeadPoint. Start re-dresses every slot saved as worn.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClothesController : MonoBehaviour {

	public static ClothesController I;
	public Transform HeadPoint;
	/// <summary>
	/// Keyed by slot number. Awake pre-fills slots 0 to 3 with null so lookups find an entry.
	/// </summary>
	private Dictionary <int, GameObject> currentObjs;
	const int countSlots = 4;

	void Awake()
	{
		I = this;
		currentObjs = new Dictionary<int, GameObject>(countSlots);
		for(int i = 0;i<countSlots;i++)
		{
			currentObjs.Add(i,null);
		}
	}

	void Start () {
		CheckSlots ();
	}

	public bool GetClothDressStatus(ClothKinds kind)
	{
		int dressedKind;
		// A slot missing from save data counts as empty (-1), so the result is false.
		if (! StaticData.PD.ClothesOnHero.TryGetValue((int)GetSlotType(kind), out dressedKind)) {
			dressedKind = -1;
		}

		return dressedKind == (int)kind;
	}

	public bool GetClothStatus(ClothKinds kind)
	{
		int owned;
		// Ownership is stored as 1; a missing entry or any other value means not owned.
		if (! StaticData.PD.Clothes.TryGetValue((int)kind, out owned)) {
			owned = -1;
		}
		
		return owned == 1;
	}

	public void AddClothesInWardrobe(ClothKinds kind)
	{
		int kindInt = (int)kind;
		if (StaticData.PD.Clothes.ContainsKey (kindInt)) {
			StaticData.PD.Clothes [kindInt] = 1;
		} else {
			StaticData.PD.Clothes.Add(kindInt,1);
		}
	}

	public void AddClothesAndSetInSlot(ClothKinds kind)
	{
		AddClothesInWardrobe (kind);
		SetInSlot (kind, true);
	}
	
	public GameObject GetPrefab(ClothKinds kind)
	{
		return StaticDataObjects.Clothes.GetPrefab((int)kind, 0);
	}

	public void OnCloth(ClothKinds kind, bool putOn)
	{
		var type = (int)GetSlotType (kind);

		GameObject currObj;
		if (currentObjs.TryGetValue (type, out currObj)) {
			// Whatever the slot held is destroyed even when putting on, so a slot never shows two
			// objects.
			if(currObj != null)
				Destroy(currObj,0f);
		}

		if (putOn) {
			currObj = Instantiate(GetPrefab(kind),HeadPoint.position,HeadPoint.rotation);
			currObj.transform.SetParent(HeadPoint);
			currentObjs[type] = currObj;
		}
	}

	public void SetInSlot(ClothKinds kind, bool state)
	{
		int kindInt = (int)kind;
		int slotType = (int)GetSlotType (kind);
		Debug.Log ("SetInSlot="+kind + " state="+state);

		// -1 marks an empty slot, the same value that GetClothDressStatus and CheckSlots test for.
		StaticData.PD.ClothesOnHero[slotType] = state ? kindInt : -1;
		OnCloth (kind, state);
	}
	
	public ClothesSlotType GetSlotType(ClothKinds kind)
	{
		return StaticDataObjects.Clothes.GetInfo ((int)kind).SlotType;
	}

	void CheckSlots()
	{
		foreach (int  i in StaticData.PD.ClothesOnHero.Keys) {
			int cloth = StaticData.PD.ClothesOnHero[i];
			// Only non-negative saved kinds are spawned; -1 slots stay empty.
			if(cloth > -1)
				OnCloth((ClothKinds)cloth, true);
		}
	}
}
