/*
 * Runs the house screen through three controllers for weapons, clothes and cars. Each controller
 * groups owned items into categories keyed by the item's Type. ControllerHouse adds the three as
 * components in Start and pairs each with its selector. It passes their names to the header tabs
 * and routes tab clicks and ActiveByID to UI.SetHouse. Garage events add or remove cars by slot.
 * Availability is an int, 1 or 0, that AddItem sets to 1 and CheckAvailable recomputes from
 * whether any category holds models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The category ID is the WeaponsSubTypes value, and its name comes from the weapons static data.
/// Available and Visible stay 0 until the first item is added.
/// </summary>
public class HouseWeaponCategory : TemplateCategory<HouseWeapon>
{
	public WeaponsSubTypes Category;
	public HouseWeaponCategory(WeaponsSubTypes category)
	{
		Category = category;
		Init();
		Available = Visible = 0;
	}
	public override void Init()
	{
		Models = new List<HouseWeapon>(6);
		
		ID = (int)Category;
		IdentifierClass identifier = StaticDataObjects.Weapons.GetData( ID );
		Name = identifier.Name;
	}
	public void Additem(WeaponsKinds type)
	{
		// A kind that is already present is ignored, so repeated adds keep a single entry.
		for(int i = Models.Count - 1; i >= 0; i--)
		{
			if(Models[i].Type == type) return;
		}
		
		Models.Add(new HouseWeapon( type ));
		Available = Visible = 1;
	}
}
public class HouseClothCategory : TemplateCategory<HouseCloth>
{
	public ClothesSubTypes Category;
	public HouseClothCategory(ClothesSubTypes category)
	{
		Category = category;
		Init();
		Available = Visible = 0;
	}
	public override void Init()
	{
		Models = new List<HouseCloth>(4);
		
		ID = (int)Category;
		IdentifierClass identifier = StaticDataObjects.Clothes.GetData( ID );
		Name = identifier.Name;
	}
	public void Additem(ClothKinds type)
	{
		for(int i = Models.Count - 1; i >= 0; i--)
		{
			if(Models[i].Type == type) return;
		}
		
		Models.Add(new HouseCloth( type ));
		Available = Visible = 1;
	}
}
/// <summary>
/// Car entries are keyed by garage slot, not kind. Two cars of the same kind in different slots
/// both appear, and a second add for an occupied slot is ignored even if the kind differs.
/// </summary>
public class HouseCarCategory : TemplateCategory<HouseCar>
{
	public CategoryCar Category;
	public HouseCarCategory(CategoryCar category)
	{
		Category = category;
		Init();
		Available = Visible = 0;
	}
	public override void Init()
	{
		Models = new List<HouseCar>(18);
		
		ID = (int)Category;
		IdentifierClass identifier = StaticDataObjects.Cars.GetData( ID );
		Name = identifier.Name;
	}
	public void Additem(CarsKinds kind, int slotID)
	{
		for(int i = Models.Count - 1; i >= 0; i--)
		{
			if(Models[i].ID == slotID) return;
		}
		
		Models.Add(new HouseCar( kind, slotID ));
		Available = Visible = 1;
	}
}
public class ControllerHouse : MonoBehaviour, IBuildingInteractive
{
	public static ControllerHouse I;

	/// <summary>
	/// Pairs an element view with its selector view. In InitModule both refer to the same
	/// component.
	/// </summary>
	class HouseInterfaces
	{
		public IHouseElement HouseElem;
		public ISelectionCategoryItems Selector;
		public HouseInterfaces(IHouseElement h, ISelectionCategoryItems s)
		{
			HouseElem = h;
			Selector = s;
		}
	}

	private const int DefaultActiveElement = 0;//Weapons
	public UIShopAndHousePanel UI;

	[NonSerialized]
	public ControllerHouseWeapons Weapons;
	[NonSerialized]
	public ControllerHouseClothes Clothes;
	[NonSerialized]
	public ControllerHouseCars Cars;
	List<HouseInterfaces> elems;
	#region House
	public Sprite Icon {get{return SpriteData.I.House;}}

	/// <summary>
	/// Searches from the end for the first element with a matching type and returns null if none
	/// matches. elems only exists after InitModule.
	/// </summary>
	public IHouseElement GetHouseElement(HouseElementType type)
	{
		for(int i = elems.Count - 1; i >= 0; i--)
		{
			if(elems[i].HouseElem.GetHouseType() == type)return elems[i].HouseElem;
		}
		
		return null;
	}
	#endregion
	/// <summary>
	/// The order of elems must match the header name array, because tab index i selects elems[i].
	/// Also registers this controller for ObjectType.HOUSE and subscribes to the two garage events.
	/// </summary>
	void InitModule()
	{
		WelcomeMessage = (!StaticData.RUL) ? "你是否想进入藏身屋?" : "ВЫ ХОТИТЕ ЗАЙТИ В ДОМ?";

		Weapons = gameObject.AddComponent<ControllerHouseWeapons>();
		Clothes = gameObject.AddComponent<ControllerHouseClothes>();
		Cars = gameObject.AddComponent<ControllerHouseCars>();
		elems = new List<HouseInterfaces>(3);
		elems.Add(new HouseInterfaces(Weapons, Weapons));
		elems.Add(new HouseInterfaces(Clothes, Clothes));
		elems.Add(new HouseInterfaces(Cars, Cars));

		UI.HouseHead.Init(OnClickSection, new string[]{Weapons.Name, Clothes.Name, Cars.Name});
		
		ControllerGoToBuilding.I.RegistryController(ObjectType.HOUSE, this);
		
		GarageController.I.VehicleActionWithGarage += OnVehicleActionInGarage;
		GarageController.I.OutFromGarageOnCar += OnOutFromGarage;
	}
	public void SetBtnPosLeave2()
	{

		// Looks up the GameObject named "Accept" on each call. If MapsControl.instance.isDeath is
		// set, the object goes to one fixed position and the flag is cleared; otherwise it goes to
		// another fixed position.
		Transform trans = GameObject.Find("Accept").transform;
		Debug.Log ("pos:" + trans.position);

		if (MapsControl.instance.isDeath) {
			trans.transform.position = new Vector3 (3000f, 3000f, 3000f);
			MapsControl.instance.isDeath = false;
				} else {
						trans.transform.position = new Vector3 (1268.8f, 375f, 0f);
				}


	}
	private void OnOutFromGarage()
	{
		UI.Active(false);
	}
	/// <summary>
	/// True adds car kind ID in that slot. False removes whatever occupies the slot, whatever its
	/// kind.
	/// </summary>
	void OnVehicleActionInGarage(int ID, int slot, bool status)
	{
		if(status)Cars.AddItem((CarsKinds)ID, slot);
		else
		{
			Cars.RemoveItem(slot);
		}
	}

	public string WelcomeMessage {get;set;}
	/// <summary>
	/// Out-of-range IDs are ignored. If the requested element is unavailable, the first available
	/// one in elems order is shown, and nothing is shown if none is available. For example, ID 2
	/// (cars) with no cars but weapons owned shows weapons.
	/// </summary>
	public void ActiveByID(int ID)
	{
		int i = elems.Count;
		if(ID < 0 || ID >= i) return;
		
		if(elems[ID].HouseElem.IsAvailable) UI.SetHouse( elems[ID].Selector, elems[ID].HouseElem );
		else for(i = 0; i < elems.Count; i++)
			{
				if(elems[i].HouseElem.IsAvailable)
				{
					UI.SetHouse( elems[i].Selector, elems[i].HouseElem );
					break;
				}
			}
	}
	/// <summary>
	/// Unlike ActiveByID there is no fallback, so clicking an unavailable tab does nothing.
	/// </summary>
	void OnClickSection(int id)
	{
		if(id < 0 || id >= elems.Count) return;
		
		if(elems[id].HouseElem.IsAvailable) UI.SetHouse( elems[id].Selector, elems[id].HouseElem );
	}
	#region MONO
	void Awake()
	{
		I = this;
	}
	// Use this for initialization
	void Start ()
	{
		InitModule();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	private void SetFindGOtransform()
	{
		// Each button is looked up by name twice, and any that is found is moved to a fixed
		// position.
		if (GameObject.Find ("ButtonCars") != null) {
				
			GameObject.Find ("ButtonCars").transform.position = new Vector3(3000f,3000f,3000f);

				}

		if (GameObject.Find ("ButtonClothes") != null) {
			
			GameObject.Find ("ButtonClothes").transform.position = new Vector3(3000f,3000f,3000f);
			
		}

	}
	#endregion
}


/// <summary>
/// T is a category holding T2 models, and the categories list comes from the ControllerSelection
/// base.
/// </summary>
public abstract class ControllerHouseElement<T, T2> : ControllerSelection<T, T2>, IHouseElement where T : TemplateCategory<T2> where T2 : Model, IHouseModel
{
	protected string[] statusMessage;
	public HouseElementType HouseType;
	public int Available;
	public bool IsAvailable { get {return Available == 1;}}
	protected ControllerHouseElement()
	{
		
	}
	/// <summary>
	/// Builds one DataCategory per category at the same index, each marked available. Its Types
	/// array holds the model IDs in list order; for cars these are the IDs that Additem and
	/// RemoveItem compare against slots.
	/// </summary>
	public override DataCategory[] GetCategories()
	{
		int cl = categories.Count;
		DataCategory[] cs = new DataCategory[cl];
		
		for(int c = cl - 1; c >= 0 ; c--)
		{
			T category = categories[c];
			
			DataCategory cat = cs[c] = new DataCategory();
			cat.Name = category.Name;
			cat.ID = category.ID;
			cat.Available = true;
			
			int mc = category.Models.Count;
			cat.Types = new int[mc];
			
			for( int m = mc - 1; m >= 0; m-- )
			{
				cat.Types[m] = category.Models[m].ID;
			}
		}
		
		return cs;
	}

	public string Name {get;set;}
	public IHouseModel GetHouseModel(int category, int id)
	{
		return SelectItem(category, id);
	}
	public string StatusMessage(StatusModelHouse status)
	{
		// The list is indexed by the enum's int value, and each subclass supplies four strings, so
		// valid values run 0 to 3.
		return statusMessage[(int)status];
	}
	public HouseElementType GetHouseType()
	{
		return HouseType;
	}

	/// <summary>
	/// Recomputed from scratch: 1 as soon as any category has a model, otherwise 0. An empty
	/// category list also gives 0.
	/// </summary>
	protected void CheckAvailable()
	{
		Available = 0;
		
		for(int i = categories.Count - 1; i >= 0; i--)
		{
			if(categories[i].Models.Count > 0)
			{
				Available = 1;
				break;
			}
		}
	}
}
public sealed class ControllerHouseWeapons : ControllerHouseElement<HouseWeaponCategory, HouseWeapon>
{
	public ControllerHouseWeapons()
	{
		HouseType = HouseElementType.Weapons;
		Name = (!StaticData.RUL) ? "武器" : "Оружие";
		statusMessage = new string[]
		{
			(!StaticData.RUL) ? "不可用" : "Недоступно",
			(!StaticData.RUL) ? "不可用" : "Недоступно",
			(!StaticData.RUL) ? "已装备" : "Надето",
			(!StaticData.RUL) ? "装备" : "Надеть"
		};
		
		// Two starting weapons are added, so this controller starts out available.
		CheckSlots();
	}
	private void CheckSlots()
	{
		categories = new List<HouseWeaponCategory>(9);
		AddItem(WeaponsKinds.DefaultPistol);
		AddItem(WeaponsKinds.RifleM16);
		CheckAvailable();
	}
	public void AddItem(WeaponsKinds kind)
	{
		// Finds the weapon's Type and reuses the category with that ID, or creates and appends
		// one. Either way Available becomes 1.
		IdentifierClass item = StaticDataObjects.Weapons.GetInfo((int)kind);
		int i;
		
		for(i = categories.Count - 1; i >= 0; i--)
		{
			if(categories[i].ID == item.Type)
			{
				categories[i].Additem(kind);
				Available = 1;
				return;
			}
		}
		HouseWeaponCategory cat = new HouseWeaponCategory((WeaponsSubTypes)item.Type);
		cat.Additem(kind);
		categories.Add(cat);
		Available = 1;
	}
}
public sealed class ControllerHouseClothes : ControllerHouseElement<HouseClothCategory, HouseCloth>
{
	public ControllerHouseClothes()
	{
		HouseType = HouseElementType.Clothes;
		Name = (!StaticData.RUL) ? "衣服" : "Одежда";
		
		statusMessage = new string[]
		{
			(!StaticData.RUL) ? "不可用" : "Недоступно",
			(!StaticData.RUL) ? "不可用" : "Недоступно",
			(!StaticData.RUL) ? "已穿戴" : "Снять",
			(!StaticData.RUL) ? "穿戴" : "Надеть"
		};
		
		CheckSlots();
	}
	private void CheckSlots()
	{
		categories = new List<HouseClothCategory>(3);
		int owned;
		// Adds each clothing kind whose player-data value is 0 or more, so 0 adds the kind and -1
		// skips it.
		foreach(var kind in StaticData.PD.Clothes.Keys)
		{
			owned = StaticData.PD.Clothes[kind];
			if(owned > -1) AddItem((ClothKinds)kind);
		}
		CheckAvailable();
	}
	public void AddItem(ClothKinds kind)
	{
		IdentifierClass item = StaticDataObjects.Clothes.GetInfo((int)kind);
		int i;
		for(i = categories.Count - 1; i >= 0; i--)
		{
			if(categories[i].ID == item.Type)
			{
				categories[i].Additem(kind);
				Available = 1;
				return;
			}
		}
		HouseClothCategory cat = new HouseClothCategory((ClothesSubTypes)item.Type);
		cat.Additem(kind);
		categories.Add(cat);
		Available = 1;
	}
}
public sealed class ControllerHouseCars : ControllerHouseElement<HouseCarCategory, HouseCar>
{
	public ControllerHouseCars()
	{
		HouseType = HouseElementType.Cars;
		Name = (!StaticData.RUL) ? "载具" : "Транспорт";
		statusMessage = new string[]
		{
			(!StaticData.RUL) ? "不可用" : "Недоступно",
			(!StaticData.RUL) ? "不可用" : "Недоступно",
			(!StaticData.RUL) ? "" : "",
			(!StaticData.RUL) ? "获取" : "Сесть"
		};
		
		CheckSlots();
	}
	private void CheckSlots()
	{
		// Starts with no categories and so unavailable. Cars arrive only through AddItem, from the
		// garage event.
		categories = new List<HouseCarCategory>(5);
		CheckAvailable();
	}
	
	public void AddItem(CarsKinds kind, int slotID)
	{
		IdentifierClass item = StaticDataObjects.Cars.GetInfo((int)kind);
		int i;
		
		for(i = categories.Count - 1; i >= 0; i--)
		{
			if(categories[i].ID == item.Type)
			{
				categories[i].Additem(kind, slotID);
				Available = 1;
				return;
			}
		}
		HouseCarCategory cat = new HouseCarCategory((CategoryCar)item.Type);
		cat.Additem(kind, slotID);
		categories.Add(cat);
		Available = 1;
	}

	/// <summary>
	/// Removes the first model with that slot ID and recomputes availability; if nothing matches,
	/// nothing changes. The emptied category stays in the list, so GetCategories can return a
	/// category with no Types.
	/// </summary>
	public void RemoveItem(int slot)
	{
		for(int i = categories.Count - 1; i >= 0; i--)
		{
			HouseCarCategory cat = categories[i];
			for(int m = cat.Models.Count - 1; m >= 0; m--)
			{
				if(cat.Models[m].ID == slot)
				{
					cat.Models.RemoveAt(m);
					CheckAvailable();
					return;
				}
			}
		}
	}
}
