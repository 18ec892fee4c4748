// Stand-in for Unity's static services (Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, SceneManager, Random, JsonUtility): written for this project from its callers, no
// Unity source.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Holds the static services the game code reads. The clock moves one frame at a time through
    /// Time.Advance, and key and touch state is set through internal methods. PlayerPrefs keeps
    /// type-prefixed strings in a JSON file, Resources reads from a folder beside the program,
    /// Random uses a seeded generator, and JsonUtility serializes fields only.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// In this stub this grows by the dt passed to Advance, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static float timeSinceLevelLoadStart;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void ResetClock()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = timeSinceLevelLoadStart = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly List<Touch> touchList = new List<Touch>();

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
                pressed.Add(key);
            if (!down)
                held.Remove(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            touchList.Clear();
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static int touchCount
        {
            get { return touchList.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi { get; internal set; } = 160f;
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        Russian
    }

    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static string persistentDataPath { get; internal set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.WriteLog(message?.ToString() ?? "Null");
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            EngineHost.WriteLog("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        /// <summary>
        /// DrawRay and DrawLine do nothing in this stub; Unity draws them in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f)
        {
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    Reload();
                return values;
            }
        }

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        static string Get(string key, char kind)
        {
            return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == kind ? v.Substring(2) : null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i:" + value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s:" + value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject prefab = EngineHost.LoadPrefab(path);
                if (prefab != null || type == typeof(GameObject))
                    return prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                foreach (string ext in TextExtensions)
                {
                    string file = Path.Combine(root, path + ext);
                    if (File.Exists(file))
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(Object) && EngineHost.ArtType(path) != null)
                    return Load(path, EngineHost.ArtType(path));
                return null;
            }
            // For any other non-component type, this stub returns a new placeholder named after
            // the path even when no asset exists there; Unity returns null for a missing asset.
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type))
                return null;
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// In this stub this reads from the same Resources folder as Load, not from Unity's
        /// built-in resources.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return Load<T>(path);
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0, so every run gives the same sequence; Unity seeds
        /// differently at startup.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        /// <summary>
        /// NextDouble never returns 1, so value and the float Range exclude their upper end here;
        /// in Unity both are inclusive.
        /// </summary>
        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } }
        };

        static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsNotSerialized)
                    info.Properties.RemoveAt(i);
            // GetFields does not return private fields declared in base classes, so
            // [SerializeField] fields there are not serialized in this stub; Unity serializes
            // them.
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (f.IsDefined(typeof(SerializeField), true))
                {
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    FieldInfo field = f;
                    p.Get = o => field.GetValue(o);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(Options) { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(EngineHost.SceneIndex(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return EngineHost.RequestScene(sceneBuildIndex, true);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(EngineHost.SceneIndex(sceneName));
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.ActiveSceneName, buildIndex = EngineHost.ActiveSceneIndex };
        }
    }
}
