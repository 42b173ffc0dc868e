// Stand-in for Unity's coroutine scheduler, yield instructions, Invoke timers, Time and a main-thread queue for callbacks from other threads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>
    /// Holds only isDone, true from the start, so yielding one resumes on the next frame; Unity's
    /// AsyncOperation also has progress, priority and a completed event, and its isDone stays false
    /// until the work ends.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool yieldedAtEnd;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static bool inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.ToList())
                if (c.owner == owner) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator e && !(cur is CustomYieldInstruction))
                {
                    co.stack.Push(e);
                    continue;
                }
                co.wait = cur;
                co.yieldFrame = Time.frameCount;
                co.yieldedAtEnd = inEndOfFrame;
                if (cur is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        /// <summary>Resumes coroutines whose wait is over. endOfFrame: only WaitForEndOfFrame ones; fixed: only WaitForFixedUpdate ones.</summary>
        internal static void Tick(bool endOfFrame)
        {
            foreach (var co in running.ToList())
            {
                if (co.done) continue;
                if (!Object.IsAlive(co.owner) || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
                // A wait never ends in the frame (phase) it began, except waiting for another coroutine.
                bool later = co.yieldFrame < Time.frameCount;
                bool normal = !endOfFrame;
                bool ready;
                switch (co.wait)
                {
                    case WaitForEndOfFrame _: ready = endOfFrame && (later || !co.yieldedAtEnd); break;
                    case WaitForSeconds _: ready = normal && later && Time.time >= co.resumeAt; break;
                    case CustomYieldInstruction c: ready = normal && later && !c.keepWaiting; break;
                    case AsyncOperation a: ready = normal && later && a.isDone; break;
                    case Coroutine other: ready = normal && other.done; break;
                    default: ready = normal && later; break;
                }
                if (!ready) continue;
                inEndOfFrame = endOfFrame;
                Advance(co);
                inEndOfFrame = false;
            }
        }
    }

    internal static class Invoker
    {
        class Entry { public MonoBehaviour owner; public string method; public float at; public float repeat; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Cancel(MonoBehaviour owner, string method) =>
            entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));

        internal static void Tick()
        {
            foreach (var e in entries.ToList())
            {
                if (!entries.Contains(e) || Time.time < e.at) continue;
                if (!Object.IsAlive(e.owner)) { entries.Remove(e); continue; }
                if (e.repeat > 0) e.at += e.repeat; else entries.Remove(e);
                if (e.owner.go.activeInHierarchy) Engine.Call(e.owner, e.method);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Queue of callbacks from other threads (HTTP, sockets): Post from any thread; the frame loop runs them
    /// on the main thread at the start of each frame, in order.
    /// </summary>
    public static class MainThread
    {
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        public static void Post(Action action)
        {
            if (action != null) queue.Enqueue(action);
        }

        internal static void Drain()
        {
            int n = queue.Count;
            while (n-- > 0 && queue.TryDequeue(out var a))
            {
                try { a(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }
}
