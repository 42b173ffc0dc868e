// Stand-in for Unity's Debug, Application, PlayerPrefs, SystemInfo and JsonUtility, backed by the GAME_DATA folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8, LinuxPlayer = 13
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the player points it at the console.</summary>
        public static TextWriter Output = Console.Out;

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// context is ignored here; Unity uses it to link the message to that object in the Editor
        /// console.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }

        static void Write(LogType type, object message, string stack = "")
        {
            string text = message?.ToString() ?? "Null";
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            string shown = type == LogType.Exception && !string.IsNullOrEmpty(stack)
                ? text + "\n" + string.Join("\n", stack.Split('\n').Take(8)) : text;
            lock (typeof(Debug)) Output?.WriteLine(prefix + shown);
            lock (EngineHost.errors)
            {
                if (type == LogType.Exception) EngineHost.errors.Add(text + "\n" + stack);
                else if (type == LogType.Error) EngineHost.errors.Add(text);
            }
            Application.Raise(text, stack ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        internal static void Raise(string condition, string stack, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stack, type);
            var h = logMessageReceived;
            if (h == null) return;
            // As in Unity, this event is raised on the main thread only: logs from other threads wait for the next frame.
            if (!EngineHost.OnMainThread) { MainThread.Post(() => Raise2(h, condition, stack, type)); return; }
            Raise2(h, condition, stack, type);
        }

        static void Raise2(LogCallback h, string condition, string stack, LogType type)
        {
            try { h(condition, stack, type); }
            catch (Exception ex) { Console.Error.WriteLine("log handler failed: " + ex.Message); }
        }
        internal static void RaiseQuitting() => quitting?.Invoke();
        internal static void RaiseFocus(bool f) => focusChanged?.Invoke(f);

        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it; Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isFocused { get; internal set; } = true;
        /// <summary>
        /// A persistent folder inside EngineHost.DataFolder, created on each read, rather than
        /// Unity's per-user, per-platform location.
        /// </summary>
        public static string persistentDataPath { get { var p = Path.Combine(EngineHost.DataFolder, "persistent"); Directory.CreateDirectory(p); return p; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonNode> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(EngineHost.DataFolder, "playerprefs.json");

        static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, JsonNode>();
                if (File.Exists(loadedFrom))
                {
                    var obj = JsonNode.Parse(File.ReadAllText(loadedFrom)) as JsonObject;
                    if (obj != null) foreach (var kv in obj) values[kv.Key] = kv.Value?.DeepClone();
                }
                return values;
            }
        }

        /// <summary>
        /// Every Set and DeleteKey writes the whole file at once; Unity keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        static void Set(string key, JsonNode v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, JsonValue.Create(value));
        public static void SetString(string key, string value) => Set(key, JsonValue.Create(value ?? ""));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v is JsonValue jv && jv.TryGetValue(out int i) ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v is JsonValue jv && jv.TryGetValue(out string s) ? s : defaultValue;
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            var obj = new JsonObject();
            foreach (var kv in Values) obj[kv.Key] = kv.Value?.DeepClone();
            File.WriteAllText(FilePath, obj.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // A random id kept in device-id.txt, so it changes with the data folder; Unity
                // derives it from the device.
                var file = Path.Combine(EngineHost.DataFolder, "device-id.txt");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }
        public static string deviceModel => "Desktop Stand-in";
    }

    /// <summary>JSON of public (and [SerializeField]) fields, as Unity's JsonUtility does.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return ToNode(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            var obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object target)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (JsonNode.Parse(json) is JsonObject o) Fill(o, target);
        }

        /// <summary>
        /// Only fields declared on t and public ones it inherits are seen, so private
        /// [SerializeField] fields of base classes are skipped, which Unity's JsonUtility
        /// serializes.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
             .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));

        static JsonNode ToNode(object v, Type t)
        {
            // A null string becomes an empty string as in Unity, but any other null field is
            // written as JSON null, where Unity writes an empty array or a default object.
            if (v == null) return t == typeof(string) ? JsonValue.Create("") : null;
            if (v is string s) return JsonValue.Create(s);
            if (v is bool b) return JsonValue.Create(b);
            if (v is Enum) return JsonValue.Create(Convert.ToInt64(v));
            if (v is float || v is double || v is decimal) return JsonValue.Create(Convert.ToDouble(v));
            if (v.GetType().IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
            if (v is System.Collections.IList list)
            {
                var arr = new JsonArray();
                var et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                foreach (var x in list) arr.Add(ToNode(x, et));
                return arr;
            }
            var o = new JsonObject();
            foreach (var f in Fields(v.GetType())) o[f.Name] = ToNode(f.GetValue(v), f.FieldType);
            return o;
        }

        static void Fill(JsonObject o, object target)
        {
            foreach (var f in Fields(target.GetType()))
                if (o.TryGetPropertyValue(f.Name, out var n)) f.SetValue(target, FromNode(n, f.FieldType));
        }

        static object FromNode(JsonNode n, Type t)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n is JsonValue ? n.ToString() : n.ToJsonString();
            if (t == typeof(bool)) return n.GetValue<bool>();
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(n.GetValue<double>(), t);
            if (t.IsArray && n is JsonArray a)
            {
                var et = t.GetElementType();
                var arr = Array.CreateInstance(et, a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(FromNode(a[i], et), i);
                return arr;
            }
            if (typeof(System.Collections.IList).IsAssignableFrom(t) && n is JsonArray la)
            {
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                var et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                foreach (var x in la) list.Add(FromNode(x, et));
                return list;
            }
            if (n is JsonObject jo)
            {
                var obj = Activator.CreateInstance(t, true);
                Fill(jo, obj);
                return obj;
            }
            return null;
        }
    }
}
