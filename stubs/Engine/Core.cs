// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, ScriptableObject, Time, Debug and the attributes the scripts carry. Plain forms of what the
// scripts rely on; the frame loop that drives them is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    public class Object
    {
        internal bool m_Destroyed;
        internal string m_Name = "";
        static int nextId = 1;
        readonly int m_Id = nextId++;

        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }
        public override int GetHashCode() { return m_Id; }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Player.Schedule(t, () => Engine.QueueDestroy(obj));
            else Engine.QueueDestroy(obj);
        }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object, or a component on a child, marks its whole root as kept. Unity
            // accepts only root objects here and, for any other object, logs a warning and keeps
            // nothing.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.AllSceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components)
                        if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroy;
        readonly Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            // Every GameObject gets a RectTransform in this stub. Unity gives a plain Transform to
            // an object that is not a UI object.
            m_Transform = new RectTransform();
            Attach(m_Transform);
            if (!asset) Engine.AddRoot(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_Active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// A RequireComponent attribute on the type is not acted on, and nothing else is added.
        /// Unity first adds each component that the type requires and is not yet on the object.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { object c = GetComponentInChildren(typeof(T), includeInactive); return c == null ? default(T) : (T)c; }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (var go in Engine.Subtree(this))
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Engine.Subtree(this))
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var go in Engine.Subtree(this).ToList())
                if (go.activeInHierarchy) any |= Engine.Send(go, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        /// <summary>Active objects only; "A/B" walks from a root named A.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (var root in Engine.Roots())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    Transform t = root.transform;
                    for (int i = 1; i < parts.Length && t != null; i++)
                        t = t.Children().FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
                    if (t != null) return t.gameObject;
                }
                return null;
            }
            foreach (var go in Engine.AllSceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries, defined or not, gives an empty array in this stub.
            // Unity throws for a tag that is not defined.
            return Engine.AllSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
        public override string name { get { return m_GameObject == null ? m_Name : m_GameObject.name; } set { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject != null && m_GameObject.activeInHierarchy && mb.m_Awoken)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started;

        public void Invoke(string methodName, float time)
        {
            Player.ScheduleFor(this, time, () => Engine.CallMethod(this, methodName));
        }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Action tick = null;
            tick = () => { Engine.CallMethod(this, methodName); Player.ScheduleFor(this, repeatRate, tick); };
            Player.ScheduleFor(this, time, tick);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal IEnumerable<Transform> Children() { return m_Children; }
        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }

        public Transform parent { get { return m_Parent; } }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == m_Parent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = m_GameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.RemoveRoot(m_GameObject);
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.m_Children.Add(this);
                if (newParent.m_GameObject.m_IsAsset) m_GameObject.m_IsAsset = true;
            }
            else if (!m_GameObject.m_IsAsset) Engine.AddRoot(m_GameObject);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ActiveChanged(m_GameObject, was);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) { Engine.SetRootIndex(m_GameObject, index); return; }
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        /// <summary>Path of names below this transform; inactive children too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part && !c.m_Destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (var t = m_Parent; t != null; t = t.m_Parent) s = Vector3.Scale(s, t.m_LocalScale);
                return s;
            }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>Where its corners sit in the parent's rect, in parts of it: (0, 0) and (1, 1) stretch it over the parent.</summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The size comes from sizeDelta alone, and the rect is always centred on the origin. In
        /// Unity, the rect also grows by the anchors' span over the parent's rect and is placed by
        /// the pivot.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// Only the constructor runs here, and no Awake or OnEnable is sent. Unity calls both when
        /// it creates a ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
    }

    public static class Time
    {
        public const float FrameSeconds = 1f / 30f;
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame counts as exactly one thirtieth of a second. In Unity, deltaTime is the
        /// measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return FrameSeconds; } }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Player.Print("log", message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Player.Print("error", message == null ? "Null" : message.ToString()); }
    }

    /// <summary>The scene graph and the lifecycle messages.</summary>
    internal static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static void SetRootIndex(GameObject go, int i) { roots.Remove(go); roots.Insert(Math.Max(0, Math.Min(i, roots.Count)), go); }
        internal static List<GameObject> Roots() { return roots.Where(r => !r.m_Destroyed).ToList(); }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            if (go.m_Destroyed) yield break;
            yield return go;
            foreach (var c in go.transform.m_Children.ToList())
                foreach (var g in Subtree(c.m_GameObject)) yield return g;
        }
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (var r in Roots())
                foreach (var g in Subtree(r)) yield return g;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            var key = (type, name);
            if (methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a lifecycle or message method by name; an exception is printed as [error].</summary>
        internal static bool Call(Component target, string name, object arg = null)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }
        internal static void CallMethod(MonoBehaviour target, string name)
        {
            if (target == null) return;
            if (!Call(target, name)) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
        }
        internal static void Invoke(object target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
            Guard(() => m.Invoke(target, args));
        }
        internal static object Convert(object arg, Type type)
        {
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg)) return arg;
            // A string argument is parsed into an int, float, bool or enum parameter, so "3"
            // reaches an int parameter as 3. Unity's SendMessage does no such parsing.
            if (arg is string s)
            {
                if (type == typeof(int)) return int.Parse(s);
                if (type == typeof(float)) return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                if (type == typeof(bool)) return bool.Parse(s);
                if (type.IsEnum) return Enum.Parse(type, s);
            }
            return System.Convert.ChangeType(arg, type);
        }
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string where = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
                Player.Print("error", e.GetType().Name + ": " + e.Message + where);
            }
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToList())
                if (c is MonoBehaviour && !c.m_Destroyed) any |= Call(c, name, arg);
            return any;
        }

        internal static void Awaken(Component c)
        {
            if (c is Animator anim && anim.isActiveAndEnabled) anim.Enter();
            if (!(c is MonoBehaviour mb)) return;
            if (!behaviours.Contains(mb)) behaviours.Add(mb);
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        /// <summary>Awake/OnEnable or OnDisable through a subtree whose activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            foreach (var g in Subtree(go).ToList())
            {
                if (g != go && !g.m_Active) continue;
                if (!IsUnder(g, go)) continue;
                foreach (var c in g.m_Components.ToList())
                {
                    if (c.m_Destroyed) continue;
                    if (now) Awaken(c);
                    else if (c is MonoBehaviour mb && mb.m_Enabled && mb.m_Awoken) Call(mb, "OnDisable");
                }
            }
        }
        static bool IsUnder(GameObject g, GameObject top)
        {
            for (var t = g.transform; t != null && t.m_GameObject != top; t = t.m_Parent)
                if (!t.m_GameObject.m_Active) return false;
            return true;
        }

        internal static void ActivateScene(IEnumerable<GameObject> newRoots)
        {
            foreach (var r in newRoots.ToList())
                if (r.activeInHierarchy)
                    foreach (var g in Subtree(r).ToList())
                        if (g.activeInHierarchy)
                            foreach (var c in g.m_Components.ToList())
                                if (!c.m_Destroyed) Awaken(c);
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_Destroyed) return;
            if (o is GameObject go)
            {
                bool active = go.activeInHierarchy;
                var all = Subtree(go).ToList();
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToList())
                        if (c is MonoBehaviour mb && mb.m_Awoken)
                        {
                            if (active && mb.m_Enabled && g.activeInHierarchy) Call(mb, "OnDisable");
                            Call(mb, "OnDestroy");
                        }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                roots.Remove(go);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) { behaviours.Remove(mb); Player.CancelFor(mb); } }
                    g.m_Destroyed = true;
                }
            }
            else if (o is Component c)
            {
                // A Transform is skipped without a message. Unity refuses with a logged error that
                // says to destroy the GameObject instead.
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                    Player.CancelFor(mb);
                }
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        /// <summary>Destroys every object not kept with DontDestroyOnLoad.</summary>
        internal static void ClearScene(bool all)
        {
            foreach (var r in roots.ToList())
                if (all || !r.m_DontDestroy) DestroyNow(r);
            FlushDestroys();
        }

        internal static void Reset()
        {
            ClearScene(true);
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
        }

        /// <summary>One frame's scripts: Start for the new, then Update, then LateUpdate.</summary>
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = behaviours.Where(b => !b.m_Started && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0) break;
                foreach (var b in pending)
                    if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Call(b, "Start"); }
            }
        }
        internal static void RunUpdates(string name)
        {
            foreach (var b in behaviours.ToList())
                if (b.m_Started && b.isActiveAndEnabled) Call(b, name);
        }
    }
}
