/*
 * Holds static debug switches: flags per request type, table names enabled at runtime through
 * AddDebugTable, and table names whose value is 1 in the Resources config "Config/DebugJson". The
 * config is loaded lazily by GetDebugTableList and LoadLocalJson(string). Init resets only the two
 * runtime dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugJson
{
    private static Dictionary<int, bool> m_req_type_debug_dic = new Dictionary<int, bool>();
    private static Dictionary<string, bool> m_table_debug_dic = new Dictionary<string, bool>();
    private static HashSet<string> m_local_table_set = null;

    public static void Init()
    {
        m_req_type_debug_dic = new Dictionary<int, bool>();
        m_table_debug_dic = new Dictionary<string, bool>();
    }

    private static void LoadConfig()
    {
        TextAsset textAsset = Resources.Load("Config/DebugJson") as TextAsset;
        JSONObject textObj = new JSONObject(textAsset.text);
        m_local_table_set = new HashSet<string>();
        foreach (string key in textObj.keys)
        {
            if (textObj[key].l == 1L)
                m_local_table_set.Add(key);
        }
    }

    public static bool LoadLocalJson(int type)
    {
        return false;
    }

    /// <summary>
    /// An unknown type counts as not saved.
    /// </summary>
    public static bool IsSavedReqType(int type)
    {
        return m_req_type_debug_dic.ContainsKey(type) && m_req_type_debug_dic[type];
    }

    /// <summary>
    /// Removing the old entry first lets a repeated type overwrite its flag instead of making Add
    /// throw.
    /// </summary>
    public static void SetReqTypeSave(int type, bool saved)
    {
        if (m_req_type_debug_dic.ContainsKey(type))
            m_req_type_debug_dic.Remove(type);

        m_req_type_debug_dic.Add(type, saved);
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching the loaded set.
    /// </summary>
    public static List<string> GetDebugTableList()
    {
        if (m_local_table_set == null)
            LoadConfig();

        List<string> list = new List<string>();

        foreach (string s in m_local_table_set)
        {
            list.Add(s);
        }

        return list;
    }
   
    /// <summary>
    /// True when the table was added at runtime or is enabled in the config.
    /// </summary>
    public static bool LoadLocalJson(string table_name)
    {
        if (m_local_table_set == null)
            LoadConfig();

        if (m_table_debug_dic.ContainsKey(table_name))
        {
            return true;
        }

        return m_local_table_set.Contains(table_name);
    }

    public static void AddDebugTable(string table)
    {
        if (m_table_debug_dic.ContainsKey(table))
            m_table_debug_dic.Remove(table);

        m_table_debug_dic.Add(table, true);
    }
}
