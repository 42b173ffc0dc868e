// Stand-in for Unity's Instantiate: copies a GameObject tree and its components, remapping references that point inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            var src = srcGo.tr;
            foreach (var pair in map) CopyFields(pair.Key as Component, pair.Value as Component, map);
            // Linked by hand so that no life-cycle message runs before the whole copy is ready.
            bool inScene = parent == null || parent.go.inScene;
            foreach (var g in Engine.Subtree(copy)) g.inScene = inScene;
            if (parent != null)
            {
                copy.tr.parentTr = parent;
                parent.children.Add(copy.tr);
                if (worldSpace && !position.HasValue)
                {
                    copy.tr.position = src.position;
                    copy.tr.rotation = src.rotation;
                }
            }
            else Engine.roots.Add(copy);
            if (position.HasValue) copy.tr.position = position.Value;
            if (rotation.HasValue) copy.tr.rotation = rotation.Value;

            if (copy.activeInHierarchy)
                foreach (var g in Engine.Subtree(copy).ToList())
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (var c in g.components.ToList()) Engine.Activate(c);
                }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, src.grows) { tag = src.tag, layer = src.layer };
            go.selfActive = src.selfActive;
            map[src] = go;
            map[src.tr] = go.tr;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.tr.children)
            {
                var cc = CopyTree(child.go, map);
                cc.tr.parentTr = go.tr;
                go.tr.children.Add(cc.tr);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            // Assets are copied field by field, so the clone shares arrays, lists and nested
            // objects with the original, unlike Unity, where an instantiated asset gets its own
            // serialized copy of them.
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (var f in Fields(original.GetType(), true)) f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> Fields(Type type, bool engineType)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>)) continue;
                    list.Add(f);
                }
            fieldCache[type] = list;
            return list;
        }

        /// <summary>Copies the serialized fields of src into dst (engine components: all their fields).</summary>
        internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src == null) return;
            if (src is Transform st)
            {
                var dt = (Transform)dst;
                dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
                if (st is RectTransform sr && dt is RectTransform dr)
                {
                    dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot;
                }
                return;
            }
            if (src is Behaviour sb) ((Behaviour)dst).isEnabled = sb.isEnabled;
            foreach (var f in Fields(src.GetType(), false)) f.SetValue(dst, Remap(f.GetValue(src), map));
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(src) is Events.UnityEventBase se && se.persistent.Count > 0 && f.GetValue(dst) is Events.UnityEventBase de)
                        foreach (var (target, method) in se.persistent) de.persistent.Add(((Object)Remap(target, map), method));
        }

        /// <summary>
        /// Only Object references, arrays and List&lt;T&gt; are rebuilt here; a nested
        /// [Serializable] class is passed through as the same instance, so original and copy share
        /// it and references inside it are not remapped, whereas Unity's Instantiate gives the copy
        /// its own version with remapped references.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return (object)o != null && map.TryGetValue(o, out var m) ? m : value;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var x in list) copy.Add(Remap(x, map));
                return copy;
            }
            return value;
        }
    }
}
