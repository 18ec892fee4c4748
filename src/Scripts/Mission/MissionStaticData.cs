/*
 * Describes missions and their parts, and loads the main mission table from the JSON text resource
 * Missions/MissionTree when StaticMissionData is first used. A MissionInfo pairs a MissionData
 * with TreeParts, where each part's Binders list the parts that follow it. StaticMissionData also
 * resolves prefab paths and holds shared mission state. An editor-side helper builds linear
 * missions, appends them to MainTreeMissions and MainMissionsOpen, and writes the table back to
 * MissionTree.txt so that later loads read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class MissionData
{
    public int ID;
    public int CountParts;
    [NonSerialized]
    public string GameName;

    public string InnerPath;
    public MissionPartData[] Parts;

    /// <summary>
    /// Searches only the first CountParts entries of Parts, from last to first. On a miss it
    /// returns false with data set to null.
    /// </summary>
    public bool GetPart(int ID, out MissionPartData data)
    {
        for (int i = CountParts - 1; i >= 0; --i)
        {
            if (ID == Parts[i].ID)
            {
                data = Parts[i];
                return true;
            }
        }
        data = null;
        return false;
    }
    /// <summary>
    /// Uses the same backward search as GetPart. On a miss it returns false and an empty path.
    /// </summary>
    public bool GetPartPath(int ID, out string path)
    {
        for (int i = CountParts - 1; i >= 0; --i)
        {
            if (ID == Parts[i].ID)
            {
                path = Parts[i].InnerPath;
                return true;
            }
        }
        path = string.Empty;
        return false;
    }
}
public static class StaticMissionData
{
    const string PrefabsPath = "Missions/MissionPrefabs/";
    const string MainMissionTreePath = "Missions/MissionTree";
    const string MainMissionListPath = "Missions/MissionList";

    public static TableTreeMission MainTreeMissions;
    public static List<MissionInfo> MainMissionsOpen;
    public static bool EndMissions;

    public static MissionInfo[] CurrentMission;

    /// <summary>
    /// Runs once, when a member of the class is first used. It fills MainTreeMissions from the JSON
    /// in the text asset, so that asset must be a serialized TableTreeMission.
    /// </summary>
    static StaticMissionData()
    {
        TextAsset _data = Resources.Load<TextAsset>(MainMissionTreePath);

        MainTreeMissions = JsonUtility.FromJson<TableTreeMission>(_data.text);
    }

    /// <summary>
    /// Paths are relative to Missions/MissionPrefabs/ inside Resources. The result is null when no
    /// loaded asset is a GameObject.
    /// </summary>
    public static GameObject Get(string path)
    {
        return Resources.Load(PrefabsPath + path) as GameObject;
    }

    static bool SendError()
    {
        EditorDebugError.AnyError(typeof(StaticMissionData), "Bad parse Missions/MissionTree", true);
        return true;
    }

    [Serializable]
    public class TableTreeMission
    {
        /// <summary>
        /// Count is kept equal to Table.Length when the table is rebuilt below.
        /// </summary>
        public BindMissionInfo[] Table;
        public int Count;
    }

    [Serializable]
    public class BindMissionInfo
    {
        public MissionInfo Core;
        public MissionInfo[] Binders;
        public int Count;
    }

    [Serializable]
    public class BindMissionParts
    {
        public int Core;
        public int[] Binders;
        /// <summary>
        /// A Count of 0 marks the last part of a chain, and MissionInfo.NextPart stops scanning
        /// there.
        /// </summary>
        public int Count;
    }

    /// <summary>
    /// paths[0] is the mission prefab and paths[i + 1] is the prefab of part partIds[i], so paths
    /// needs exactly one more entry than partIds. For example, 4 paths go with 3 ids. Any other
    /// sizes only log an error and change nothing.
    /// </summary>
    static void TempSerializeData(int id, int[] partIds, string[] paths)
    {
        if (paths.Length == 0 || partIds.Length == 0 || paths.Length - 1 != partIds.Length)
        {
            Debug.LogError(typeof(StaticMissionData) + " error: paths.Length or partIds.Length is null or they not equal");
        }
        else
        {
            var info = new MissionInfo()
            {
                ClearForNewVersion = true,
                Data = new MissionData()
                {
                    CountParts = partIds.Length,
                    ID = id,
                    InnerPath = paths[0],
                    Parts = new MissionPartData[partIds.Length]
                }
            };

            for (int i = 0; i < info.Data.CountParts; ++i)
            {
                info.Data.Parts[i] = new MissionPartData()
                {
                    ID = partIds[i],
                    InnerPath = paths[i + 1]
                };
            }

            info.TreeParts = new BindMissionParts[info.Data.CountParts];

            // Links each part to the next id in partIds. For ids {0, 1, 2} this gives 0→1 and 1→2.
            for (int i = 0; i < info.Data.CountParts - 1; ++i)
            {
                info.TreeParts[i] = new BindMissionParts()
                {
                    Core = partIds[i],
                    Count = 1,
                    Binders = new int[] { partIds[i + 1] }
                };
            }

            // The last part gets Count 0 and no binders, which ends the chain for NextPart.
            info.TreeParts[info.Data.CountParts - 1] = new BindMissionParts()
            {
                Core = partIds[info.Data.CountParts - 1],
                Count = 0,
                Binders = new int[] { }
            };

            // MainMissionsOpen and MainTreeMissions.Table must already be set up, as
            // ExampleTempSerializeData does.
            MainMissionsOpen.Add(info);

            // Arrays have a fixed size, so the table is copied into a list, extended and turned
            // back into an array.
            var bufMain = new List<BindMissionInfo>(MainTreeMissions.Table);
            bufMain.Add(new BindMissionInfo()
            {
                Core = info,
                Binders = new MissionInfo[] { },
                Count = 0
            });

            MainTreeMissions.Table = bufMain.ToArray();
            MainTreeMissions.Count = MainTreeMissions.Table.Length;


            // FileMode.Create replaces the whole file, so each call writes out the full table
            // built up so far.
            using (FileStream fs = new FileStream(Application.dataPath + "/GameResources/newstuff/Resources/Missions/MissionTree.txt", FileMode.Create))
            {
                string text = JsonUtility.ToJson(MainTreeMissions);

                byte[] data = DataParser.StringToMassByte(text);
                fs.Write(data, 0, data.Length);
            }
        }
    }

    /// <summary>
    /// Resets the shared table and list, then registers missions 0 and 1, each with three chained
    /// parts. The file is therefore written twice, and the second write holds both missions.
    /// </summary>
    static void ExampleTempSerializeData()
    {

        MainMissionsOpen = new List<MissionInfo>();
        MainTreeMissions = new TableTreeMission();
        MainTreeMissions.Table = new BindMissionInfo[] { };

        string[] paths = new string[] { "Tutorial/MissionTutorialMain", "Tutorial/MissionTutorialPart1", "Tutorial/MissionTutorialPart2", "Tutorial/MissionTutorialPart3" };
        TempSerializeData(0, new int[] { 0, 1, 2 }, paths);
        paths = new string[] { "Mission2/Mission2Main", "Mission2/Mission2Part1", "Mission2/Mission2Part2", "Mission2/Mission2Part3" };
        TempSerializeData(1, new int[] { 0, 1, 2 }, paths);

    }

}
