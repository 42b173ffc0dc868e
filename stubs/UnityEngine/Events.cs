// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        // Listeners set in a prefab file (Unity's persistent calls): a public method of the target, given the event's arguments.
        internal readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
        public int GetPersistentEventCount() => persistent.Count;
        internal int ListenerCount => listeners.Count;
        protected void InvokeAll(params object[] args)
        {
            InvokePersistent(args);
            foreach (var d in listeners.ToArray()) d.DynamicInvoke(args);
        }
        protected void InvokePersistent(params object[] args)
        {
            foreach (var (target, method) in persistent.ToArray())
            {
                if (!Object.IsAlive(target)) continue;
                var types = Array.ConvertAll(args, a => a?.GetType() ?? typeof(object));
                var m = target.GetType().GetMethod(method, types);
                if (m != null) m.Invoke(target, args);
                else target.GetType().GetMethod(method, Type.EmptyTypes)?.Invoke(target, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { InvokePersistent(); foreach (var d in listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (var d in listeners.ToArray()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
