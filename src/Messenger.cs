using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Native listener registry behind MsgManager: per key, the Callback delegates added, run in the
/// order they were added. A listener with one parameter gets the broadcast argument (null when the
/// broadcast has none); a listener without parameters ignores it. The Broadcast overloads with a
/// return type give the value of the last listener converted to R (e.g. a LuaReturn boxed by a
/// Callback2&lt;object&gt;), or default(R) when no listener returns an R.
/// </summary>
public class Messenger
{
    static Dictionary<string, List<Delegate>> s_event_table = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string key, Callback handler) { Add(key, handler); }
    public static void AddListener<T>(string key, Callback<T> handler) { Add(key, handler); }
    public static void AddListener<R>(string key, Callback2<R> handler) { Add(key, handler); }
    public static void AddListener<R, T>(string key, Callback2<R, T> handler) { Add(key, handler); }

    public static void RemoveListener(string key, Callback handler) { Remove(key, handler); }
    public static void RemoveListener<T>(string key, Callback<T> handler) { Remove(key, handler); }
    public static void RemoveListener<R>(string key, Callback2<R> handler) { Remove(key, handler); }
    public static void RemoveListener<R, T>(string key, Callback2<R, T> handler) { Remove(key, handler); }

    public static void Broadcast(string key) { Call(key, null); }
    public static void Broadcast<T>(string key, T arg) { Call(key, arg); }
    public static R Broadcast<R>(string key) { return ToResult<R>(Call(key, null)); }
    public static R Broadcast<R, T>(string key, T arg) { return ToResult<R>(Call(key, arg)); }

    public static void Cleanup()
    {
        s_event_table.Clear();
    }

    static void Add(string key, Delegate handler)
    {
        if (string.IsNullOrEmpty(key) || handler == null)
        {
            Debuger.LogError("[Messenger] AddListener param error. key = " + key);
            return;
        }
        List<Delegate> list;
        if (!s_event_table.TryGetValue(key, out list))
        {
            list = new List<Delegate>();
            s_event_table.Add(key, list);
        }
        list.Add(handler);
    }

    static void Remove(string key, Delegate handler)
    {
        List<Delegate> list;
        if (key == null || !s_event_table.TryGetValue(key, out list) || !list.Remove(handler))
        {
            Debuger.LogError("[Messenger] RemoveListener not exist: " + key);
            return;
        }
        if (list.Count == 0)
        {
            s_event_table.Remove(key);
        }
    }

    /// <summary>
    /// Runs every listener of the key on a copy of the list, so listeners may add or remove
    /// listeners; returns the last listener's return value.
    /// </summary>
    static object Call(string key, object arg)
    {
        List<Delegate> list;
        if (key == null || !s_event_table.TryGetValue(key, out list))
        {
            return null;
        }
        object ret = null;
        foreach (Delegate handler in list.ToArray())
        {
            ParameterInfo[] param = handler.GetType().GetMethod("Invoke").GetParameters();
            if (param.Length == 1 && arg != null && !param[0].ParameterType.IsInstanceOfType(arg))
            {
                Debuger.LogError("[Messenger] listener of " + key + " takes " + param[0].ParameterType + ", not " + arg.GetType());
                continue;
            }
            try
            {
                ret = param.Length == 0 ? handler.DynamicInvoke() : handler.DynamicInvoke(arg);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
        return ret;
    }

    static R ToResult<R>(object ret)
    {
        return ret is R ? (R)ret : default(R);
    }
}
