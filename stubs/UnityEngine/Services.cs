// Stand-in for UnityEngine's static services: Time, Application, Debug (to the console), Screen,
// QualitySettings, PlayerPrefs (real: kept in a file, StandIn.PlayerPrefsPath), JsonUtility (real,
// Unity's rules) and SceneManager (asynchronous loads of the scenes registered with StandIn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            // smoothDeltaTime is just the frame's delta here, unlike Unity, which smooths it over
            // recent frames.
            smoothDeltaTime = deltaTime;
            time += deltaTime;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Gives the program's own folder, unlike Unity, whose dataPath is the game's data folder
        /// in a player and the project's Assets folder in the editor.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static void Quit()
        {
            PlayerPrefs.Save();
            // Frames stop, but no OnApplicationQuit message goes to the scripts, unlike Unity,
            // which sends it before quitting.
            StandIn.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen { public static int sleepTimeout = -2; }
    public static class QualitySettings { public static int antiAliasing; }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(StandIn.PlayerPrefsPath)
                        ? JsonSerializer.Deserialize<Store>(File.ReadAllText(StandIn.PlayerPrefsPath)) : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; }
        public static void Save()
        {
            if (store != null) File.WriteAllText(StandIn.PlayerPrefsPath, JsonSerializer.Serialize(store));
        }

        static void Remove(string key)
        {
            Data.Ints.Remove(key);
            Data.Strings.Remove(key);
        }
    }

    /// <summary>Unity's rules: the kept fields (see Serialization), nested [Serializable] objects,
    /// arrays and lists; enums as numbers; object references are left out.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                WriteObject(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            // Any type is made and filled here, unlike Unity, whose FromJson throws for a
            // MonoBehaviour or ScriptableObject type.
            object obj = Serialization.Create(typeof(T));
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadObject(doc.RootElement, obj);
            }
            return (T)obj;
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Serialization.Fields(obj.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(object)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            Type element = Serialization.ElementType(t);
            if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? string.Empty);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (element != null)
            {
                w.WriteStartArray();
                if (v != null && !typeof(Object).IsAssignableFrom(element))
                    foreach (object item in (System.Collections.IEnumerable)v) WriteValue(w, item, element, depth + 1);
                w.WriteEndArray();
            }
            else if (depth < 10) WriteObject(w, v ?? Serialization.Create(t), depth + 1);
            else w.WriteNullValue();
        }

        static void ReadObject(JsonElement e, object obj)
        {
            foreach (FieldInfo f in Serialization.Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement p) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(object))
                    f.SetValue(obj, ReadValue(p, f.FieldType));
        }

        static object ReadValue(JsonElement p, Type t)
        {
            Type element = Serialization.ElementType(t);
            if (t.IsEnum) return Enum.ToObject(t, p.GetInt64());
            if (t == typeof(bool)) return p.GetBoolean();
            if (t == typeof(string)) return p.ValueKind == JsonValueKind.String ? p.GetString() : string.Empty;
            if (t == typeof(ulong)) return p.GetUInt64();
            if (t.IsPrimitive) return Convert.ChangeType(p.GetDouble(), t);
            if (element != null)
            {
                var items = new List<object>();
                if (p.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in p.EnumerateArray()) items.Add(ReadValue(item, element));
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object obj = Serialization.Create(t);
            if (p.ValueKind == JsonValueKind.Object) ReadObject(p, obj);
            return obj;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        class Load
        {
            public string name;
            public AsyncOperation op;
        }
        static List<Load> loads = new List<Load>();

        /// <summary>Progress climbs to 0.9 over two frames, then waits for allowSceneActivation.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // The mode is ignored: an additive load still destroys the loaded root objects through
            // StandIn.LoadScene, unlike Unity, where Additive keeps the open scenes.
            var op = new AsyncOperation();
            // A name that was never registered is accepted here and fails only when the load
            // completes, with a KeyNotFoundException from StandIn.LoadScene, unlike Unity, which
            // logs an error and returns null.
            loads.Add(new Load { name = sceneName, op = op });
            return op;
        }

        internal static void Step()
        {
            foreach (Load load in loads.ToArray())
            {
                if (load.op.progress < 0.9f) load.op.progress = Math.Min(0.9f, load.op.progress + 0.45f);
                else if (load.op.allowSceneActivation)
                {
                    loads.Remove(load);
                    StandIn.LoadScene(load.name);
                    load.op.progress = 1f;
                    load.op.isDone = true;
                }
            }
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
