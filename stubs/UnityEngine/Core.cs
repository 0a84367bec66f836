// Stand-in for the Unity engine, written for this project: logging, application paths, resources, settings, JSON and input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + text);
            Application.Raise(text, Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception)
        {
            Console.WriteLine("[Exception] " + exception);
            Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
        /// <summary>
        /// Draws nothing here, whereas Unity draws the line in the Scene view while the editor
        /// runs.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/');
        public static string persistentDataPath { get { string p = Path.Combine(AppContext.BaseDirectory, "PersistentData"); Directory.CreateDirectory(p); return p.Replace('\\', '/'); } }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1920 by 1080 here, whereas Unity reports the size of the
        /// current screen or game window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF');
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object mAsset;
        internal ResourceRequest(Object asset) { mAsset = asset; }
        public Object asset => mAsset;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> sProvided = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
        internal static void Reset() { sProvided.Clear(); sLoaded.Clear(); }

        static Object Find(string path, Type type)
        {
            path = path.Replace('\\', '/');
            if (sProvided.TryGetValue(path, out var provided)) return Fit(provided, type);
            if (sLoaded.TryGetValue(path, out var loaded) && loaded != null) return Fit(loaded, type);
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"));
            if (file == null) return null;
            // Every file found that is not .wav is read as a TextAsset here, so prefabs, textures
            // and the other asset types Unity imports from Resources are never produced.
            Object asset = file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase) ? AudioClip.FromWav(file) : new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            sLoaded[path] = asset;
            return Fit(asset, type);
        }

        static Object Fit(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static T Load<T>(string path) where T : Object => (T)Find(path, typeof(T));
        /// <summary>
        /// The asset is found during this call, before the request is returned, whereas Unity loads
        /// it in the background over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Find(path, typeof(Object)));
        /// <summary>Nothing here tracks which assets are still referenced, so nothing is freed.</summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in sLoaded.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList()) sLoaded.Remove(key);
        }
        public static Object GetBuiltinResource(Type type, string path)
        {
            if (!sLoaded.TryGetValue("builtin:" + path, out var o))
            {
                // Gives a new, empty instance of the asked type named after the path, not Unity's
                // real built-in asset.
                o = (Object)Activator.CreateInstance(type, true);
                o.name = Path.GetFileNameWithoutExtension(path);
                sLoaded["builtin:" + path] = o;
            }
            return o;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this process's memory and only ints are held, whereas Unity keeps
        /// PlayerPrefs on disk between runs and also stores floats and strings.
        /// </summary>
        static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();
        internal static void Reset() => sValues.Clear();
        public static void SetInt(string key, int value) => sValues[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => sValues.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    }

    /// <summary>Unity's rules (public and [SerializeField] fields, no properties, no dictionaries), handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions sOptions = Make(false);
        static readonly JsonSerializerOptions sPretty = Make(true);

        static JsonSerializerOptions Make(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                if (info.Kind != JsonTypeInfoKind.Object) return;
                info.Properties.Clear();
                for (Type t = info.Type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                        if (typeof(System.Collections.IDictionary).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        var field = f;
                        var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = o => field.GetValue(o);
                        p.Set = (o, v) => field.SetValue(o, v);
                        info.Properties.Add(p);
                    }
                if (info.CreateObject == null && !info.Type.IsAbstract) info.CreateObject = () => Activator.CreateInstance(info.Type, true);
            });
            return new JsonSerializerOptions { TypeInfoResolver = resolver, WriteIndented = indented, IncludeFields = true };
        }

        public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? sPretty : sOptions);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, sOptions);
    }

    /// <summary>Layer and sorting-layer names from ProjectSettings/TagManager.asset.</summary>
    static class TagManager
    {
        static string[] sLayers;
        static List<(string name, int id)> sSorting;

        static void Read()
        {
            if (sLayers != null) return;
            sLayers = new string[32];
            sSorting = new List<(string, int)>();
            string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
            // With no TagManager.asset every layer and sorting layer name is unknown here, while
            // Unity always has its built-in ones such as Default.
            if (!File.Exists(file)) return;
            string section = null; int layer = 0; string sortName = null;
            foreach (var raw in File.ReadAllLines(file))
            {
                string line = raw.TrimEnd();
                if (line.StartsWith("  ") && !line.StartsWith("  -") && !line.StartsWith("    ")) section = line.Trim().TrimEnd(':');
                else if (section == "layers" && line.StartsWith("  -")) { if (layer < 32) sLayers[layer++] = line.Substring(3).Trim(); }
                else if (section == "m_SortingLayers" && line.StartsWith("  - name:")) sortName = line.Substring(9).Trim();
                else if (section == "m_SortingLayers" && line.Trim().StartsWith("uniqueID:") && sortName != null)
                {
                    sSorting.Add((sortName, int.Parse(line.Trim().Substring(9).Trim())));
                    sortName = null;
                }
            }
        }

        internal static int NameToLayer(string name) { Read(); return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(sLayers, name); }
        internal static List<(string name, int id)> Sorting { get { Read(); return sSorting; } }
    }

    public struct LayerMask
    {
        int mMask;
        public static implicit operator int(LayerMask mask) => mask.mMask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mMask = intVal };
        public static int NameToLayer(string layerName) => TagManager.NameToLayer(layerName);
    }

    public struct SortingLayer
    {
        public static int NameToID(string name) => TagManager.Sorting.FirstOrDefault(s => s.name == name).id;
        public static string IDToName(int id) => TagManager.Sorting.FirstOrDefault(s => s.id == id).name;
        public static int GetLayerValueFromName(string name) => TagManager.Sorting.FindIndex(s => s.name == name) is int i && i >= 0 ? i : 0;
    }

    public enum KeyCode
    {
        None = 0,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>State that the host or a test sets for the current frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis never set gives 0 here, whereas Unity throws an ArgumentException for an axis
        /// name not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            keysHeld.Clear(); keysDown.Clear(); keysUp.Clear(); axes.Clear();
        }
    }
}
