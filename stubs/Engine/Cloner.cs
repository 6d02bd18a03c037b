// Stand-in for Unity's Instantiate: clones a GameObject with its children, components and serialized field
// values; references inside the clone point into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Cloner).Assembly;

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            // A null field stays null in the clone; Unity's serializer instead gives a null field
            // of a custom serializable class a new default instance.
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)New(original.GetType());
                var map0 = new Dictionary<object, object>();
                CopyFields(original, copy, map0);
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            clone.name = source.name + "(Clone)";
            Engine.AddRoot(clone);
            if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
            Engine.ActivateScene(new[] { clone });
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true);
            go.m_IsAsset = false;
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform; var st = src.transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && t is RectTransform tr) { tr.sizeDelta = sr.sizeDelta; tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                var cg = CloneTree(child.gameObject, map);
                cg.transform.m_Parent = t;
                t.m_Children.Add(cg.transform);
            }
            return go;
        }

        /// <summary>Engine types keep all their state; the game's types keep their serialized fields.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type type = src.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(Object) || type == typeof(Component) || type == typeof(Transform)) continue;
                bool own = type.Assembly == engine;
                foreach (var f in type.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (type == typeof(MonoBehaviour)) continue;
                    if (!own && !IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    object nv = CopyValue(v, map, own);
                    if (!own && nv == Skip) continue;
                    f.SetValue(dst, nv == Skip ? v : nv);
                }
            }
            if (src is Object o && dst is Object d) d.m_Name = o.m_Name;
        }

        static readonly object Skip = new object();

        internal static object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == engine && t.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsSerializable && t.Namespace != "System.Collections.Generic";
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool own)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            Type t = v.GetType();
            if (v is Object) return v;
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate del)
            {
                var parts = del.GetInvocationList().Select(d =>
                {
                    object target = d.Target == null ? null : CopyValue(d.Target, map, true);
                    if (target == Skip) target = d.Target;
                    return ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method);
                }).ToArray();
                return Delegate.Combine(parts);
            }
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var e = CopyValue(arr.GetValue(i), map, own); na.SetValue(e == Skip ? arr.GetValue(i) : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var ne = CopyValue(e, map, own); nl.Add(ne == Skip ? e : ne); }
                return nl;
            }
            if (t.Assembly == engine || (t.IsSerializable && !(v is IEnumerable)) || t.Name.Contains("DisplayClass"))
            {
                var copy = New(t);
                // Two fields that share one plain serializable object still share one copy here,
                // and that copy keeps the object's runtime type. Unity's serializer, without
                // SerializeReference, gives each field its own copy, built from the field's
                // declared type.
                map[v] = copy;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(Fields))
                    {
                        if (f.IsLiteral) continue;
                        var fv = f.GetValue(v);
                        var nv = CopyValue(fv, map, true);
                        f.SetValue(copy, nv == Skip ? fv : nv);
                    }
                return copy;
            }
            return own ? v : Skip;
        }
    }
}
