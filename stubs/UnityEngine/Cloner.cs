// Stand-in internals for Object.Instantiate: deep copy of a GameObject hierarchy and its components' serialized
// fields as Unity does (public or [SerializeField], not [NonSerialized]; for stand-in types from this assembly every
// field, since their state is what Unity would serialize). References into the copied hierarchy point to the copies;
// delegates and dictionaries are not serialized and keep the new component's initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        /// Without a parent (or with world_stays) the copy keeps the original's world position, rotation and scale, as Unity.
        internal static Object Clone(Object original, Transform parent, bool world_stays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform, st = source.transform;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            if (parent == null || world_stays)
            {
                Vector3 scale = st.lossyScale, ps = parent == null ? Vector3.one : parent.lossyScale;
                t.position = st.position;
                t.rotation = st.rotation;
                t.m_local_scale = new Vector3(scale.x / (ps.x == 0f ? 1f : ps.x), scale.y / (ps.y == 0f ? 1f : ps.y), scale.z / (ps.z == 0f ? 1f : ps.z));
            }
            Lifecycle.EnterScene(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true) { layer = source.layer, tag = source.tag };
            go.m_active_self = source.m_active_self;
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            t.m_local_position = st.m_local_position;
            t.m_local_rotation = st.m_local_rotation;
            t.m_local_scale = st.m_local_scale;
            map[st] = t;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_game_object = go;
                go.m_components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CopyTree(child.m_game_object, map);
                cc.transform.m_parent = t;
                t.m_children.Add(cc.transform);
            }
            return go;
        }

        /// The fields Unity would serialize on type (declared on it and its bases).
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral || !Serializable(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == typeof(Object).Assembly) yield return f;
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || t == typeof(object) || t.IsInterface || t.IsPointer) return false;
            // Nested collections such as int[][] or List<List<int>> pass this check and get
            // copied, though Unity does not serialize them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            return t.Namespace == "UnityEngine" && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, whereas Unity fills a null [Serializable] class
            // field with a new instance.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            // Past nesting depth 7 the copy shares the original object instead of copying it;
            // Unity's serializer goes down to depth 10 and does not carry deeper levels over.
            if (v.GetType().IsValueType || depth > 7) return v;
            Type t = v.GetType();
            // The copy keeps the value's runtime type, while Unity serializes a plain class by the
            // field's declared type and drops subclass data.
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
