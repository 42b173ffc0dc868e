// Stand-in for Unity's assets (Sprite, Material, AudioClip...) and engine components (Canvas, renderers, AudioSource, Animator, ParticleSystem): they keep state, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
    }

    // ---- assets ----

    public sealed class Sprite : Object
    {
    }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Blank clips last one second.</summary>
        public float length { get; internal set; } = 1f;
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
    }

    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public sealed class AnimationClip : Object
    {
        AnimationEvent[] clipEvents = new AnimationEvent[0];
        /// <summary>Blank clips last one second.</summary>
        public float length { get; set; } = 1f;
        public AnimationEvent[] events { get => clipEvents.ToArray(); set => clipEvents = value?.ToArray() ?? new AnimationEvent[0]; }
        public void AddEvent(AnimationEvent evt) => clipEvents = clipEvents.Append(evt).ToArray();
    }

    /// <summary>A blank controller holds one one-second clip that every state without a clip of its own plays.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> clips = new List<AnimationClip> { new AnimationClip { name = "default" } };
        public AnimationClip[] animationClips => clips.ToArray();
        internal AnimationClip Clip(string stateName) => clips.FirstOrDefault(x => x.name == stateName) ?? clips.FirstOrDefault();
    }

    // ---- components ----

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class Renderer : Component
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public void SetPositions(Vector3[] positions) { points = positions?.ToArray() ?? new Vector3[0]; }
    }

    /// <summary>No particles: it only knows whether it was told to play and for how long (duration, 1 s by default).</summary>
    public sealed class ParticleSystem : Component, IEngineComponent
    {
        float startedAt = -1f;
        bool paused;

        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        /// <summary>
        /// isPlaying turns false exactly duration seconds after Play unless loop is set; Unity's
        /// stays true until the particles already emitted have died.
        /// </summary>
        public bool isPlaying => startedAt >= 0 && !paused && (loop || Time.time - startedAt < duration);
        public bool isStopped => !isPlaying && !paused;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            startedAt = Time.time; paused = false;
            if (withChildren) foreach (var c in ChildSystems()) c.Play(false);
        }

        IEnumerable<ParticleSystem> ChildSystems() => gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

        void IEngineComponent.OnEngineEnable() { if (playOnAwake && startedAt < 0) startedAt = Time.time; }
        void IEngineComponent.OnEngineDisable() { }
    }

    /// <summary>Keeps what would be heard: the clip, volume and whether it is playing (a clip plays for its length unless looping).</summary>
    public sealed class AudioSource : Behaviour, IEngineComponent
    {
        float startedAt = -1f;
        float pausedAt = -1f;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        /// <summary>The last clip given to PlayOneShot (shown by the host).</summary>
        internal AudioClip lastOneShot;
        internal float oneShotAt = -1f;

        /// <summary>
        /// Playback length is measured with Time.time here, while Unity's audio runs on its own
        /// clock, unaffected by Time.timeScale.
        /// </summary>
        public bool isPlaying => enabled && clip != null && startedAt >= 0 && pausedAt < 0 && (loop || Time.time - startedAt < clip.length);
        public void Play() { startedAt = Time.time; pausedAt = -1; }
        public void Stop() { startedAt = -1; pausedAt = -1; }
        internal bool OneShotPlaying => lastOneShot != null && Time.time - oneShotAt < lastOneShot.length;

        void IEngineComponent.OnEngineEnable() { if (playOnAwake && clip != null && startedAt < 0) Play(); }
        void IEngineComponent.OnEngineDisable() { startedAt = -1; }
    }

    /// <summary>
    /// Plays named states as one-second clips (or the clip's length); as frames pass it fires the clips'
    /// AnimationEvents by calling the named methods on the object's scripts.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public float speed = 1f;
        /// <summary>Stand-in only, for prefab files: the clips' animation events, "state@time=function; ...".</summary>
        public string clipEvents
        {
            set
            {
                runtimeAnimatorController = new RuntimeAnimatorController();
                foreach (var spec in value.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    int at = spec.IndexOf('@'), eq = spec.IndexOf('=');
                    string clipName = spec.Substring(0, at);
                    float time = float.Parse(spec.Substring(at + 1, eq - at - 1), System.Globalization.CultureInfo.InvariantCulture);
                    var clip = runtimeAnimatorController.clips.FirstOrDefault(x => x.name == clipName);
                    if (clip == null) runtimeAnimatorController.clips.Add(clip = new AnimationClip { name = clipName, length = 0f });
                    clip.length = Math.Max(clip.length, time);
                    clip.AddEvent(new AnimationEvent { functionName = spec.Substring(eq + 1), time = time });
                }
            }
        }
        internal string state;
        internal float stateTime;
        readonly HashSet<AnimationEvent> fired = new HashSet<AnimationEvent>();

        /// <summary>
        /// Always restarts the state at time 0; in Unity, Play without a normalizedTime leaves a
        /// state that is already playing where it is.
        /// </summary>
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            var clip = runtimeAnimatorController?.Clip(stateName);
            stateTime = normalizedTime * (clip?.length ?? 1f);
            fired.Clear();
            if (clip != null) foreach (var e in clip.events) if (e.time < stateTime) fired.Add(e);
        }
        /// <summary>
        /// Does nothing here; Unity's Rebind rebuilds the bindings and returns the Animator to its
        /// default state.
        /// </summary>
        public void Rebind() { }
        public void Update(float deltaTime) => Advance(deltaTime);

        internal void Advance(float dt)
        {
            if (state == null || !isActiveAndEnabled) return;
            stateTime += dt * speed;
            FireDue();
        }

        /// <summary>
        /// Each event fires once per Play, because stateTime never wraps past the clip length;
        /// Unity fires them again on every loop of a looping clip.
        /// </summary>
        void FireDue()
        {
            if (state == null || runtimeAnimatorController == null) return;
            var clip = runtimeAnimatorController.Clip(state);
            foreach (var e in clip.events.OrderBy(x => x.time))
            {
                if (fired.Contains(e) || e.time > stateTime) continue;
                fired.Add(e);
                Fire(e);
                if (state == null || runtimeAnimatorController.Clip(state) != clip) return;
            }
        }

        /// <summary>
        /// A function that no script on the object defines is skipped silently; Unity logs an error
        /// that the AnimationEvent has no receiver.
        /// </summary>
        void Fire(AnimationEvent e)
        {
            foreach (var c in gameObject.components.ToList())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var t = c.GetType();
                if (Engine.FindMethod(t, e.functionName, 1) is MethodInfo m1)
                {
                    var pt = m1.GetParameters()[0].ParameterType;
                    object arg = pt == typeof(AnimationEvent) ? e : pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter
                        : pt == typeof(string) ? e.stringParameter : (object)e.objectReferenceParameter;
                    Engine.Call(c, e.functionName, arg);
                }
                else if (Engine.FindMethod(t, e.functionName, 0) != null) Engine.Call(c, e.functionName);
            }
        }
    }
}
