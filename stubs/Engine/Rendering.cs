// Stand-in for Unity's rendering side: Camera (projection between screen and world on a 750x1334 screen),
// Screen, Renderer with its materials and the main camera's visibility messages, Material, Shader, Texture,
// Texture2D, Sprite, Mesh, MeshFilter, ParticleSystem, GUI, GUILayout and Gizmos. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 750; } }
        public static int height { get { return 1334; } }
    }

    /// <summary>Objects of one kind in the order they were made, held weakly so that forgotten asset
    /// templates go away.</summary>
    internal class Registry<T> where T : Object
    {
        readonly List<WeakReference<T>> items = new List<WeakReference<T>>();
        readonly object gate = new object();

        internal void Add(T item) { lock (gate) items.Add(new WeakReference<T>(item)); }

        /// <summary>The live ones (not destroyed), forgetting the rest.</summary>
        internal List<T> Live()
        {
            var list = new List<T>();
            lock (gate)
            {
                items.RemoveAll(w => !w.TryGetTarget(out T t) || t.m_Destroyed);
                foreach (var w in items) if (w.TryGetTarget(out T t)) list.Add(t);
            }
            return list;
        }
    }

    public class Camera : Behaviour
    {
        static readonly Registry<Camera> cameras = new Registry<Camera>();

        public Camera() { cameras.Add(this); }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; } = 0.3f;
        /// <summary>The viewport, in parts of the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        internal Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }
        /// <summary>Width over height of the viewport.</summary>
        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return cameras.Live().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera"); }
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); } }

        /// <summary>A point in the camera's space (x right, y up, z forward) to pixels; z stays the depth.</summary>
        Vector3 ViewToScreen(Vector3 v)
        {
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else { hy = v.z * TanHalfFov; hx = hy * aspect; }
            float nx = hx != 0f ? v.x / hx : 0f, ny = hy != 0f ? v.y / hy : 0f;
            Rect p = pixelRect;
            return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, v.z);
        }

        Vector3 ScreenToView(Vector3 s)
        {
            Rect p = pixelRect;
            float nx = p.width != 0f ? (s.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height != 0f ? (s.y - p.y) / p.height * 2f - 1f : 0f;
            float hy = orthographic ? orthographicSize : s.z * TanHalfFov;
            return new Vector3(nx * hy * aspect, ny * hy, s.z);
        }

        Vector3 WorldToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 ViewToWorld(Vector3 view) { return transform.position + transform.rotation * view; }

        /// <summary>World point to pixels (origin bottom left); z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewToScreen(WorldToView(position)); }

        /// <summary>Pixels and a distance in front of the camera (z) to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewToWorld(ScreenToView(position)); }

        /// <summary>The ray from the near plane through the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        /// <summary>Whether a world point is in front of the camera and within its view on both axes.</summary>
        internal bool InView(Vector3 world)
        {
            Vector3 v = WorldToView(world);
            if (v.z <= 0f) return false;
            if (orthographic) return Math.Abs(v.x) <= orthographicSize * aspect && Math.Abs(v.y) <= orthographicSize;
            double halfV = fieldOfView * Mathf.Deg2Rad * 0.5;
            double halfH = Math.Atan(Math.Tan(halfV) * aspect);
            return Math.Atan2(Math.Abs(v.y), v.z) <= halfV && Math.Atan2(Math.Abs(v.x), v.z) <= halfH;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        internal Shader() { }

        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            lock (found)
            {
                if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        /// <summary>A plain grey 8x8 JPEG (the placeholder art has no pixels to keep).</summary>
        public byte[] EncodeToJPG() { return Jpeg.Grey(8, 8); }
    }

    /// <summary>A baseline greyscale JPEG whose every 8x8 block is mid grey: one DC and one AC Huffman code,
    /// two bits a block.</summary>
    internal static class Jpeg
    {
        internal static byte[] Grey(int width, int height)
        {
            var o = new MemoryStream();
            void Bytes(params int[] b) { foreach (int x in b) o.WriteByte((byte)x); }
            Bytes(0xFF, 0xD8);                                              // SOI
            Bytes(0xFF, 0xDB, 0x00, 0x43, 0x00);                            // DQT, table 0
            for (int i = 0; i < 64; i++) Bytes(1);
            Bytes(0xFF, 0xC0, 0x00, 0x0B, 0x08, height >> 8, height & 0xFF, width >> 8, width & 0xFF, 0x01, 0x01, 0x11, 0x00); // SOF0
            foreach (int cls in new[] { 0x00, 0x10 })                        // DHT: DC 0, AC 0, one code "0" for symbol 0
            {
                Bytes(0xFF, 0xC4, 0x00, 0x14, cls, 1);
                for (int i = 1; i < 16; i++) Bytes(0);
                Bytes(0x00);
            }
            Bytes(0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00); // SOS
            long blocks = (long)((width + 7) / 8) * ((height + 7) / 8);
            long bits = blocks * 2;                                         // DC difference 0, then end of block
            long bytes = (bits + 7) / 8;
            for (long i = 0; i < bytes; i++)
            {
                long left = bits - i * 8;
                int b = left >= 8 ? 0x00 : (0xFF >> (int)left);             // the last byte padded with ones
                Bytes(b);
            }
            Bytes(0xFF, 0xD9);                                              // EOI
            return o.ToArray();
        }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
    }

    public class Material : Object
    {
        internal Renderer m_Owner;

        internal Material() { }

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        static readonly Registry<Renderer> renderers = new Registry<Renderer>();
        // Kept apart from the renderer's fields so that a copy made by Instantiate starts unseen.
        static readonly HashSet<Renderer> seen = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);

        internal Material[] m_Materials;

        public Renderer()
        {
            m_Materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
            renderers.Add(this);
        }


        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        /// <summary>This renderer's own copy of the first material, made on first use, so a change to it
        /// leaves other renderers alone.</summary>
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        /// <summary>This renderer's own copies of its materials, in a new array; assigning an array sets
        /// the materials.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m == null || ReferenceEquals(m.m_Owner, this)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            copy.m_Owner = this;
            m_Materials[i] = copy;
            return copy;
        }

        /// <summary>Once a frame: each live renderer that comes into the main camera's view gets
        /// OnBecameVisible, each that leaves it (or stops showing) OnBecameInvisible.</summary>
        public static void StepVisibility()
        {
            Camera cam = Camera.main;
            lock (seen) seen.RemoveWhere(r => r.m_Destroyed);
            foreach (var r in renderers.Live())
            {
                if (r == null || r.gameObject == null) continue;
                bool now = cam != null && r.gameObject.activeInHierarchy && cam.InView(r.transform.position);
                bool changed;
                lock (seen) changed = now ? seen.Add(r) : seen.Remove(r);
                if (!changed) continue;
                r.gameObject.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            bounds = new Bounds();
        }

        /// <summary>Normals serve only the drawing, and nothing is drawn.</summary>
        public void RecalculateNormals() { }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Emits count particles; nothing is drawn.</summary>
        public void Emit(int count) { }
    }

    public static class GUI
    {
        public static string TextArea(Rect position, string text) { return text; }
    }

    public static class GUILayout
    {
        internal static readonly List<string> Drawn = new List<string>();

        /// <summary>Lays out a label; the player's look shows it.</summary>
        public static void Label(string text) { Drawn.Add(text ?? ""); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
