// Stand-in for the Unity player's frame loop and input: a static host that runs frames, sends pointer events and reads the scene back as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>Drives the engine stand-in: frames, pointer input, pause/quit, and a text view of the scene.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;
        internal static volatile bool quitRequested;
        static bool quitSent;
        internal static readonly List<string> errors = new List<string>();
        static float fixedAccumulator;
        static int mainThreadId;

        /// <summary>True on the thread that runs the frames (or before the first frame).</summary>
        public static bool OnMainThread => mainThreadId == 0 || mainThreadId == Environment.CurrentManagedThreadId;

        /// <summary>This player's folder (GAME_DATA, default data/player under the current directory): PlayerPrefs, persistent data, device id.</summary>
        public static string DataFolder
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(d)) d = Path.Combine(Directory.GetCurrentDirectory(), "data", "player");
                d = Path.GetFullPath(d);
                Directory.CreateDirectory(d);
                return d;
            }
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt = FrameTime)
        {
            mainThreadId = Environment.CurrentManagedThreadId;
            MainThread.Drain();
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;

            Engine.RunStarts();
            fixedAccumulator += Time.deltaTime;
            for (int i = 0; fixedAccumulator >= Time.fixedDeltaTime && i < 5; i++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Engine.Broadcast("FixedUpdate");
            }
            if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0;
            Engine.Broadcast("Update");
            Invoker.Tick();
            Coroutines.Tick(false);
            foreach (var a in Engine.live.OfType<Animator>().ToList()) a.Advance(Time.deltaTime);
            Engine.Broadcast("LateUpdate");
            GUI.drawn.Clear();
            Engine.Broadcast("OnGUI");
            GUI.pendingClicks.Clear();
            Coroutines.Tick(true);
            Engine.RunPendingDestroys();
        }

        /// <summary>Finds an object by path from its root ("Canvas/Main/Btn"); a name also matches "name(Clone)". Never grows placeholders.</summary>
        public static GameObject Find(string path, bool activeOnly = true)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Trim('/').Split('/');
            IEnumerable<Transform> level = Engine.roots.Select(r => r.tr);
            Transform found = null;
            foreach (var part in parts)
            {
                var candidates = level.Where(t => !activeOnly || t.go.activeInHierarchy).ToList();
                found = candidates.FirstOrDefault(t => t.go.name == part) ?? candidates.FirstOrDefault(t => t.go.name == part + "(Clone)");
                if (found == null) return null;
                level = found.children;
            }
            return found?.go;
        }

        static string NotFound(string path) => "no active object at " + path;

        /// <summary>Pointer down, up and click on the object at path; "GUI/label" clicks an IMGUI button in the next frame. Returns null or an error.</summary>
        public static string Click(string path)
        {
            if (path.StartsWith("GUI/")) { GUI.pendingClicks.Add(path.Substring(4)); return null; }
            var go = Find(path);
            if (go == null) return NotFound(path);
            // As Unity's input module: the press goes to the first down handler up the tree (else the click
            // handler); the click is sent only when that same object is the click handler.
            var data = NewPointer(go);
            var press = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = press;
            if (press == null) return "nothing at " + path + " takes a click";
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            var clickTarget = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (press == clickTarget) ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
            else if (clickTarget != null) return "the press at " + path + " went to " + press.name + ", not to the click handler " + clickTarget.name;
            return null;
        }

        /// <summary>Sets an InputField's text and fires its change and end-edit events.</summary>
        public static string Type(string path, string text)
        {
            var go = Find(path);
            if (go == null) return NotFound(path);
            var input = go.components.OfType<InputField>().FirstOrDefault();
            if (input == null) return "no InputField at " + path;
            input.TypeText(text);
            return null;
        }

        /// <summary>Begin drag, drag by (dx, dy), end drag on the object at path (all sent to the first drag handler up the tree, as Unity does).</summary>
        public static string Drag(string path, float dx, float dy)
        {
            var go = Find(path);
            if (go == null) return NotFound(path);
            var data = NewPointer(go);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            var target = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            data.pointerDrag = target;
            if (target == null)
            {
                if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                return "nothing at " + path + " takes a drag";
            }
            ExecuteEvents.Execute<IInitializePotentialDragHandler>(target, data, (h, e) => h.OnInitializePotentialDrag((PointerEventData)e));
            data.eligibleForClick = false;
            data.dragging = true;
            ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler);
            data.delta = new Vector2(dx, dy);
            data.position += data.delta;
            ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
            if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            return null;
        }

        static PointerEventData NewPointer(GameObject go)
        {
            var rt = go.transform as RectTransform;
            var pos = new Vector2(go.transform.position.x, go.transform.position.y);
            return new PointerEventData(null)
            {
                position = pos, pressPosition = pos, button = PointerEventData.InputButton.Left, clickCount = 1, eligibleForClick = true,
                pointerCurrentRaycast = new RaycastResult { gameObject = go }, pointerPressRaycast = new RaycastResult { gameObject = go },
                pointerEnter = go, rawPointerPress = go, clickTime = Time.unscaledTime
            };
        }

        /// <summary>OnApplicationPause(paused) and OnApplicationFocus(!paused) to every script.</summary>
        public static void Pause(bool paused)
        {
            Application.isFocused = !paused;
            if (paused) { Engine.Broadcast("OnApplicationFocus", false); Engine.Broadcast("OnApplicationPause", true); }
            else { Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); }
            Application.RaiseFocus(!paused);
        }

        /// <summary>OnApplicationQuit to every script (once); the player then ends.</summary>
        public static void Quit()
        {
            if (quitSent) return;
            quitSent = true;
            Engine.Broadcast("OnApplicationQuit");
            Application.RaiseQuitting();
            quitRequested = true;
        }

        // ---- show ----

        /// <summary>The active tree under path (the whole scene when null), one object a line with its components' state.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                // Hidden objects and the stand-ins' own drivers ("[DOTween]"...) are left out.
                foreach (var r in Engine.roots.ToList())
                    if ((r.hideFlags & HideFlags.HideInHierarchy) == 0 && !r.name.StartsWith("[")) ShowTree(sb, r, 0);
                if (GUI.drawn.Count > 0) sb.Append("GUI: ").AppendLine(string.Join(" ", GUI.drawn));
                // Sounds play from hidden pool objects too, so the whole scene's audio gets a line of its own.
                var audio = Engine.live.OfType<AudioSource>().Where(a => !a.destroyed && a.go.activeInHierarchy).Select(a => Describe(a)).Where(x => x != null).ToList();
                if (audio.Count > 0) sb.Append("Audio: ").AppendLine(string.Join(" ", audio));
            }
            else if (path == "GUI") sb.Append("GUI: ").AppendLine(string.Join(" ", GUI.drawn));
            else
            {
                var go = Find(path);
                if (go == null) return NotFound(path) + "\n";
                ShowTree(sb, go, 0);
            }
            return sb.ToString();
        }

        static void ShowTree(StringBuilder sb, GameObject go, int depth)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            // Panels the code hides by scaling to zero stay active; mark them.
            if (go.tr.localScale == Vector3.zero) sb.Append(" (scale 0)");
            foreach (var c in go.components)
            {
                var s = Describe(c);
                if (s != null) sb.Append(' ').Append(s);
            }
            sb.AppendLine();
            foreach (var child in go.tr.children.ToList()) ShowTree(sb, child.go, depth + 1);
        }

        static string Quote(string s)
        {
            s = (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "").Replace("\"", "\\\"");
            return "\"" + s + "\"";
        }

        /// <summary>Blank assets show the Resources path they were loaded from.</summary>
        static string AssetName(Object o) => o.resourcePath ?? o.name;

        static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

        static string Describe(Component c)
        {
            switch (c)
            {
                case Behaviour b when !b.enabled:
                    return null;
                case Text t:
                    return Quote(t.text);
                case Image i:
                {
                    var parts = new List<string>();
                    if (i.sprite != null) parts.Add(AssetName(i.sprite));
                    if (i.type == Image.Type.Filled || i.fillAmount < 1f) parts.Add("fill=" + F(i.fillAmount));
                    if (i.color.a <= 0f) parts.Add("clear");
                    else if (i.color.r < 1f && i.color.r == i.color.g && i.color.g == i.color.b) parts.Add("grey");
                    return parts.Count == 0 ? null : "<" + string.Join(" ", parts) + ">";
                }
                case InputField f:
                    return "input=" + Quote(f.text) + (f.IsInteractable() ? "" : " (off)");
                case Toggle t:
                    return (t.isOn ? "[x]" : "[ ]") + (t.IsInteractable() ? "" : " (off)");
                case Button bt:
                    return bt.IsInteractable() ? "[btn]" : "[btn off]";
                case Scrollbar sc:
                    return "scrollbar=" + F(sc.value);
                case ScrollRect sr:
                    return "scroll=" + F(sr.normalizedPosition.x) + "," + F(sr.normalizedPosition.y);
                case AudioSource a:
                {
                    var parts = new List<string>();
                    if (a.isPlaying) parts.Add(AssetName(a.clip) + (a.loop ? " loop" : ""));
                    if (a.OneShotPlaying) parts.Add(AssetName(a.lastOneShot));
                    return parts.Count == 0 ? null : "♪" + string.Join(",", parts) + (a.volume <= 0f ? " (muted)" : "");
                }
                case SpriteRenderer sp:
                    return sp.sprite != null ? "<" + AssetName(sp.sprite) + ">" : null;
                case MonoBehaviour mb when mb.GetType().GetMethod("ToString", System.Type.EmptyTypes).DeclaringType.Assembly != typeof(Object).Assembly:
                    // A game script that describes itself (overrides ToString) shows that text.
                    return mb.ToString();
                default:
                    return null;
            }
        }

        // ---- the player's command loop ----

        /// <summary>
        /// Runs frames at 30 a second in real time and executes the commands read from input, one a line:
        /// click PATH, type PATH TEXT, drag PATH DX DY, wait SECONDS, pause, resume, show [PATH], quit.
        /// Ends on quit, Application.Quit, or end of input. Returns the exit code.
        /// </summary>
        public static int RunPlayer(TextReader input, TextWriter output)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                try { string l; while ((l = input.ReadLine()) != null) lines.Add(l); }
                catch (Exception) { }
                lines.CompleteAdding();
            }) { IsBackground = true, Name = "stdin" };
            reader.Start();

            var clock = Stopwatch.StartNew();
            double nextFrame = 0;
            double waitUntil = 0;
            while (true)
            {
                if (quitRequested) { Quit(); return 0; }
                double now = clock.Elapsed.TotalSeconds;
                if (now >= waitUntil)
                {
                    if (lines.TryTake(out var line))
                    {
                        var wait = Execute(line, output);
                        if (wait > 0) waitUntil = clock.Elapsed.TotalSeconds + wait;
                        if (quitRequested) { Quit(); return 0; }
                    }
                    else if (lines.IsCompleted)
                    {
                        output.WriteLine("(end of input)");
                        Quit();
                        return 0;
                    }
                }
                now = clock.Elapsed.TotalSeconds;
                if (nextFrame > now) Thread.Sleep(TimeSpan.FromSeconds(Math.Min(nextFrame - now, FrameTime)));
                nextFrame = Math.Max(nextFrame + FrameTime, clock.Elapsed.TotalSeconds - FrameTime);
                Step(FrameTime);
                output.Flush();
            }
        }

        /// <summary>Executes one command line; returns the seconds to wait (for "wait") or 0.</summary>
        public static float Execute(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return 0;
            output.WriteLine("> " + line);
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            string error = null;
            try
            {
                error = Command(cmd, rest, output, out var wait);
                if (wait > 0) return wait;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            if (error != null) output.WriteLine("! " + error);
            return 0;
        }

        static string Command(string cmd, string rest, TextWriter output, out float wait)
        {
            string error = null;
            wait = 0;
            switch (cmd)
            {
                case "click":
                    error = Click(rest);
                    break;
                case "type":
                {
                    int s = rest.IndexOf(' ');
                    error = s < 0 ? Type(rest, "") : Type(rest.Substring(0, s), rest.Substring(s + 1));
                    break;
                }
                case "drag":
                {
                    var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 3 || !float.TryParse(parts[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out var dx)
                        || !float.TryParse(parts[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out var dy))
                        error = "usage: drag PATH DX DY";
                    else error = Drag(string.Join(" ", parts.Take(parts.Length - 2)), dx, dy);
                    break;
                }
                case "wait":
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out wait)) error = "usage: wait SECONDS";
                    break;
                case "pause":
                    Pause(true);
                    break;
                case "resume":
                    Pause(false);
                    break;
                case "show":
                    output.Write(Show(rest.Length == 0 ? null : rest));
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    error = "unknown command: " + cmd;
                    break;
            }
            return error;
        }
    }
}
