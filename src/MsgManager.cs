/*
 * Dispatches string-keyed messages to three kinds of listener: Lua functions stored per key, named
 * actions that are re-broadcast as keys of their own, and C# callbacks held by Messenger.
 * Broadcast first runs the Lua handlers and falls back to "key:DEFAULT" handlers when none claims
 * the message. It then forwards to any chained actions. Unless a Lua handler cut the message, it
 * next calls Messenger, then BaseController.HandleAction if the message is still unhandled.
 * BroadcastWithReturn follows a similar order but returns a LuaReturn. Lua handlers report
 * handled, cut and a value through their return values, which CallHandleFunc reads.
 */
using System;
using LuaInterface;
using System.Collections.Generic;
using System.Collections;

public class MsgManager
{
    /// <summary>
    /// Lua handlers per key in registration order; BaseHandle stops at the first one that reports
    /// the message handled.
    /// </summary>
    static Dictionary<string, List<LuaFunction>> m_handle_func = new Dictionary<string, List<LuaFunction>>();
    /// <summary>
    /// Action names per key; each one is broadcast as a key of its own with the same parameter.
    /// </summary>
    static Dictionary<string, List<string>> m_handle_action = new Dictionary<string, List<string>>();
    /// <summary>
    /// The force-get flag per action name; the latest registration wins, and ForceGetController
    /// reads it.
    /// </summary>
    static Dictionary<string, bool> m_force_get_controller = new Dictionary<string, bool>();
    
    public static void Init()
    {
    }
    
    public static void UnInit()
    {
        m_handle_func.Clear();
        m_handle_action.Clear();
        Messenger.Cleanup();
    }

    public static void AddListener(string key, object handle_func)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        if (handle_func == null)
        {
            Debuger.LogError("## Register LuaFunction null. ## key = " + key);
            return;
        }
        // An exact type comparison, so only an object whose runtime type is exactly LuaFunction is
        // accepted.
        if (handle_func.GetType() != typeof(LuaFunction))
        {
            Debuger.LogError("[Register LuaFunction type error.] key = " + key + "  type = " + handle_func.GetType());
            return;
        }
        LuaFunction func = handle_func as LuaFunction;

        // Duplicates are not checked, so a function added twice is called twice per broadcast
        // unless the first call reports the message handled.
        if (m_handle_func.ContainsKey(key))
        {
            m_handle_func[key].Add(func);
        }
        else
        {
            List<LuaFunction> list = new List<LuaFunction>();
            list.Add(func);
            m_handle_func.Add(key, list);
        }
    }

    public static void AddListener(string key, string handler, bool force_get = false)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        if (string.IsNullOrEmpty(handler))
        {
            Debuger.LogError("[Register Plugin:Action null.] key = " + key);
            return;
        }

        // Removing first lets Add replace an earlier flag instead of throwing on a duplicate key.
        if(m_force_get_controller.ContainsKey(handler))
        {
            m_force_get_controller.Remove(handler);
        }
        m_force_get_controller.Add(handler, force_get);

        if (m_handle_action.ContainsKey(key))
        {
            m_handle_action[key].Add(handler);
        }
        else
        {
            List<string> list = new List<string>();
            list.Add(handler);
            m_handle_action.Add(key, list);
        }
    }
    
    public static void AddListener(string key, Callback handler)
    {
        Messenger.AddListener(key, handler);
    }

    public static void AddListener(string key, Callback<Hashtable> handler)
    {
        Messenger.AddListener<Hashtable>(key, handler);
    }

    public static void AddListenerWithReturn(string key, Callback2<object> handler)
    {
        Messenger.AddListener<object>(key, handler);
    }

    public static void AddListenerWithReturn(string key, Callback2<object ,Hashtable> handler)
    {
        Messenger.AddListener<object ,Hashtable>(key, handler);
    }

    public static void LuaRemoveListener(string key, object handle_func)
    {
        if (string.IsNullOrEmpty(key) || handle_func == null)
        {
            Debuger.LogError("RemoveListener param error. ");
            return;
        }
        
        if (m_handle_func.ContainsKey(key))
        {
            List<LuaFunction> list = m_handle_func[key];
            // List.Remove drops only the first matching entry, and the key stays even when its
            // list becomes empty.
            if (list.Contains(handle_func as LuaFunction))
            {
                list.Remove(handle_func as LuaFunction);
            }
            else
            {
                Debuger.LogError("RemoveListener LuaFunction not exist: " + key);
            }
        }
        else
        {
            Debuger.LogError("RemoveListener key not exist: " + key);
        }
    }

    public static void RemoveListener(string key, string handle_func)
    {
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(handle_func))
        {
            Debuger.LogError("RemoveListener param error. ");
            return;
        }
        
        if (m_handle_action.ContainsKey(key))
        {
            List<string> list = m_handle_action[key];
            if (list.Contains(handle_func))
            {
                list.Remove(handle_func);
            }
            else
            {
                Debuger.LogError("[RemoveListener Plugin:Action not exist]: " + key);
            }
        }
        else
        {
            Debuger.LogError("[RemoveListener key not exist]: " + key);
        }
    }

    public static void RemoveListener(string key, Callback handler)
    {
        Messenger.RemoveListener(key, handler);
    }
    
    public static void RemoveListener(string key, Callback<Hashtable> handler)
    {
        Messenger.RemoveListener<Hashtable>(key, handler);
    }

    public static void RemoveListener2(string key, Callback2<object> handler)
    {
        Messenger.RemoveListener<object>(key, handler);
    }
    
    public static void RemoveListener2(string key, Callback2<object, Hashtable> handler)
    {
        Messenger.RemoveListener<object ,Hashtable>(key, handler);
    }
    
    public static bool Broadcast(string key, Hashtable param = null)
    {
        LuaReturn lua_ret = new LuaReturn(false, false);

        object[] func_param = null;
        if (param != null)
        {
            func_param = new object[1];
            func_param[0] = param;
        }
        // The "key:DEFAULT" handlers run only when no handler for the key claimed the message, and
        // their result replaces the first one; for example, "open" with no claiming handler tries
        // "open:DEFAULT".
        lua_ret = BaseHandle(key, func_param);
        if (!lua_ret.m_is_handled)
        {
            string handler = key + ":DEFAULT";
            lua_ret = BaseHandle(handler, func_param);
        }

        // Chained actions are broadcast recursively whatever the cut flag is, and their results do
        // not affect this call.
        if (m_handle_action.ContainsKey(key))
        {
            for (int i = 0; i < m_handle_action[key].Count; i++)
            {
                Broadcast(m_handle_action[key][i], param);
            }
        }

        // A cut from Lua stops both the Messenger listeners and the controller.
        if (!lua_ret.m_is_cut)
        {
            if (param == null)
            {
                Messenger.Broadcast(key);
            }
            else
            {
                Messenger.Broadcast<Hashtable>(key, param);
            }
            // The controller fallback runs only when no Lua handler reported the message handled.
            if (!lua_ret.m_is_handled)
            {
                BaseController.HandleAction(key, param);
            }
        }
        // Returns the cut flag, not the handled flag.
        return lua_ret.m_is_cut;
    }

    public static LuaReturn BroadcastWithReturn(string key, Hashtable param =null)
    {
        LuaReturn lua_ret = new LuaReturn(false, false);
        
        object[] func_param = null;
        if (param != null)
        {
            func_param = new object[1];
            func_param[0] = param;
        }
        lua_ret = BaseHandle(key, func_param);
        if (!lua_ret.m_is_handled)
        {
            string handler = key + ":DEFAULT";
            lua_ret = BaseHandle(handler, func_param);
        }
        
        // Unlike Broadcast, chained actions are skipped when the message is cut, and each action's
        // result replaces lua_ret, so the last action decides whether Messenger runs.
        if (!lua_ret.m_is_cut)
        {
            if (m_handle_action.ContainsKey(key))
            {
                for (int i = 0; i < m_handle_action[key].Count; i++)
                {
                    lua_ret = BroadcastWithReturn(m_handle_action[key][i], param);
                }
            }
        }

        if (!lua_ret.m_is_cut)
        {
            if (param == null)
            {
                // Messenger's result replaces the whole LuaReturn, including any value set by Lua.
                lua_ret =  Messenger.Broadcast<LuaReturn>(key);
            }
            else
            {
                lua_ret =  Messenger.Broadcast<LuaReturn , Hashtable>(key, param);
            }
        }
        return lua_ret;
    }

    public static LuaReturn LuaBroadcast(string key, object param)
    {
        // Copies the Lua table into a Hashtable; the string "#null#" is turned into a real null
        // value, which a Lua table cannot hold under a key.
        LuaTable table = param as LuaTable;
        Hashtable hash = null;
        if (param != null)
        {
            hash = new Hashtable();
            foreach (DictionaryEntry de in table.ToDictTable())
            {
                if (de.Value != null && de.Value.GetType() == typeof(string))
                {
                    if (de.Value.ToString() == "#null#")
                    {
                        hash.Add(de.Key, null);
                        Debuger.LogError(de.Key + ": null");
                    }
                    else
                    {
                        hash.Add(de.Key, de.Value);
                        Debuger.LogError(de.Key + ": " + de.Value);
                    }
                }
                else
                {
                    hash.Add(de.Key, de.Value);
                    Debuger.LogError(de.Key + ": " + de.Value);
                }
                
            }
        }
        return BroadcastWithReturn(key, hash);
    }

    public static bool CheckParam(Hashtable table)
    {
        foreach (DictionaryEntry de in table)
        {
            // Keys take the form "name:type", and the part after the first colon must equal the
            // value's full CLR type name; for example, key "count:System.Int32" with value 5
            // passes. An empty table returns true.
            string[] param = ((string)de.Key).Split(':');
            if (param.Length < 2)
            {
                Debuger.LogError("[CheckParam]: param name err.");
                return false;
            }
            if (param[1] != de.Value.GetType().ToString())
            {
                Debuger.LogError("[CheckParam]: param value err.");
                return false;
            }
        }
        return true;
    }

    static private LuaReturn BaseHandle(string key, object[] param)
    {
        LuaReturn lua_ret = new LuaReturn(false, false);

        // A key with no Lua handlers yields (false, false), which lets Broadcast try the DEFAULT
        // key.
        if (!m_handle_func.ContainsKey(key))
        {
            return lua_ret;
        }
        List<LuaFunction> func_list = m_handle_func[key];
        for (int i = 0; i < func_list.Count; i++)
        {
            lua_ret = CallHandleFunc(func_list[i], param);
            if (lua_ret.m_is_handled)
            {
                break;
            }
        }
        
        return lua_ret;
    }

    static private LuaReturn CallHandleFunc(LuaFunction func, object[] param)
    {
        LuaReturn lua_ret = new LuaReturn(false, false);

        // No return value gives a null result; a nil or non-bool value leaves its flag false.
        object[] result = func.Call(param);
        if (result != null)
        {
            // Lua return values map by position: first is handled, second is cut, third is the
            // payload; values of other types leave the defaults.
            if (result[0] is bool)
            {
                lua_ret.m_is_handled = (bool)result[0];
            }
            if (result.Length > 1 && result[1] is bool)
            {
                lua_ret.m_is_cut = (bool)result[1];
            }
            if (result.Length > 2)
            {
                lua_ret.m_ret = result[2];
            }
            return lua_ret;
        }
        return lua_ret;
    }

    public static bool ForceGetController(string action)
    {
        // Actions that were never registered default to true.
        if(!m_force_get_controller.ContainsKey(action))
        {
            return true;
        }
        return m_force_get_controller[action];
    }
}
