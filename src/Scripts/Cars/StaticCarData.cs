/*
 * Static catalogue of car types, loaded once from Resources the first time the class is touched.
 * The static constructor parses the car info asset into InformationCar records keyed by ID and an
 * ID array, then attaches colour palettes from the colours asset. The remaining methods look up
 * palettes by ID, map IDs to prefabs through StaticDataObjects.Cars, and resolve a few effect
 * names to Resources paths. Other scripts, such as the wreck pool, use CountCars and
 * ArrayIndexAccessCars to size their own data.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class StaticCarData
{
	public const string PrefabCarName = "Car";
	public const string PrefabCarRoot = "Cars";
	private const string PrefabCarsPath = "Cars/PrefabCars/Car";//Prefab object
	private const string PrefabWCarsPath = "Cars/WreckedCars/Car_Wrecked";//Wrecked prefab object
	
	private const string ColorCarsPath = "Cars/Colors/colors";//Colors from any cars
	public const string InfoCarsPath = "Cars/car_info";//Info object
	
	private static readonly bool Cache = false;
	public static readonly int CountCars;
	public static readonly Dictionary<int, InformationCar> Cars;
	public static readonly int[] ArrayIndexAccessCars;

	public enum TypePrefabCar
	{
		Free = 0,
		Pay = 1,
		Unique = 2,
	}

	static StaticCarData()
	{
		// Records are separated by ';' and fields by ','. The four fields read below are ID,
		// prefab type, cache flag and traffic flag, with 1 meaning true for both flags.
		var bytes = Resources.Load<TextAsset>(InfoCarsPath).bytes;
		var strData = DataParser.MassByteToString(bytes);
		var allLines = strData.Split(';');
		var lenght = allLines.Length;

		if (lenght == 0)
		{
			Debug.LogError(typeof(StaticCarData) + " error: Bad Parse Car_Info.txt(;)");
			
			return;
		}

		var listData = new List<InformationCar>();

		// Records are walked from last to first, so listData, and with it ArrayIndexAccessCars,
		// holds IDs in reverse file order; blank records are skipped.
		for (int i = lenght - 1; i >= 0; i--)
		{
			var data = allLines[i].Split(',');

			if (string.IsNullOrWhiteSpace(allLines[i]))
				continue;

			var newData = new InformationCar();
			//0 - ID
			newData.ID = System.Convert.ToInt32(data[0]);
			//1 - TypePrefab
			newData.TypePrefab = (TypePrefabCar)System.Convert.ToInt32(data[1]);
			//2 - Cache
			newData.Cache = System.Convert.ToInt32(data[2]) == 1;
			//3 - UseInTraffic
			newData.UsedInDefaultTraffic = System.Convert.ToInt32(data[3]) == 1;

			listData.Add(newData);
		}

		CountCars = listData.Count;
		ArrayIndexAccessCars = new int[CountCars];
		Cars = new Dictionary<int, InformationCar>();

		for (int i = CountCars - 1; i >= 0; i--)
		{
			var item = listData[i];
			ArrayIndexAccessCars[i] = item.ID;
			// Dictionary.Add throws on a repeated ID, which makes the static constructor fail and
			// leaves the class unusable.
			Cars.Add(item.ID, item);
		}

		// Each colour record has the form ids=colours. For example, "3,5=255 0 0,0 0 255" gives
		// cars 3 and 5 the same two-entry palette of red and blue. Each channel must parse as a
		// byte from 0 to 255, and alpha is always 255.
		var colorsData = Resources.Load<TextAsset>(ColorCarsPath).text;
		var colorsHeads = colorsData.Split(';');

		for (int i = colorsHeads.Length - 1; i >= 0; i--)
		{
			if (string.IsNullOrWhiteSpace(colorsHeads[i]))
				continue;
			var nameData = colorsHeads[i].Split('=');
			var carIDs = nameData[0].Split(',');
			var colors = nameData[1].Split(',');
			var cnt = colors.Length;
			var packColors = new Color32[cnt];

			for (int j = cnt - 1; j >= 0; j--)
			{
				var rgb = colors[j].Split(' ');
				packColors[j] = new Color32(System.Convert.ToByte(rgb[0]), System.Convert.ToByte(rgb[1]), System.Convert.ToByte(rgb[2]), 255);
			}

			for (int j = carIDs.Length - 1; j >= 0; j--)
			{
				var carInfo = Cars[System.Convert.ToInt32(carIDs[j])];
				// All cars listed in one record share a single Color32 array instance.
				carInfo.Colors = packColors;
				carInfo.CountColors = cnt;
			}
		}
	}

	public static bool IsColorByID(int ID)
	{
		InformationCar data;
		return Cars.TryGetValue(ID, out data) && data.CountColors > 0;
	}

	public static bool GetRandomColorCarByID(int ID, out UnityEngine.Color color)
	{
		InformationCar data;
		if (Cars.TryGetValue(ID, out data) && data.CountColors > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
			// CountColors-1.
			color = data.Colors[Random.Range(0, data.CountColors)];
			return true;
		}
		else 
		{
			color = Color.white;
			return false;	
		}
		
	}
	
	/// <summary>
	/// Returns the palette size, or 0 for an unknown ID or a car without colours.
	/// </summary>
	public static int CheckColorCarByID(int ID)
	{
		InformationCar data;
		if (Cars.TryGetValue(ID, out data))
		{
			return data.CountColors;
		}
		return 0;
	}

	public static GameObject CreateCarByIDAtPosition(int ID, Vector3 pos, Quaternion qua)
	{
		return Object.Instantiate(GetPrefabCarID(ID), pos, qua);
	}

	public static GameObject GetPrefabCarID(int id)
	{
		// The ID is shifted down by one, so ID 1 requests index 0. The second argument is 2 in the
		// car lookups and 1 in the wreck lookups.
		return StaticDataObjects.Cars.GetPrefab(id - 1, 2);
	}

	public static GameObject GetPrefabWreckedCar(int id)
	{
		
		return StaticDataObjects.Cars.GetPrefab(id - 1, 1);
	}

	public static GameObject Get(string indexer)
	{
		return Resources.Load(GetPath(indexer)) as GameObject;
	}

	/// <summary>
	/// An unknown name reports an error with analytics sending on and returns an empty path.
	/// </summary>
	private static string GetPath(string name)
	{
		switch (name)
		{
			case "wheelSlipAsphalt":
				return "Cars/VisualEffects/WheelSlipAsphalt";
			case "CarEngineFire":
				return "Cars/VisualEffects/CarEngineFire";
			case "CarEngineSmoke":
				return "Cars/VisualEffects/CarEngineSmoke";
			case "Explosion":
				return "Game/VisualEffects/Explosion";
			case "Sparks":
				return "Game/VisualEffects/Sparks";
			default:
				EditorDebugError.AnyError(typeof(PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"",true);
				return string.Empty;
		}
	}

	

	public class InformationCar
	{
		public int ID;
		public GameObject Prefab;
		public GameObject WreckedPrefab;
		public Color32[] Colors;
		public int CountColors;
		public TypePrefabCar TypePrefab;
		public bool Cache;
		public bool UsedInDefaultTraffic;

		public GameObject GetPrefabCar()
		{
			return StaticDataObjects.Cars.GetPrefab(ID - 1, 2);
		}

		public GameObject GetPrefabWrecedCar()
		{
			return StaticDataObjects.Cars.GetPrefab(ID - 1, 1);
		}		
	}
}
