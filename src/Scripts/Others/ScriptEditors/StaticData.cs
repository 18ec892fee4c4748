/*
 * Holds the player's profile and writes it to PlayerPrefs. The static constructor loads PD on the
 * first use of StaticData. PlayerData reads and writes each public field as text by reflection,
 * under the key "PD." plus the field's name. Other code can register extra string records with
 * AddSaveRecord. SavePlayerData raises PreSave, saves PD and every record, flushes PlayerPrefs,
 * then raises SavePD.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Профиль игрока и его сохранение в PlayerPrefs. Загружается при первом обращении.
public static class StaticData
{
    public static bool RUL = Application.systemLanguage == SystemLanguage.Russian; // true - русский, false - китайский
    public static int MaxPlayerHealth = 100;
    public static int MaxPlayerArmor = 100;
    public static bool ChangeTutorialOnGame; // переход со сцены туториала в игру
    public static Color TutorialCarColor;

    /// <summary>
    /// Declared after MaxPlayerHealth, so the new PlayerData's CurrentHealth starts at 100. Field
    /// initializers run before the static constructor, so PD already exists when Load runs.
    /// </summary>
    public static PlayerData PD = new PlayerData();

    public static event Action PreSave, SavePD;

    // Дополнительные записи сохранения (ключ -> функция, отдающая строку)
    static Dictionary<string, Func<string>> records = new Dictionary<string, Func<string>>();

    static StaticData()
    {
        PD.Load();
    }

    // Патроны в одной пачке оружия (обойма)
    public static int GetCountAmmo(int id)
    {
        return StaticDataObjects.Weapons.GetInfo(id).MaxCountAmmoInCage;
    }

    public static string GetElement(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static void RemoveRecord(string key)
    {
        records.Remove(key);
    }

    public static void AddSaveRecord(string key, Action<string> load, Func<string> save, bool saveNow)
    {
        // load receives the stored string, or an empty string when the key was never saved.
        if (load != null)
            load(GetElement(key, string.Empty));
        records[key] = save;
        if (saveNow)
        {
            // With saveNow the key is written and flushed at once instead of waiting for
            // SavePlayerData.
            PlayerPrefs.SetString(key, save());
            PlayerPrefs.Save();
        }
    }

    public static void SavePlayerData()
    {
        if (PreSave != null)
            PreSave();
        PD.Save();
        foreach (KeyValuePair<string, Func<string>> rec in records)
            PlayerPrefs.SetString(rec.Key, rec.Value());
        PlayerPrefs.Save();
        if (SavePD != null)
            SavePD();
    }

    public class PlayerData
    {
        const string Prefix = "PD.";

        public int Money;
        public int CurrentHealth = MaxPlayerHealth;
        public int CurrentArmor;
        public int Sound = 1;
        public int[] CountAmmoWeapons = new int[5]; // индекс - WeaponsKinds
        public Dictionary<int, int> Clothes = new Dictionary<int, int>();
        public Dictionary<int, int> ClothesOnHero = new Dictionary<int, int>();
        public Dictionary<int, int> CompletedMissions = new Dictionary<int, int>();
        public long[] QuestGiverTimers = new long[16]; // ticks начала задержки, индекс - ID квестгивера

        public void Load()
        {
            // GetFields returns public fields only, so the private Prefix is skipped.
            foreach (FieldInfo f in GetType().GetFields())
            {
                // A missing key returns null and leaves the field's initial value in place.
                string s = PlayerPrefs.GetString(Prefix + f.Name, null);
                if (s != null)
                    f.SetValue(this, Parse(f.FieldType, s, f.GetValue(this)));
            }
        }

        public void Save()
        {
            foreach (FieldInfo f in GetType().GetFields())
                PlayerPrefs.SetString(Prefix + f.Name, ToText(f.GetValue(this)));
        }

        public void SaveOneElement(string name)
        {
            PlayerPrefs.SetString(Prefix + name, ToText(GetType().GetField(name).GetValue(this)));
            PlayerPrefs.Save();
        }

        static string ToText(object v)
        {
            // Arrays and dictionaries become comma-separated text; e.g. CountAmmoWeapons {3, 0, 0,
            // 0, 0} gives "3,0,0,0,0" and Clothes {1: 2, 4: 0} gives "1:2,4:0". Any other field is
            // written with ToString.
            if (v is int[])
                return string.Join(",", (int[])v);
            if (v is long[])
                return string.Join(",", (long[])v);
            if (v is Dictionary<int, int>)
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<int, int> p in (Dictionary<int, int>)v)
                    pairs.Add(p.Key + ":" + p.Value);
                return string.Join(",", pairs.ToArray());
            }
            return v.ToString();
        }

        static object Parse(Type t, string s, object def)
        {
            // An empty string gives no parts, so an array keeps its current values and a
            // dictionary loads empty.
            string[] parts = s.Length > 0 ? s.Split(',') : new string[0];
            if (t == typeof(int[]))
            {
                // Values are written into the existing array, so its length never changes: extra
                // stored numbers are ignored and missing ones keep their prior values.
                int[] arr = (int[])def;
                for (int i = 0; i < parts.Length && i < arr.Length; i++)
                    arr[i] = int.Parse(parts[i]);
                return arr;
            }
            if (t == typeof(long[]))
            {
                long[] arr = (long[])def;
                for (int i = 0; i < parts.Length && i < arr.Length; i++)
                    arr[i] = long.Parse(parts[i]);
                return arr;
            }
            if (t == typeof(Dictionary<int, int>))
            {
                Dictionary<int, int> dic = new Dictionary<int, int>();
                foreach (string p in parts)
                {
                    string[] kv = p.Split(':');
                    dic[int.Parse(kv[0])] = int.Parse(kv[1]);
                }
                return dic;
            }
            // Every remaining field is an int, read with int.Parse.
            return int.Parse(s);
        }
    }
}
