using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Points the server URLs and hosts of Const (and UDPSender's host, see ReplaceHost) where the
/// settings file Config/url_replace says: a JSON table "original url prefix or host:port" ->
/// "replacement". The longest matching prefix wins; the rest of the URL is kept. UnInit puts the
/// original values back.
/// </summary>
public class UrlReplaceModel
{
    static string s_config_path = "Config/url_replace";
    static string[] s_url_fields = { "s_server_url", "m_rank_url", "s_chat_url", "s_static_url", "s_iap_url",
                                     "s_account_url", "s_help_url", "s_socket_url", "s_blog_url", "s_translator_url" };
    static Dictionary<string, string> s_replace_map = new Dictionary<string, string>();
    static Dictionary<string, object> s_origin_values = new Dictionary<string, object>();

    public static void Init()
    {
        UnInit();
        TextAsset text = Resources.Load(s_config_path) as TextAsset;
        if (text == null)
        {
            Debuger.LogWarning("[UrlReplaceModel] no " + s_config_path + ", urls unchanged.");
            return;
        }
        JSONObject json = new JSONObject(text.text);
        JSONObject.JsonBetterList<string> keys = json.keys;
        for (int i = 0; i < keys.Count; ++i)
        {
            s_replace_map[keys[i]] = json[keys[i]].str;
        }

        foreach (string name in s_url_fields)
        {
            FieldInfo field = typeof(Const).GetField(name);
            string url = (string)field.GetValue(null);
            s_origin_values[name] = url;
            field.SetValue(null, Replace(url));
        }
        s_origin_values["s_init_host"] = Const.s_init_host;
        s_origin_values["s_init_port"] = Const.s_init_port;
        ReplaceHost(ref Const.s_init_host, ref Const.s_init_port);
    }

    public static void UnInit()
    {
        foreach (KeyValuePair<string, object> kv in s_origin_values)
        {
            typeof(Const).GetField(kv.Key).SetValue(null, kv.Value);
        }
        s_origin_values.Clear();
        s_replace_map.Clear();
    }

    /// <summary>
    /// Replaces "host:port" as one string; a replacement without a port keeps the port.
    /// </summary>
    public static void ReplaceHost(ref string host, ref int port)
    {
        string addr = Replace(host + ":" + port);
        int split = addr.LastIndexOf(':');
        if (split < 0)
        {
            host = addr;
            return;
        }
        host = addr.Substring(0, split);
        port = int.Parse(addr.Substring(split + 1));
    }

    static string Replace(string url)
    {
        string best = null;
        foreach (string key in s_replace_map.Keys)
        {
            if (url != null && url.StartsWith(key, StringComparison.Ordinal) && (best == null || key.Length > best.Length))
            {
                best = key;
            }
        }
        if (best == null)
        {
            return url;
        }
        string ret = s_replace_map[best] + url.Substring(best.Length);
        Debuger.Log("[UrlReplaceModel] " + url + " -> " + ret);
        return ret;
    }
}
