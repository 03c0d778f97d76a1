// Stand-in for Unity's scene loading, Resources, TextAsset, PlayerPrefs, Debug and Application: scenes are built by
// the builders that the host registers, Resources reads files beside the build and makes blank placeholders for the
// missing art and prefabs, PlayerPrefs keep a JSON file, Debug writes to standard error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, KeyValuePair<string, Action>> builders = new Dictionary<int, KeyValuePair<string, Action>>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int pendingIndex = -1;
        static AsyncOperation pendingOperation;

        /// <summary>Host API (not Unity's): registers how the scene with this build index and name is built.</summary>
        public static void Register(int buildIndex, string name, Action build)
        {
            builders[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = builders.Where(b => b.Value.Key == sceneName).Select(b => b.Key).DefaultIfEmpty(-1).First();
            if (index < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in the build settings."); return null; }
            return LoadSceneAsync(index);
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pendingIndex = sceneBuildIndex;
            return pendingOperation = new AsyncOperation();
        }

        /// <summary>Loads the requested scene at the start of a frame: the roots not kept by DontDestroyOnLoad go, the
        /// builder makes the new ones (Awake and OnEnable once it is all built), then OnLevelWasLoaded.</summary>
        internal static void LoadPending()
        {
            if (pendingIndex < 0 || !pendingOperation.allowSceneActivation) return;
            int index = pendingIndex;
            AsyncOperation operation = pendingOperation;
            pendingIndex = -1;
            EngineHost.UnloadScene();
            KeyValuePair<string, Action> scene = builders[index];
            active = new Scene { name = scene.Key, buildIndex = index };
            using (EngineHost.Suspend()) EngineHost.BuildScene(scene.Value);
            EngineHost.LevelLoaded(index);
            operation.isDone = true;
        }

        internal static void ResetScenes()
        {
            active = new Scene { name = "", buildIndex = -1 };
            pendingIndex = -1;
        }
    }
}

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>Host API (not Unity's): the folders that stand for the game's Resources folders, separated by
        /// Path.PathSeparator; the first that holds a file wins.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Host API (not Unity's): called with each placeholder prefab once it is made, so that the host can
        /// give it what the missing prefab would hold.</summary>
        public static Action<GameObject> PlaceholderMade;

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>A file under Root answers as a TextAsset; missing art is a blank object named after the path, a
        /// missing prefab a blank placeholder prefab carrying the game's MonoBehaviour of its name.</summary>
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && found) return found;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = Root.Split(Path.PathSeparator).Select(root => Path.Combine(root, Path.GetDirectoryName(path) ?? ""))
                .Where(Directory.Exists).SelectMany(dir => Directory.GetFiles(dir, name + ".*")).FirstOrDefault();
            if (file != null && type.IsAssignableFrom(typeof(TextAsset))) found = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(TextAsset)) return null;
            else if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Prefab(name);
                found = typeof(Component).IsAssignableFrom(type) ? (Object)prefab.GetComponent(type) : prefab;
            }
            else found = (Object)Activator.CreateInstance(type, true);
            found.name = name;
            return cache[key] = found;
        }

        static GameObject Prefab(string name)
        {
            using (EngineHost.AsAsset(true))
            {
                var prefab = new GameObject(name) { placeholder = true };
                Type script = ScriptTypes().OrderBy(t => t.Name == name ? 0 : 1)
                    .FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
                if (script != null) prefab.AddComponent(script);
                if (PlaceholderMade != null) PlaceholderMade(prefab);
                return prefab;
            }
        }

        static List<Type> scriptTypes;
        static IEnumerable<Type> ScriptTypes()
        {
            return scriptTypes ?? (scriptTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToList());
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        internal static void ClearCache() { cache.Clear(); scriptTypes = null; }
    }

    public static class PlayerPrefs
    {
        /// <summary>Host API (not Unity's): the JSON file that Save writes and the first read loads.</summary>
        public static string FilePath = "PlayerPrefs.json";
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement v;
            return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonElement v;
            return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement v;
            return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        internal static void Forget() { values = null; }
    }

    public static class Debug
    {
        static void Write(string level, object message) { Console.Error.WriteLine(level + message); }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }

        /// <summary>Exceptions that the loop caught and logged, as Unity's console would show them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static void LogException(Exception exception) { Exceptions.Add(exception); Write("Exception: ", exception); }
    }
}

namespace UnityEngine.AI
{
    // BattleManager.SkillEffects.cs imports this namespace and uses nothing from it; a namespace exists only through a type.
    internal static class NamespaceMarker { }
}
