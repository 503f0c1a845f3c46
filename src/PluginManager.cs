/*
 * Keeps a registry from plugin name to Plugin entries and gives access to each entry's controller.
 * RegistPlugin adds one entry per name and type and keeps the list sorted from highest to lowest
 * type, so GetPlugin returns the highest-typed entry. Building a Plugin looks up a type named
 * after the plugin plus the Ctl suffix and calls its public static Init; for SYSTEM plugins it
 * also creates an instance. GetController finds the controller through WindowManager or
 * SceneManager for UI and SCENE entries, and otherwise returns the stored object or a Lua table
 * fetched by name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class PluginManager : Manager
{
    private static Hashtable s_plugin_table = new Hashtable();
    public static void Init()
    {
        // Replaces the table with an empty one, which also drops every earlier registration.
        s_plugin_table = new Hashtable();
    }
    public static void UnInit()
    {
        s_plugin_table.Clear();
    }

    /// <summary>
    /// 目前的做法是每个插件名称只提供一个控制器，后期可能需要添加如何支持多控制器的方式，加个类型区分就可以了。
    /// </summary>
    /// <param name="plg_name"></param>
    /// <param name="type"></param>
    public static void RegistPlugin(string plg_name, int type)
    {
        List<Plugin> lst = null;

        string key = plg_name;
        if ( s_plugin_table.ContainsKey(key))
        {
            lst = (List<Plugin>)s_plugin_table[key];
            for ( int i = 0 ; i < lst.Count; ++ i )
            {
                // A second registration of the same name and type is logged and ignored before any
                // Plugin is built, so its Init is not run again.
                if ( lst[i].GetPluginType() == type )
                {
                    Debuger.LogError("[RegistPlugin]: plugin of this type has exist. " + plg_name + " , " + ((Plugin.EnumPluginType)type)  );
                    return;
                }
            }

            Plugin plugin = new Plugin(plg_name, type);
            lst.Add(plugin);

            // Sorted by type, highest first: registering UI (0) and then LUA (2) under one name
            // gives [LUA, UI], so GetPlugin returns the LUA entry.
            lst.Sort((a,b)=>{return b.GetPluginType() - a.GetPluginType();});//排序，越大越优先
            s_plugin_table.Remove(key);
            s_plugin_table.Add(key, lst);
        }
        else
        {
            Plugin plugin = new Plugin(plg_name, type);
            lst = new List<Plugin>();
            lst.Add(plugin);
            s_plugin_table.Add(key, lst);
        }
    }

    /// <summary>
    /// 去注册一个插件，主要是用于destroy主界面之后该怎样访问
    /// </summary>
    /// <param name="plugin_name"></param>
    public static void UnregisterPlugin( string plugin_name, int type = -1 )
    {
        try
        {
            // A type of -1 removes every entry for the name; otherwise only the first entry of
            // that type is removed, and the name goes once its list is empty.
            if ( type == -1 )
            {
                s_plugin_table.Remove(plugin_name);
            }
            else
            {
                // For an unknown name the Hashtable returns null and the loop throws, which the
                // empty catch turns into a no-op.
                List<Plugin> lst = (List<Plugin>)s_plugin_table[plugin_name];
                for ( int i = 0; i < lst.Count; ++ i )
                {
                    if ( lst[i].GetPluginType() == type )
                    {
                        lst.RemoveAt(i);
                        if (lst.Count == 0)
                        {
                            s_plugin_table.Remove(plugin_name);
                        }
                        break;
                    }
                }
            }


        }
        catch
        {
        }
    }


    /// <summary>
    /// 目前的做法是每个插件名称只提供一个控制器，后期可能需要添加如何支持多控制器的方式，加个类型区分就可以了。
    /// </summary>
    /// <param name="plugin_name"></param>
    public static Plugin GetPlugin(string plugin_name)
    {
        if (s_plugin_table.ContainsKey(plugin_name))
        {
            List<Plugin> lst = (List<Plugin>)s_plugin_table[plugin_name];
            // Returns the highest-typed plug-in; UnregisterPlugin drops a name whose list it empties.
            return lst[0];//目前每个插件名称只提供一个，所以直接取这第一个元素
        }
        // Unknown names give null.
        return null;
    }
    
}


public class Plugin
{
    /// <summary>
    /// Suffix for the controller type name: a plugin named Bag resolves the type BagCtl.
    /// </summary>
    public static string CONTROLLER_END = "Ctl";
    protected string m_plugin_name;
    object m_plugin_obj;
    protected int m_plugin_type = -1;

    string m_init_func_name = "Init";


    public enum EnumPluginType
    {
        UI = 0,
        SYSTEM = 1,
        LUA = 2,
        SCENE = 3,
    }


    public string GetPluginName()
    {
        return m_plugin_name;
    }

    public int GetPluginType()
    {
        return m_plugin_type;
    }

    public object GetController(bool force)
    {
        // UI controllers come from the window's transform, preferring BaseController and falling
        // back to ViewBase; the result is null when no window is found.
        if (m_plugin_type == (int)EnumPluginType.UI  )
        {

           Transform trans  = WindowManager.GetPluginTrans(m_plugin_name, force );
           if ( null == trans )
               return null;

           BaseController controller = trans.GetComponent<BaseController>();
           if ( controller != null )
           {
               return controller;
           }

            return trans.GetComponent<ViewBase>() ;

        }

        // Scene plugins use the same lookup but fall back to ViewBaseLua instead.
        if ( m_plugin_type == (int)EnumPluginType.SCENE )
        {
            Transform trans = SceneManager.GetPluginTrans(m_plugin_name, force );
            if ( null == trans )
                return null;

            BaseController controller = trans.GetComponent<BaseController>();
            if ( controller != null )
            {
                return controller;
            }

            return trans.gameObject.GetComponent<ViewBaseLua>();
        }
        
        //LUA类型
        if( m_plugin_obj == null )
        {
            LuaInterface.LuaTable obj = Manager.GameLua.GetTable(m_plugin_name);
            m_plugin_obj = obj;
        }

        return m_plugin_obj;  
    }


    public Plugin(string plugin_name, int type, object plugin_obj = null)
    {
        m_plugin_name = plugin_name;
        m_plugin_type = type;

        // UI and SCENE only run the static Init here; GetController finds the controller object
        // later.
        if (m_plugin_type == (int)EnumPluginType.UI || m_plugin_type == (int)EnumPluginType.SCENE)
        {
            // Type.GetType with a plain name searches only the calling assembly and the core
            // library, so the controller class must be found there.
            System.Type monotype = System.Type.GetType(plugin_name + CONTROLLER_END);
            if ( monotype != null)
            {
                MethodInfo mtd = monotype.GetMethod(m_init_func_name);
                if (mtd != null)
                {
                    // InvokeMember with these flags needs Init to be public, static and
                    // parameterless.
                    monotype.InvokeMember(m_init_func_name,  BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public, null, null, null);
                }
            }
            //GetType:插件不存在
            else
            {
                Debuger.LogError("[Plugin System not exist.]: " + plugin_name);
            }
        }
        else if (m_plugin_type == (int)EnumPluginType.SYSTEM)
        {   
            System.Type monotype = System.Type.GetType(plugin_name + CONTROLLER_END);
            if (monotype != null)
            {
                m_plugin_obj = System.Activator.CreateInstance(monotype);
                MethodInfo mtd = monotype.GetMethod(m_init_func_name);
                if (mtd != null)
                {
                    monotype.InvokeMember(m_init_func_name,  BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public, null, null, null);
                }
            }
            else
            {
                Debuger.LogError("[Plugin System not exist.]: " + plugin_name);
                // A missing SYSTEM controller keeps the entry with type -1, so it sorts last and
                // GetController takes the Lua path.
                m_plugin_type = -1;
            }
        }    
        else if (m_plugin_type == (int)EnumPluginType.LUA)
        {

        }
    }
}
