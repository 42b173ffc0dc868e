// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: a plain device with no Java: every call is logged and answers the default value.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        readonly object[] ctorArgs;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            ctorArgs = args ?? new object[0];
        }

        public override string ToString() => className == "java.lang.String" && ctorArgs.Length == 1 ? "\"" + ctorArgs[0] + "\"" : "new " + className + "(" + Args(ctorArgs) + ")";

        static string Args(object[] args) => string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a?.ToString() ?? "null"));

        public void Call(string methodName, params object[] args) => Debug.Log("[device] " + className + "." + methodName + "(" + Args(args) + ")");
        public void CallStatic(string methodName, params object[] args) => Debug.Log("[device] " + className + "." + methodName + "(" + Args(args) + ")");
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default; }
        public T GetStatic<T>(string fieldName) { Debug.Log("[device] " + className + "." + fieldName); return Value<T>(className + "." + fieldName); }
        // A Java object field (e.g. UnityPlayer.currentActivity) is a stand-in object named after the field, so calls on it are logged too.
        static T Value<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public override string ToString() => className;
    }
}
