// Stand-in for Unity's assets (Sprite, Texture, Material, AudioClip...) and engine components (Canvas, Camera, renderers, AudioSource, Animator, ParticleSystem): they keep state, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0, uv1, uv2, uv3;
        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255), normal = Vector3.back };
    }

    // ---- assets ----

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public static Texture2D whiteTexture => new Texture2D(1, 1) { name = "white" };
        public bool LoadImage(byte[] data) => data != null;
        public void Apply() { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) => Color.white;
        public byte[] EncodeToPNG() => new byte[0];
    }

    public class RenderTexture : Texture { }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D(1, 1);
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        public Rect textureRect => rect;
        public Vector2 pivot => new Vector2(texture.width / 2f, texture.height / 2f);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(texture.width, texture.height, 0));
        public float pixelsPerUnit => 100f;
        public Vector4 border => Vector4.zero;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;
        public bool HasProperty(string n) => props.ContainsKey(n);
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : Color.white;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0f;
        public void SetInt(string n, int i) => props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public Vector4 GetVector(string n) => props.TryGetValue(n, out var v) ? (Vector4)v : Vector4.zero;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out var v) ? (Texture)v : null;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Blank clips last one second.</summary>
        public float length { get; internal set; } = 1f;
        public int samples => (int)(length * frequency);
        public int channels => 1;
        public int frequency => 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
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
        public float frameRate { get; set; } = 30f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get => clipEvents.ToArray(); set => clipEvents = value?.ToArray() ?? new AnimationEvent[0]; }
        public void AddEvent(AnimationEvent evt) => clipEvents = clipEvents.Append(evt).ToArray();
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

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
        public RenderMode renderMode;
        public bool overrideSorting;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public Camera worldCamera;
        public float planeDistance = 100;
        public bool pixelPerfect;
        public float scaleFactor = 1;
        public Canvas rootCanvas { get { Canvas c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
        public bool isRootCanvas => rootCanvas == this;
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        public bool cull { get; set; }
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
        public void SetAlpha(float a) => color.a = a;
        public float GetAlpha() => color.a;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectOfType<Camera>();
        public float orthographicSize = 5f;
        public bool orthographic;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public float depth;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => material == null ? new Material[0] : new[] { material }; set => material = value?.FirstOrDefault(); }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;
    }


    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true;
        public bool loop;
        public void SetPosition(int index, Vector3 p) { if (index >= points.Length) positionCount = index + 1; points[index] = p; }
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { points = positions?.ToArray() ?? new Vector3[0]; }
        public int GetPositions(Vector3[] positions) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); return points.Length; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    /// <summary>No particles: it only knows whether it was told to play and for how long (duration, 1 s by default).</summary>
    public sealed class ParticleSystem : Component, IEngineComponent
    {
        float startedAt = -1f;
        bool paused;

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxCurve startDelay { get; set; }
            public MinMaxCurve startLifetime { get; set; }
            public MinMaxCurve startSpeed { get; set; }
            public MinMaxCurve startSize { get; set; }
            public MinMaxGradient startColor { get; set; }
            public float simulationSpeed { get; set; }
            public int maxParticles { get; set; }
        }

        public struct EmissionModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve rateOverTime { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve(v);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }

        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { enabled = true };
        public bool isPlaying => startedAt >= 0 && !paused && (loop || Time.time - startedAt < duration);
        public bool isStopped => !isPlaying && !paused;
        public bool isPaused => paused;
        public bool isEmitting => isPlaying;
        public int particleCount => isPlaying ? 1 : 0;
        public float time => startedAt < 0 ? 0 : Time.time - startedAt;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            startedAt = Time.time; paused = false;
            if (withChildren) foreach (var c in ChildSystems()) c.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            startedAt = -1; paused = false;
            if (withChildren) foreach (var c in ChildSystems()) c.Stop(false);
        }
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior) => Stop(withChildren);
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Emit(int count) { if (startedAt < 0) startedAt = Time.time; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying || (withChildren && ChildSystems().Any(c => c.isPlaying));

        IEnumerable<ParticleSystem> ChildSystems() => gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

        void IEngineComponent.OnEngineEnable() { if (playOnAwake && startedAt < 0) startedAt = Time.time; }
        void IEngineComponent.OnEngineDisable() { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Keeps what would be heard: the clip, volume and whether it is playing (a clip plays for its length unless looping).</summary>
    public sealed class AudioSource : Behaviour, IEngineComponent
    {
        float startedAt = -1f;
        float pausedAt = -1f;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public int priority = 128;
        public bool ignoreListenerPause;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1, maxDistance = 500;
        /// <summary>The last clip given to PlayOneShot (shown by the host).</summary>
        internal AudioClip lastOneShot;
        internal float oneShotAt = -1f;

        public bool isPlaying => enabled && clip != null && startedAt >= 0 && pausedAt < 0 && (loop || Time.time - startedAt < clip.length);
        public float time { get => startedAt < 0 || clip == null ? 0 : (Time.time - startedAt) % Math.Max(clip.length, 0.0001f); set => startedAt = Time.time - value; }
        public void Play() { startedAt = Time.time; pausedAt = -1; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { startedAt = Time.time + delay; pausedAt = -1; }
        public void Stop() { startedAt = -1; pausedAt = -1; }
        public void Pause() { if (startedAt >= 0 && pausedAt < 0) pausedAt = Time.time; }
        public void UnPause() { if (pausedAt >= 0) { startedAt += Time.time - pausedAt; pausedAt = -1; } }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; oneShotAt = Time.time; }
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        internal bool OneShotPlaying => lastOneShot != null && Time.time - oneShotAt < lastOneShot.length;

        void IEngineComponent.OnEngineEnable() { if (playOnAwake && clip != null && startedAt < 0) Play(); }
        void IEngineComponent.OnEngineDisable() { startedAt = -1; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float normalized;
        internal float clipLength;
        public bool IsName(string name) => stateName == name || (stateName != null && stateName.EndsWith("." + name));
        public float normalizedTime => normalized;
        public float length => clipLength;
        public bool loop => false;
        public int shortNameHash => stateName?.GetHashCode() ?? 0;
        public int fullPathHash => shortNameHash;
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>
    /// Plays named states as one-second clips (or the clip's length); as frames pass it fires the clips'
    /// AnimationEvents by calling the named methods on the object's scripts.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;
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
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal string state;
        internal float stateTime;
        readonly HashSet<AnimationEvent> fired = new HashSet<AnimationEvent>();

        public bool isInitialized => true;
        public bool hasBoundPlayables => runtimeAnimatorController != null;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            var clip = runtimeAnimatorController?.Clip(stateName);
            stateTime = normalizedTime * (clip?.length ?? 1f);
            fired.Clear();
            if (clip != null) foreach (var e in clip.events) if (e.time < stateTime) fired.Add(e);
        }
        public void Play(int stateHash, int layer = -1, float normalizedTime = 0f) { }
        public void CrossFade(string stateName, float duration) => Play(stateName);
        public void CrossFade(string stateName, float duration, int layer) => Play(stateName, layer);
        public void Rebind() { }
        public void Update(float deltaTime) => Advance(deltaTime);
        public void StopPlayback() { state = null; }

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float len = state == null ? 1f : runtimeAnimatorController?.Clip(state).length ?? 1f;
            return new AnimatorStateInfo { stateName = state, normalized = len > 0 ? stateTime / len : 1f, clipLength = len };
        }

        internal void Advance(float dt)
        {
            if (state == null || !isActiveAndEnabled) return;
            stateTime += dt * speed;
            FireDue();
        }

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
