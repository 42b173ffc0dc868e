// Stand-in for Unity's Resources: GameObjects come from the plain prefab files under Resources/ (or are blank prefabs), other assets are blank named placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        /// <summary>The folder holding the prefab files; by default Resources/ next to the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Unlike Unity, which gives null when no asset is at the path, this stub never fails on a
        /// missing file. GameObject and untyped loads give a blank prefab named after the last path
        /// segment. Other asset types give a blank placeholder of that type, or null only when the
        /// type is abstract or has no parameterless constructor.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            // An untyped load here always gives a GameObject, whereas Unity's untyped Load gives
            // whatever asset sits at the path.
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                // Untyped loads find a prefab file first; otherwise they give a blank prefab.
                return Cached(path, typeof(GameObject), () => Prefab.Load(path, Path.Combine(Root, path + ".prefab")));
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Load(path, typeof(GameObject));
                return go.GetComponent(type);
            }
            return Cached(path, type, () => Blank(type, LastPart(path)));
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return Array.CreateInstance(type, 0) as Object[];
            var result = new List<Object>();
            foreach (var f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
            {
                string name = Path.GetFileNameWithoutExtension(f);
                bool prefab = f.EndsWith(".prefab");
                // Files other than .prefab are not read: each becomes a blank placeholder named
                // after the file (a TextAsset for untyped loads), so unlike Unity the result
                // carries none of the file's contents.
                var asset = prefab ? Load(path + "/" + name, typeof(GameObject)) : Load(path + "/" + name, type == typeof(Object) ? typeof(TextAsset) : type);
                if (asset != null && type.IsInstanceOfType(asset)) result.Add(asset);
            }
            var arr = Array.CreateInstance(type, result.Count);
            for (int i = 0; i < result.Count; i++) arr.SetValue(result[i], i);
            return (Object[])arr;
        }

        static Object Cached(string path, Type type, Func<Object> make)
        {
            if (cache.TryGetValue((path, type), out var o) && Object.IsAlive(o)) return o;
            o = make();
            if (o != null && !(o is GameObject)) o.resourcePath = path;
            cache[(path, type)] = o;
            return o;
        }

        static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    /// <summary>
    /// Reads the plain prefab files: one object a line, children indented under their parent, a leading '-'
    /// for an inactive object, components in brackets with field values: <c>Name [Script(a=1, b=@Child/Sub)] [Text(text=hi)]</c>.
    /// A trailing '!' on a name (<c>Grid!</c>) stops that object growing missing children and components.
    /// </summary>
    internal static class Prefab
    {
        internal static GameObject Load(string path, string file)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // A missing file, like a file that fails to parse below, gives an empty GameObject
            // named after the last path segment instead of null.
            if (!File.Exists(file)) return new GameObject(name, false, true);
            try
            {
                return Parse(File.ReadAllLines(file), name);
            }
            catch (Exception ex)
            {
                Debug.LogError("Prefab " + file + ": " + ex.Message);
                return new GameObject(name, false, true);
            }
        }

        class Pending { public GameObject go; public string type; public List<(string key, string value)> fields; }

        internal static GameObject Parse(string[] lines, string fallbackName)
        {
            GameObject root = null;
            var stack = new List<(int indent, GameObject go)>();
            var pending = new List<Pending>();
            foreach (var raw in lines)
            {
                var line = raw.Replace("\t", "    ").TrimEnd();
                var trimmed = line.TrimStart();
                if (trimmed.Length == 0 || trimmed.StartsWith("#") || trimmed.StartsWith("//")) continue;
                int indent = line.Length - trimmed.Length;
                bool inactive = trimmed.StartsWith("-");
                if (inactive) trimmed = trimmed.Substring(1).TrimStart();
                int br = IndexOutsideQuotes(trimmed, '[');
                string name = (br < 0 ? trimmed : trimmed.Substring(0, br)).Trim();
                // "Name!": only the children listed (Find of a missing child gives null, for code that tests it).
                bool closed = name.EndsWith("!");
                // The third argument is false for names ending in '!', so Transform.Find on this
                // object gives null for a missing child instead of creating one.
                var go = new GameObject(name.TrimEnd('!'), false, !closed);
                go.selfActive = !inactive;
                while (stack.Count > 0 && stack[^1].indent >= indent) stack.RemoveAt(stack.Count - 1);
                if (stack.Count == 0)
                {
                    if (root != null) throw new FormatException("more than one root object: " + name);
                    root = go;
                }
                else
                {
                    var p = stack[^1].go.tr;
                    go.tr.parentTr = p;
                    p.children.Add(go.tr);
                }
                stack.Add((indent, go));
                if (br >= 0)
                    foreach (var spec in SplitTop(trimmed.Substring(br), ',', true))
                        pending.Add(ParseComponent(go, spec));
            }
            root ??= new GameObject(fallbackName, false, true);

            foreach (var p in pending)
            {
                var type = FindType(p.type);
                if (type == null) { Debug.LogError("Prefab " + fallbackName + ": no component type " + p.type); continue; }
                // A Transform entry sets values on the object's own transform rather than adding a
                // component; for other types the first existing component of exactly that type is
                // reused before a new one is added.
                var c = typeof(Transform).IsAssignableFrom(type) ? p.go.tr : p.go.components.FirstOrDefault(x => x.GetType() == type) ?? Engine.AddComponent(p.go, type, false);
                pendingValues.Add((c, p.fields));
            }
            foreach (var (c, fields) in pendingValues)
                foreach (var (key, value) in fields)
                    SetMember(root, c, key, value, fallbackName);
            pendingValues.Clear();
            return root;
        }

        static readonly List<(Component, List<(string, string)>)> pendingValues = new List<(Component, List<(string, string)>)>();

        static Pending ParseComponent(GameObject go, string spec)
        {
            spec = spec.Trim();
            int paren = spec.IndexOf('(');
            var p = new Pending { go = go, fields = new List<(string, string)>() };
            if (paren < 0) { p.type = spec.Trim(); return p; }
            p.type = spec.Substring(0, paren).Trim();
            int close = spec.LastIndexOf(')');
            string body = spec.Substring(paren + 1, (close < 0 ? spec.Length : close) - paren - 1);
            foreach (var part in SplitTop(body, ',', false))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                p.fields.Add((part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
            }
            return p;
        }

        static int IndexOutsideQuotes(string s, char ch)
        {
            bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '"') q = !q;
                else if (!q && s[i] == ch) return i;
            }
            return -1;
        }

        /// <summary>Splits at top-level separators. brackets: the text is a list of [..] groups, each group split again by commas.</summary>
        static List<string> SplitTop(string s, char sep, bool brackets)
        {
            var result = new List<string>();
            if (brackets)
            {
                int depth = 0, start = -1; bool q = false;
                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];
                    if (c == '"') q = !q;
                    if (q) continue;
                    if (c == '[') { if (depth == 0) start = i + 1; depth++; }
                    else if (c == ']') { depth--; if (depth == 0 && start >= 0) { result.AddRange(SplitTop(s.Substring(start, i - start), ',', false)); start = -1; } }
                }
                return result.Where(x => x.Trim().Length > 0).ToList();
            }
            var sb = new StringBuilder();
            int d = 0; bool quoted = false;
            foreach (char c in s)
            {
                if (c == '"') quoted = !quoted;
                if (!quoted)
                {
                    if (c == '(' || c == '[' || c == '{') d++;
                    else if (c == ')' || c == ']' || c == '}') d--;
                    else if (c == sep && d == 0) { result.Add(sb.ToString()); sb.Clear(); continue; }
                }
                sb.Append(c);
            }
            if (sb.ToString().Trim().Length > 0) result.Add(sb.ToString());
            return result;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name) && !x.IsAbstract);
                if (t != null) break;
            }
            if (t != null) typeCache[name] = t;
            return t;
        }

        static void SetMember(GameObject root, Component c, string key, string value, string prefabName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(key, flags | BindingFlags.DeclaredOnly);
                if (f != null && f.GetValue(c) is Events.UnityEventBase ev)
                {
                    // @path.Method: a persistent call to Method of the object at path (or of its component that has it).
                    int dot = value.LastIndexOf('.');
                    var go = Resolve(root, value.Substring(1, dot - 1));
                    string name = value.Substring(dot + 1);
                    Object target = go?.GetType().GetMethod(name) != null ? go : go?.components.FirstOrDefault(x => x.GetType().GetMethod(name) != null);
                    if (target == null) Debug.LogError("Prefab " + prefabName + ": no method " + value);
                    else ev.persistent.Add((target, name));
                    return;
                }
                if (f != null) { f.SetValue(c, Convert(root, value, f.FieldType, prefabName)); return; }
                var p = t.GetProperty(key, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(root, value, p.PropertyType, prefabName)); return; }
            }
            Debug.LogError("Prefab " + prefabName + ": " + c.GetType().Name + " has no field " + key);
        }

        static object Convert(GameObject root, string value, Type type, string prefabName)
        {
            value = value.Trim();
            if (value == "null") return null;
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var inner = value.StartsWith("[") && value.EndsWith("]") ? value.Substring(1, value.Length - 2) : value;
                var items = SplitTop(inner, ',', false).Select(x => Convert(root, x, et, prefabName)).ToList();
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var x in items) list.Add(x);
                return list;
            }
            if (value.StartsWith("@"))
            {
                var target = Resolve(root, value.Substring(1));
                if (target == null) { Debug.LogError("Prefab " + prefabName + ": no object " + value); return null; }
                if (type == typeof(GameObject) || type == typeof(Object)) return target;
                if (typeof(Component).IsAssignableFrom(type) || type.IsInterface) return target.GetComponent(type);
                return null;
            }
            if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\"")) value = value.Substring(1, value.Length - 2).Replace("\\n", "\n").Replace("\\\"", "\"");
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsEnum) return int.TryParse(value, out int ei) ? Enum.ToObject(type, ei) : Enum.Parse(type, value, true);
            if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(long)) return long.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(value.TrimEnd('f'), CultureInfo.InvariantCulture);
            if (type == typeof(double)) return double.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                var n = value.Trim('(', ')').Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
            throw new FormatException("cannot read " + value + " as " + type.Name);
        }

        /// <summary>@path: a path below the prefab's root ("." or empty is the root; a leading root name is allowed).</summary>
        static GameObject Resolve(GameObject root, string path)
        {
            path = path.Trim().Trim('/');
            if (path == "" || path == ".") return root;
            var t = FindNoGrow(root.tr, path);
            if (t == null && (path == root.name || path.StartsWith(root.name + "/")))
                t = path == root.name ? root.tr : FindNoGrow(root.tr, path.Substring(root.name.Length + 1));
            return t?.go;
        }

        static Transform FindNoGrow(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }
}
