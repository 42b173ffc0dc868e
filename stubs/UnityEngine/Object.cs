// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: the object model and Unity's "destroyed == null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { HideInHierarchy = 1, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] readonly int instanceId = ++nextId;
        [NonSerialized] string objName = "";
        [NonSerialized] public HideFlags hideFlags;
        /// <summary>The Resources path of a loaded asset (null otherwise).</summary>
        [NonSerialized] internal string resourcePath;

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);

        internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool la = IsAlive(a), lb = IsAlive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        /// <summary>
        /// Empty body: nothing is marked to survive a scene load, whereas Unity keeps the target
        /// when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool inScene;
        /// <summary>True for objects that come from a prefab: they grow missing children and engine components.</summary>
        internal bool grows;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, false) { }
        public GameObject(string name, params Type[] components) : this(name, true, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool inScene, bool grows)
        {
            this.name = name;
            this.inScene = inScene;
            this.grows = grows;
            // Every GameObject gets a RectTransform here, while a GameObject created in Unity gets
            // a plain Transform.
            tr = new RectTransform();
            tr.go = this;
            components.Add(tr);
            if (inScene) Engine.roots.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => inScene && !destroyed && selfActive && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy);
        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type, true);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            // Unity returns null when no component matches; here an object from a prefab may add
            // the missing component instead if Engine.CanGrow accepts the type.
            if (grows && Engine.CanGrow(type)) return AddComponent(type);
            return null;
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Engine.Subtree(this))
            {
                // The object itself is searched even when inactive, while Unity returns components
                // only from active GameObjects unless includeInactive is set.
                if (!includeInactive && !go.activeInHierarchy && go != this) continue;
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) return c;
            }
            if (grows && Engine.CanGrow(type)) return AddComponent(type);
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Engine.Subtree(this).Where(g => includeInactive || g.activeInHierarchy || g == this).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value);

        public static GameObject Find(string name) => Engine.FindByName(name);
        /// <summary>
        /// An undefined tag just finds nothing here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.AllSceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public enum SendMessageOptions { DontRequireReceiver }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started, enabledState;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    /// <summary>
    /// The menu name is dropped here; Unity keeps it as componentMenu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
