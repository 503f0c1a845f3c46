// Stand-in internals for Unity's object lifecycle: Awake/OnEnable/OnDisable/OnDestroy down the hierarchy, and
// message dispatch by method name (private methods too, found by reflection and cached).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Lifecycle
    {
        /// A component was added to a scene GameObject.
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) PlayerLoop.Register(mb);
            if (c is Behaviour b && c.m_game_object.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_awoken) { b.m_awoken = true; Messages.Call(b, "Awake"); }
            if (b.m_enabled && !b.m_destroyed && b.m_game_object.activeInHierarchy) Messages.Call(b, "OnEnable");
        }

        /// activeInHierarchy of go changed to now: runs Awake/OnEnable or OnDisable on it and its children that follow it.
        internal static void ActiveChanged(GameObject go, bool now)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is Behaviour b) || b.m_destroyed) continue;
                if (now) Wake(b);
                else
                {
                    if (b.m_awoken && b.m_enabled) Messages.Call(b, "OnDisable");
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.m_game_object.m_active_self) ActiveChanged(child.m_game_object, now);
        }

        /// Brings a cloned or built hierarchy into the scene: registers it, then wakes what is active.
        internal static void EnterScene(GameObject root)
        {
            Register(root);
            if (root.activeInHierarchy) ActiveChanged(root, true);
        }
        static void Register(GameObject go)
        {
            go.m_is_asset = false;
            GameObject.s_scene.Add(go);
            foreach (Component c in go.m_components) if (c is MonoBehaviour mb) PlayerLoop.Register(mb);
            foreach (Transform child in go.transform.m_children) Register(child.m_game_object);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed) return;
            if (go.activeInHierarchy) ActiveChanged(go, false);
            DestroyTree(go);
            Transform parent = go.transform.m_parent;
            if (parent != null) parent.m_children.Remove(go.transform);
        }
        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.m_game_object);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b && b.m_awoken) Messages.Call(b, "OnDestroy");
                c.m_destroyed = true;
                if (c is MonoBehaviour mb) PlayerLoop.Unregister(mb);
            }
            go.m_destroyed = true;
            GameObject.s_scene.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            GameObject go = c.m_game_object;
            if (c is Behaviour b && b.m_awoken)
            {
                if (b.m_enabled && go.activeInHierarchy) Messages.Call(b, "OnDisable");
                Messages.Call(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); PlayerLoop.Unregister(mb); }
            c.m_destroyed = true;
            go.m_components.Remove(c);
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// The most derived instance method called name taking arg_count parameters, or null.
        internal static MethodInfo Find(Type type, string name, int arg_count)
        {
            var key = (type, name, arg_count);
            lock (s_cache)
            {
                if (s_cache.TryGetValue(key, out MethodInfo found)) return found;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(FLAGS))
                        if (m.Name == name && m.GetParameters().Length == arg_count && !m.IsGenericMethodDefinition) { found = m; break; }
                s_cache[key] = found;
                return found;
            }
        }

        /// Calls a parameterless message; an exception is logged as Unity does. Returns whether the method exists.
        internal static bool Call(Component target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            Invoke(target, m, null);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// SendMessage: every MonoBehaviour of go with the method gets it (one argument, or none when it takes none).
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed) continue;
                MethodInfo m = Find(c.GetType(), name, 1);
                if (m != null) { Invoke(c, m, new[] { value }); received = true; continue; }
                m = Find(c.GetType(), name, 0);
                if (m != null) { Invoke(c, m, null); received = true; }
            }
            return received;
        }
    }
}
