// Stand-in for the Unity player loop: scene registry, life-cycle messages (Awake/OnEnable/Start/Update/...), destroy at end of frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>Every component that had Awake run, in creation order (the order of Update calls).</summary>
        internal static readonly List<Component> live = new List<Component>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        // ---- tree ----

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.tr.children.ToList())
                foreach (var g in Subtree(c.go)) yield return g;
        }

        /// <summary>Breadth-first over the scene, root objects first.</summary>
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var queue = new Queue<GameObject>(roots.ToList());
            while (queue.Count > 0)
            {
                var go = queue.Dequeue();
                if (go.destroyed) continue;
                yield return go;
                foreach (var c in go.tr.children.ToList()) queue.Enqueue(c.go);
            }
        }

        internal static GameObject FindByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string rootName = i < 0 ? path : path.Substring(0, i);
                foreach (var r in roots.ToList())
                {
                    if (r.name != rootName || !r.activeInHierarchy) continue;
                    var t = i < 0 ? r.tr : r.tr.Find(path.Substring(i + 1));
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
                return null;
            }
            return AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal static void Reparent(Transform t, Transform p)
        {
            var go = t.go;
            bool wasActive = go.activeInHierarchy;
            if (t.parentTr != null) t.parentTr.children.Remove(t);
            else roots.Remove(go);
            t.parentTr = p;
            bool inScene = p == null ? go.inScene : p.go.inScene;
            if (p != null) p.children.Add(t);
            else if (inScene) roots.Add(go);
            foreach (var g in Subtree(go)) g.inScene = inScene;
            ActiveChanged(go, wasActive);
        }

        // ---- life cycle ----

        internal static bool CanGrow(Type type) =>
            type.Assembly == engineAssembly && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)
            && type != typeof(Transform) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);

        internal static Component AddComponent(GameObject go, Type type, bool runLifeCycle)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: not a component type: " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.tr;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !go.components.Any(req.IsInstanceOfType)) AddComponent(go, req, runLifeCycle);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (runLifeCycle && go.activeInHierarchy) Activate(c);
            return c;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.selfActive == value) return;
            bool was = go.activeInHierarchy;
            go.selfActive = value;
            ActiveChanged(go, was);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the subtree of go after its activeInHierarchy may have changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var g in Subtree(go))
            {
                if (g != go && !g.selfActive) continue;
                if (!IsUnder(g, go)) continue;
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed || c.go != g) continue;
                    if (now) Activate(c);
                    else Deactivate(c, true);
                }
            }
        }

        static bool IsUnder(GameObject g, GameObject top)
        {
            for (var t = g.tr; t != null && t.go != top; t = t.parentTr)
                if (!t.go.selfActive) return false;
            return true;
        }

        internal static void Activate(Component c)
        {
            if (!c.go.activeInHierarchy || c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                live.Add(c);
                if (c is MonoBehaviour) Call(c, "Awake");
                if (c.destroyed || !c.go.activeInHierarchy) return;
            }
            bool enabled = !(c is Behaviour b) || b.enabled;
            if (enabled && !c.enabledState)
            {
                c.enabledState = true;
                if (c is MonoBehaviour) Call(c, "OnEnable");
                else if (c is IEngineComponent ec) ec.OnEngineEnable();
            }
        }

        internal static void Deactivate(Component c, bool objectInactive)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                if (c is MonoBehaviour) Call(c, "OnDisable");
                else if (c is IEngineComponent ec) ec.OnEngineDisable();
            }
            if (objectInactive && c is MonoBehaviour mb) { Coroutines.StopAll(mb); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b, false);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            pendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void RunPendingDestroys()
        {
            var due = pendingDestroy.Where(p => p.time <= Time.time).ToList();
            pendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.selfActive = false;
                    ActiveChanged(go, true);
                }
                var all = Subtree(go).ToList();
                foreach (var g in all)
                    foreach (var c in g.components.ToList())
                        Kill(c);
                if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
                else roots.Remove(go);
                go.tr.parentTr = null;
                foreach (var g in all) g.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                Deactivate(c, true);
                Kill(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invoker.Cancel(mb, null); }
            c.destroyed = true;
            live.Remove(c);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message method by reflection (any access level); exceptions are logged as Unity does.</summary>
        internal static object Call(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(c, args.Length == 0 ? null : args);
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // whatever its name, so an IEnumerator Update becomes a coroutine each frame;
                // Unity accepts a coroutine only for some messages such as Start, and for Update
                // it logs a script error instead of running it.
                if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e);
                return r;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed) continue;
                if (value != null && FindMethod(c.GetType(), name, 1) != null) Call(c, name, value);
                else if (FindMethod(c.GetType(), name, 0) != null) Call(c, name);
            }
        }

        /// <summary>Live behaviours that take part in the frame: awake, active and enabled.</summary>
        internal static List<MonoBehaviour> Running() =>
            live.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.isActiveAndEnabled).ToList();

        internal static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var todo = Running().Where(b => !b.started).ToList();
                if (todo.Count == 0) return;
                foreach (var b in todo)
                {
                    if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var b in Running())
                if ((b.started || name.StartsWith("OnApplication")) && !b.destroyed && b.isActiveAndEnabled) Call(b, name, args);
        }
    }

    /// <summary>Engine components that react to being enabled or disabled (audio, animator).</summary>
    internal interface IEngineComponent
    {
        void OnEngineEnable();
        void OnEngineDisable();
    }
}
