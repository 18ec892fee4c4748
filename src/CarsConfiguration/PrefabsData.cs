/*
 * Turns a short key into a Resources path and loads the asset there as a GameObject. Unknown keys
 * are reported through EditorDebugError and give back an empty path.
 */
using UnityEngine;

public class PrefabsData
{
	public static GameObject Get(string indexer)
	{
		// Resources.Load gives null when no asset exists at the path, and the "as" cast gives null
		// when the asset is not a GameObject. Callers must handle a null result.
		return Resources.Load(GetPath(indexer)) as GameObject;
	}

	static string GetPath(string name)
	{
		switch (name)
		{
			case "AIUnit":
				return "Prefab/AIUnit";
			case "SliderHP":
				return "Prefab/SliderHP";
			case "MiniGame":
				return "Prefab/MiniGame";
			case "Money":
				return "Prefab/Money";
			// Some keys differ from the asset name they load, such as "CheckPoint" loading
			// MiniMisCheckPoint, "Man" loading TaxiMan and "TargetMarker" loading Targeter.
			case "CheckPoint":
				return "Prefab/MiniMisCheckPoint";
			case "Man":
				return "Prefab/TaxiMan";
			case "LookTut":
				return "Prefab/LookTut";
			case "WalkTut":
				return "Prefab/WalkTut";
			case "WalkTut2":
				return "Prefab/WalkTut2";
			case "TargTut":
				return "Prefab/TargTut";
			case "ShootTut":
				return "Prefab/ShootTut";
			case "ShootTut3":
				return "Prefab/ShootTut3";
			case "MoveTut":
				return "Prefab/MoveTut";
			case "JumpTut":
				return "Prefab/JumpTut";
			case "TargetMarker":
				return "Prefab/Targeter";
			case "TargetMarkerNew":
				return "Prefab/TargetMarkerNew";
			case "PistolCash":
				return "Prefab/PistolCash";
			case "CheckPointArrow":
				return "Prefab/CheckPointArrow";
			// Map icon keys load from the Map folder rather than Prefab.
			case "IconMiniMap":
				return "Map/IconMiniMap";
			case "IconMap":
				return "Map/IconMap";
			case "TakenMoneyView":
				return "Prefab/TakenMoneyView";
			case "Icon":
				return "Map/Icon";
            case "QuestGiverNPC_0":
                return "NPC/Prefabs/QuestGiverNPC_0";
            case "Mission_TutorMainLevel":
                return "GameRailsBeginPlay/Prefabs/Mission_TutorMainLevel";
        }
		EditorDebugError.AnyError(typeof(PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"", true);
		return string.Empty;
	}
}
