// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        // Listeners set in a prefab file (Unity's persistent calls): a public method of the target, given the event's arguments.
        internal readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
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
        public void Invoke() { InvokePersistent(); foreach (var d in listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}
