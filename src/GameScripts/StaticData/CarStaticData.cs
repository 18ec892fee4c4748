/*
 * Builds the static car catalogue. Cars are split into three categories of CarStatsInfo records,
 * and each category is a CarStatsData that scales its cars' stats against a shared maximum. Init
 * fills the item and category lists that the TemplateStaticData base consumes, and registers three
 * prefab sets per car. The catalogue's ViewStats finds a car's category through its Type and hands
 * the work to that category's ViewStats. StatsName is a static array that Init fills, so ViewStats
 * only works after Init has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarStatsInfo : IdentifierClass
{
	public float MaxHealth = 500f;
	public float MaxSpeed = 100f;
	public float MaxControl = 1f;
	/// <summary>
	/// Type starts at int.MinValue here, and the catalogue's ViewStats looks up the category
	/// through Type.
	/// </summary>
	public CarStatsInfo(float health, float speed, float control, int id = int.MinValue)
	{
		ID = id;
		Type = int.MinValue;
		MaxHealth = health;
		MaxSpeed = speed;
		MaxControl = control;
	}
	/// <summary>
	/// These values replace the field initializers, so a default-built record has 100/100/0.5
	/// rather than 500/100/1.
	/// </summary>
	public CarStatsInfo()
	{
		ID = int.MinValue;
		Type = int.MinValue;
		MaxHealth = 100;
		MaxSpeed = 100;
		MaxControl = 0.5f;
	}
}

public class CarStatsData : TemplateData<CarStatsInfo>
{
	public static string[] StatsName;
	public CarStatsData(int id, CarStatsInfo maxStats, CarStatsInfo[] items)
	{
		Init(id, maxStats, items);
	}
	/// <summary>
	/// Each value is the item's stat divided by this category's maximum, and a maximum of zero or
	/// less gives 0 instead of dividing. With the maximum (100,160,100) from Init, "Dominator"
	/// (70,160,70) gives 0.7, 1.0 and 0.7. StatsName must hold at least three names.
	/// </summary>
	public override Stats[] ViewStats(CarStatsInfo info)
	{
		Stats[] result = new Stats[3];
		result[0] = new Stats()
			{
				Name = StatsName[0],
				Value = (MaxStats.MaxHealth <= 0f) ? 0f : (info.MaxHealth / MaxStats.MaxHealth)
			};
		result[1] = new Stats()
			{
				Name = StatsName[1],
				Value = (MaxStats.MaxSpeed <= 0f) ? 0f : (info.MaxSpeed / MaxStats.MaxSpeed)
			};
		result[2] = new Stats()
			{
				Name = StatsName[2],
				Value = (MaxStats.MaxControl <= 0f) ? 0f : (info.MaxControl / MaxStats.MaxControl)
			};
		return result;
	}
}

public class CarStaticData : TemplateStaticData<CarStatsInfo, CarStatsData>
{
	protected override void Init(out List<CarStatsInfo> itemsList, out List<CarStatsData> categoryList)
	{
		itemsList = new List<CarStatsInfo>(18);
		categoryList = new List<CarStatsData>(5);
		
		// The same maximum object is shared by all three categories. Its speed of 160 equals the
		// fastest car listed, so that car's speed reads 1.0.
		CarStatsInfo maxData = new CarStatsInfo(100, 160, 100, int.MinValue);
		
		// The names are picked by StaticData.RUL when Init runs, before any ViewStats call can
		// read them.
		CarStatsData.StatsName = new string[]
			{
				((!StaticData.RUL) ? "坚固" : "Прочность"),
				((!StaticData.RUL) ? "时速" : "Скорость"),
				((!StaticData.RUL) ? "控制" : "Управляемость")
			};
		
		int catId = 0;
		// The last constructor argument of each item is its ID. The 16 cars use IDs between 0 and
		// 17, spread across the categories, and the item list reserves capacity for 18.
		CarStatsData category = new CarStatsData(catId, maxData, new CarStatsInfo[]{
				new CarStatsInfo(70, 80 , 80, 0)		{ Name = "Alfa Town"},
				new CarStatsInfo(70, 80 , 60, 1)		{ Name = "Green Sun"},
				new CarStatsInfo(70, 70 , 80, 3)		{ Name = "Family Part"},
				new CarStatsInfo(90, 120, 70, 4)		{ Name = "Big Jim"},
				new CarStatsInfo(70, 120, 80, 6)		{ Name = "Solo"},
				new CarStatsInfo(100, 100, 60, 8)		{ Name = "Motor X"},
				new CarStatsInfo(90, 90, 70, 12)		{ Name = "Storm Rider"},
				new CarStatsInfo(70, 90, 70, 13)		{ Name = "Blues"},
			})
		{
			Name = ((!StaticData.RUL) ? "普通汽车" : "Обычные")
		};
		categoryList.Add(category);
		// Items go into the flat list one category at a time, so the list follows category order,
		// not ID order.
		itemsList.AddRange(category.Items);
		
		catId = 1;
		category = new CarStatsData(catId, maxData, new CarStatsInfo[]{
				new CarStatsInfo(70, 120 , 70, 2)		{ Name = "Melon S"},
				new CarStatsInfo(70, 120 , 80, 5)		{ Name = "Alfa Town Sport"},
				new CarStatsInfo(70, 160 , 70, 7)		{ Name = "Dominator"},
				new CarStatsInfo(70, 140 , 80, 10)		{ Name = "Discharge"},
			})
		{
			Name = ((!StaticData.RUL) ? "跑车" : "Спорткары")
		};
		categoryList.Add(category);
		itemsList.AddRange(category.Items);
		
		catId = 2;
		category = new CarStatsData(catId, maxData, new CarStatsInfo[]{
				new CarStatsInfo(90, 120 , 80, 11)		{ Name = "AmbulanceCar"},
				new CarStatsInfo(80, 100 , 80, 17)		{ Name = "Police2"},
				new CarStatsInfo(100, 70 , 80, 14)		{ Name = "Bank Car"},
				new CarStatsInfo(90, 60 , 80, 15)		{ Name = "Little Cargo"},
			})
		{
			Name = ((!StaticData.RUL) ? "特殊汽车" : "Спец.Транспорт")
		};
		categoryList.Add(category);
		itemsList.AddRange(category.Items);
		
		// The same item list is registered under slot indexes 0, 2 and 1, each with its own
		// resource path prefix. CreateGameCarByIDAtPosition asks for slot 2.
		InitPrefabs(0, itemsList, "Cars/Models/M_", false);
		InitPrefabs(2, itemsList, "Cars/Game/", false);
		InitPrefabs(1, itemsList, "Cars/Wrecked/W_", false);
	}
	
	public Stats[] ViewStats(CarsKinds elem)
	{
		// The enum value is used directly as the item ID, and item.Type then picks the category
		// whose ViewStats is used.
		CarStatsInfo item = GetInfo((int)elem);
		
		return GetData(item.Type).ViewStats(item);
	}
	
	/// <summary>
	/// Instantiates the slot-2 prefab, sets its colour through AboutCar.Details, then disables
	/// TSTrafficAI and TSNavigation on the new object. GetComponent returns null if the prefab
	/// lacks one of these components, and the call that follows would then throw.
	/// </summary>
	public AboutCar CreateGameCarByIDAtPosition(int ID, Vector3 pos, Quaternion qua, Color color)
	{
		GameObject car = UnityEngine.Object.Instantiate(GetPrefab(ID, 2), pos, qua);
		AboutCar ac = car.GetComponent<AboutCar>( );
		ac.Details.SetColor(color);
		TSNavigation nav = car.GetComponent<TSNavigation>( );
		car.GetComponent<TSTrafficAI>( ).enabled = false;
		nav.enabled = false;
		
		return ac;
	}
}
