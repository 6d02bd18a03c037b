// Stand-in for the engine's player: the frame loop on simulated time, the screen (look) and the touch
// (tap, drag, move). The start and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        class Timer { public float due; public int frame; public Action action; public MonoBehaviour owner; }

        static readonly object gate = new object();
        static readonly List<Timer> timers = new List<Timer>();

        /// <summary>Where the tagged lines go: the console, or a test's writer.</summary>
        public static TextWriter Out = Console.Out;
        public static Vector3 MousePosition;
        public static bool MouseUpThisFrame;

        public static void Print(string tag, string text)
        {
            lock (gate) Out.WriteLine("[" + tag + "] " + text);
        }

        /// <summary>Runs the action on the first frame whose Time.time has reached now + delay, never inside the
        /// call. Safe to call from another thread.</summary>
        public static void Schedule(float delaySeconds, Action action) { ScheduleFor(null, delaySeconds, action); }

        internal static void ScheduleFor(MonoBehaviour owner, float delay, Action action)
        {
            lock (gate) timers.Add(new Timer { due = Time.time + delay, frame = Time.frameCount + 1, action = action, owner = owner });
        }
        internal static void CancelFor(MonoBehaviour owner)
        {
            lock (gate) timers.RemoveAll(t => ReferenceEquals(t.owner, owner));
        }

        /// <summary>Hands the player a scene outline by name.</summary>
        public static void AddScene(string name, string outline) { SceneManager.outlines[name] = outline; }

        /// <summary>Loads a scene at once and runs its first frame.</summary>
        public static void Start(string scene)
        {
            SceneManager.LoadScene(scene);
            SceneManager.LoadPending();
            Frame();
        }

        /// <summary>Forgets every object, timer and cached asset; the scene outlines stay.</summary>
        public static void Reset()
        {
            Engine.Reset();
            lock (gate) timers.Clear();
            Resources.ClearCache();
            SceneManager.pending = null;
            Time.time = 0f;
            Time.frameCount = 0;
            MouseUpThisFrame = false;
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.FrameSeconds;
            Engine.RunStarts();
            Engine.RunUpdates("Update");
            List<Timer> due;
            lock (gate)
            {
                due = timers.Where(t => t.due <= Time.time + 1e-4f && t.frame <= Time.frameCount).ToList();
                timers.RemoveAll(due.Contains);
            }
            foreach (var t in due)
                if (ReferenceEquals(t.owner, null) || !t.owner.m_Destroyed) Engine.Guard(t.action);
            Engine.RunUpdates("LateUpdate");
            Engine.Guard(Collider.StepTriggers);
            Engine.Guard(Renderer.StepVisibility);
            MouseUpThisFrame = false;
            Engine.FlushDestroys();
            SceneManager.LoadPending();
        }

        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-3));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Reads commands, one a line, until quit or the end of input.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                lock (gate) Out.WriteLine("> " + line);
                Command(line);
            }
        }

        public static void Command(string line)
        {
            string[] w = line.Split(new[] { ' ' }, 2);
            string rest = w.Length > 1 ? w[1].Trim() : "";
            switch (w[0])
            {
                case "look": foreach (var l in Look()) lock (gate) Out.WriteLine(l); Frame(); break;
                case "tap": Tap(rest); break;
                case "drag": Drag(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "move":
                    {
                        string[] m = rest.Split(' ');
                        float x = float.Parse(m[m.Length - 2], CultureInfo.InvariantCulture), y = float.Parse(m[m.Length - 1], CultureInfo.InvariantCulture);
                        Move(string.Join(" ", m.Take(m.Length - 2)), x, y);
                        break;
                    }
                default: Print("player", "unknown command: " + line + " (look, tap PATH, drag DX, move PATH X Y, wait SECONDS, quit)"); break;
            }
        }

        static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        /// <summary>Each active object that shows something, and (tap) where a touch would reach.</summary>
        public static List<string> Look()
        {
            var lines = new List<string>();
            foreach (var go in Engine.AllSceneObjects().ToList())
            {
                if (!go.activeInHierarchy) continue;
                string shown = "";
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) shown += " \"" + text.text.Replace("\n", "\\n") + "\"";
                var image = go.GetComponent<Image>();
                if (image != null && image.enabled && image.sprite != null) shown += " [" + image.sprite.name + "]";
                shown += View(go);
                bool tap = Tappable(go) != null;
                if (shown.Length > 0 || tap) lines.Add(PathOf(go) + shown + (tap ? " (tap)" : ""));
                // OnGUI runs as at a repaint; each label it lays out shows as a line of its object.
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                {
                    if (!mb.isActiveAndEnabled) continue;
                    GUILayout.Drawn.Clear();
                    Engine.Guard(() => Engine.Call(mb, "OnGUI"));
                    foreach (string label in GUILayout.Drawn) lines.Add(PathOf(go) + " \"" + label.Replace("\n", "\\n") + "\"");
                }
            }
            return lines;
        }

        /// <summary>What the 360° view shows of the object: for the main camera its heading, pitch and field of
        /// view; for a renderer with a texture its texture, and while a second material over it still
        /// shows (a fade), that one with its alpha.</summary>
        static string View(GameObject go)
        {
            string shown = "";
            var cam = go.GetComponent<Camera>();
            if (cam != null && cam == Camera.main)
            {
                Vector3 e = go.transform.eulerAngles;
                shown += " heading " + Num(e.y) + " pitch " + Num(e.x > 180f ? e.x - 360f : e.x) + " fov " + Num(cam.fieldOfView);
            }
            var r = go.GetComponent<Renderer>();
            Material[] m = r != null ? r.m_Materials : new Material[0];
            if (m.Length > 0 && m[0] != null && m[0].mainTexture != null) shown += " [" + m[0].mainTexture.name + "]";
            if (m.Length > 1 && m[1] != null && m[1].mainTexture != null && m[1].color.a >= 0.005f)
                shown += " fading in under [" + m[1].mainTexture.name + "] alpha " + Num(m[1].color.a, "0.##");
            return shown;
        }

        static string Num(float v, string format = "0.#") { return v.ToString(format, CultureInfo.InvariantCulture); }

        /// <summary>Whether a later graphic covers the object, as the engine's UI raycast finds the topmost: an
        /// active, enabled, raycast-target Graphic after the object and its children in the hierarchy walk (drawn
        /// later) whose rect holds the object. The stand-in lays out nothing: a Graphic stretched over its parent
        /// (anchorMin (0, 0), anchorMax (1, 1)) fills the parent's rect, and so on up; one on a root Canvas, or filling
        /// one, is full-screen and covers all before it; any other holds only what lies under the part it fills.</summary>
        static bool Covered(GameObject go)
        {
            return Engine.AllSceneObjects().SkipWhile(o => o != go).Skip(1).Any(o => !o.transform.IsChildOf(go.transform) && Covers(o, go));
        }

        static bool Covers(GameObject over, GameObject go)
        {
            var g = over.GetComponent<Graphic>();
            if (!over.activeInHierarchy || g == null || !g.enabled || !g.raycastTarget) return false;
            var area = (RectTransform)over.transform;
            while (area.parent != null && area.anchorMin == new Vector2(0f, 0f) && area.anchorMax == new Vector2(1f, 1f)) area = (RectTransform)area.parent;
            return (area.parent == null && area.GetComponent<Canvas>() != null) || go.transform.IsChildOf(area);
        }

        static bool HasGraphic(GameObject go)
        {
            return go.GetComponentsInChildren<Graphic>().Any(g => g.enabled);
        }

        /// <summary>What a touch on the object would reach: its Button, Toggle or TapGesture, unless covered.</summary>
        static Component Tappable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || Covered(go)) return null;
            var b = go.GetComponent<Button>();
            if (b != null && b.enabled && b.interactable && HasGraphic(go)) return b;
            var t = go.GetComponent<Toggle>();
            if (t != null && t.enabled && t.interactable && HasGraphic(go)) return t;
            var g = go.GetComponent<TapGesture>();
            var col = go.GetComponent<Collider>();
            if (g != null && g.enabled && col != null && col.enabled) return g;
            return null;
        }

        /// <summary>The object at that path; a part "Name[n]" is the nth active child of that name (from 1),
        /// for rows that share a name.</summary>
        static GameObject FindPath(string path)
        {
            var go = path.Contains("[") ? FindNth(path) : GameObject.Find(path);
            if (go == null) Print("player", "no active object " + path);
            return go;
        }

        static GameObject FindNth(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            Transform t = Engine.Roots().FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy)?.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                string name = parts[i];
                int n = 1, open = name.LastIndexOf('[');
                if (open > 0 && name.EndsWith("]")) { n = int.Parse(name.Substring(open + 1, name.Length - open - 2), CultureInfo.InvariantCulture); name = name.Substring(0, open); }
                t = t.Children().Where(c => c.name == name && c.gameObject.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            }
            return t?.gameObject;
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            var cam = Camera.main;
            if (go.GetComponent<Collider>() != null && cam != null) return (Vector2)cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        /// <summary>A touch on the object at that path; one frame runs after it.</summary>
        public static bool Tap(string path)
        {
            var go = FindPath(path);
            Component target = Tappable(go);
            if (go != null && target == null) Print("player", "the touch on " + path + " reaches nothing");
            if (go != null) MousePosition = ScreenPoint(go);
            MouseUpThisFrame = true;
            if (target is Button b) Engine.Guard(() => b.onClick.Invoke());
            else if (target is Toggle t) Engine.Guard(() => t.isOn = true);
            else if (target is TapGesture g) Engine.Guard(() => g.Tap((Vector2)MousePosition));
            Frame();
            return target != null;
        }

        /// <summary>A finger drag of dx pixels across the screen.</summary>
        public static void Drag(float dx)
        {
            var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Engine.Guard(() => IT_Gesture.Drag(new Vector2(dx, 0f), from + new Vector2(dx, 0f)));
            Frame();
        }

        /// <summary>Press on the object, drag to the screen point, release.</summary>
        public static void Move(string path, float x, float y)
        {
            var go = FindPath(path);
            if (go == null) { Frame(); return; }
            Vector3 start = ScreenPoint(go), end = new Vector3(x, y, 0f);
            MousePosition = start;
            Engine.Send(go, "OnMouseDown", null);
            Frame();
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                MousePosition = Vector3.Lerp(start, end, i / (float)steps);
                Engine.Send(go, "OnMouseDrag", null);
                Frame();
            }
            MouseUpThisFrame = true;
            Engine.Send(go, "OnMouseUp", null);
            Frame();
        }
    }
}
