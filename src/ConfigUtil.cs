/*
 * Keeps user settings as one JSON object, cached in memory and stored in a file under the
 * persistent data path, keyed by ConfigType member names. Init loads or rebuilds that object and
 * adds defaults for missing keys. The typed getters read the cache, ModifyField writes a key and
 * rewrites the whole file, and ResetUserConfig clears per-user values when the user changes. Init
 * has to run before any get or modify, because the cache starts null and DeleteFile sets it back
 * to null.
 */
using UnityEngine;
using System;
using System.IO; 

/// <summary>
/// 用户配置接口
/// </summary>
public class ConfigUtil
{
    /// <summary>
    /// Root object holding all settings, mirrored to the file by Init and ModifyField.
    /// </summary>
    private static JSONObject s_config_json;

    public static void Init()
    {
        s_config_json = null;
        var path = GetConfigFullPath();
        // A file that exists but does not parse as a JSON object is deleted and replaced by a
        // fresh object filled with defaults.
        if (File.Exists(path))
        {
            var str = CFileUtil.LoadFile(path);
            s_config_json = new JSONObject(str);
            if (!JSONObject.IsObject(s_config_json))
            {
                File.Delete(path);
            }
        }

        if (!JSONObject.IsObject(s_config_json))
        {
            s_config_json = new JSONObject(JSONObject.Type.OBJECT);
        }
        // Every enum member missing from the stored object gets its default, so a new member needs
        // a case in GetDefaultField. Renaming a member leaves the old key in the file and sets a
        // default under the new name.
        var types = (ConfigType[])Enum.GetValues(typeof(ConfigType));
        foreach (var type in types)
        {
            string key = GetConfigKey(type);
            if (!s_config_json.HasField(key))
            {
                s_config_json.SetField(key, GetDefaultField(type));
            }
        }
        // Saves even when nothing changed, so after Init the file holds any defaults just added.
        CFileUtil.SaveFile(path, s_config_json.ToString());
    }

    /// <summary>
    /// The JSON type of each default decides which typed getter can read it. For example, URL_TYPE
    /// is the string "0", so GetIntField returns 0 for it while GetStringField returns "0".
    /// </summary>
    private static JSONObject GetDefaultField(ConfigType type)
    {
        switch (type)
        {
            case ConfigType.SoundOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.MusicOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.RemoteNotification:
                {
                    return new JSONObject(true);
                }
            case ConfigType.LanguageId:
                {
                    return new JSONObject(LoginModel.GetLangId(Application.systemLanguage));
                }
            case ConfigType.TranslateAutoOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.URL_TYPE:
                {
                    return JSONObject.StringJson("0");
                }
            case ConfigType.VERSION:
                {
                    return JSONObject.StringJson("1.0");
                }
            // Account is a nested object with empty email, password and rid strings and a numeric
            // register_time of 0.
            case ConfigType.Account:
                {
                    var res = new JSONObject(JSONObject.Type.OBJECT);
                    res.SetField("email", JSONObject.StringJson(string.Empty));
                    res.SetField("password", JSONObject.StringJson(string.Empty));
                    res.SetField("rid", JSONObject.StringJson(string.Empty));
                    res.AddField("register_time", 0);
                    return res;
                }
            case ConfigType.IsAccountReplaced:
                {
                    return new JSONObject(false);
                }
            case ConfigType.MainSceneBubbleOn:
                {
                    return new JSONObject(false);
                }
            case ConfigType.USE_QUICK_LOGIN:
                {
                    return new JSONObject(false);
                }
            case ConfigType.QUICK_LOGIN_KEY:
                {
                    return new JSONObject(0);
                }
            case ConfigType.MainSceneTaskOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.MainSceneRallyWarOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.MainSceneAttackOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.AttackAnimationOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.MAIN_SCENE_BROADCAST:
                {
                    return new JSONObject(true);
                }
            case ConfigType.ForgeScrollNumOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.RallyWarAnimationOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.MaxMapOn:
                {
                    return new JSONObject(true);
                }
            case ConfigType.BIG_LUCKY_BAG:
                {
                    return new JSONObject(JSONObject.Type.ARRAY);
                }
            case ConfigType.DRAGON_TRIAL_ATTACK:
                {
                    return new JSONObject(0);
                }
            case ConfigType.DRAGON_VIOLENT_TRIAL_ATTACK:
                {
                    return new JSONObject(0);
                }
            case ConfigType.ChatWorldViewTime:
                {
                    return new JSONObject(0);
                }
            case ConfigType.ChatAllianceViewTime:
                {
                    return new JSONObject(0);
                }
            case ConfigType.LastUid:
                {
                    return new JSONObject(0);
                }
            case ConfigType.BlogLastReadTimeDict:
                {
                    return new JSONObject(JSONObject.Type.OBJECT);
                }
            case ConfigType.MetaMD5:
                {
                    return new JSONObject(string.Empty);
                }
            case ConfigType.MetaVersion:
                {
                    return JSONObject.StringJson(Const.META_VERSION);
                }
            // A member without a case logs an error and yields null.
            default:
                {
                    UnityEngine.Debug.LogError("Your param type no default!!!" + type);
                    return null;
                }
        }
    }

    /// <summary>
    /// 重置用户数据
    /// </summary>
    public static void ResetUserConfig()
    {
        // A missing or non-numeric LastUid reads as 0, so it differs from any nonzero user id and
        // triggers the reset.
        var uid = GetIntField(ConfigType.LastUid);
        if (uid != UtilUserData.GetUserId())
        {
            // Each ModifyField rewrites the file, so this reset writes it six times. LastUid is
            // set last, so the new user is recorded only after the other values are cleared.
            ModifyField(ConfigType.BIG_LUCKY_BAG, new JSONObject(JSONObject.Type.ARRAY));
            ModifyField(ConfigType.DRAGON_TRIAL_ATTACK, new JSONObject((int)0));
            ModifyField(ConfigType.DRAGON_VIOLENT_TRIAL_ATTACK, new JSONObject((int)0));
            ModifyField(ConfigType.ChatWorldViewTime, new JSONObject(0L));
            ModifyField(ConfigType.ChatAllianceViewTime, new JSONObject(0L));
            ModifyField(ConfigType.LastUid, new JSONObject(UtilUserData.GetUserId()));
        }
    }

    public static bool HasConfigFile()
	{
		return File.Exists(GetConfigFullPath());
	}

    /// <summary>
    /// Reads the cached value only when it is a JSON number, truncating its long form to int; a
    /// missing key or any other type gives 0.
    /// </summary>
    public static int GetIntField(ConfigType type)
    {
        var val = GetField(type);
        int value = 0;
        if (val != null && val.type == JSONObject.Type.NUMBER)
        {
            value = (int)val.l;
        }
        return value;
    }

    public static long GetLongField(ConfigType type)
    {
        var val = GetField(type);
        long value = 0;
        if (val != null && val.type == JSONObject.Type.NUMBER)
        {
            value = val.l;
        }
        return value;
    }

    public static float GetFloatField(ConfigType type)
    {
        var val = GetField(type);
        float value = 0;
        if (val != null && val.type == JSONObject.Type.NUMBER)
        {
            // Uses the value's floating form rather than the long form the integer getters use.
            value = (float)val.n;
        }
        return value;
    }

    public static string GetStringField(ConfigType type)
    {
        var val = GetField(type);
        string value = string.Empty;
        // A value stored as a number or bool reads as an empty string here, not as its text.
        if (val != null && val.type == JSONObject.Type.STRING)
        {
            value = val.str;
        }
        return value;
    }

    public static bool GetBoolField(ConfigType type)
    {
        var val = GetField(type);
        bool value = false;
        if (val != null && val.type == JSONObject.Type.BOOL)
        {
            value = val.b;
        }
        return value;
    }

    /// <summary>
    /// Reads the file on disk rather than the cache, so it reflects only saved state. Like Init, it
    /// deletes a file whose content is not a JSON object.
    /// </summary>
    public static bool HasField(ConfigType type)
    {
        var field = GetConfigKey(type);
        var path = GetConfigFullPath();
        JSONObject val = null;
        if (File.Exists(path))
        {
            var str = CFileUtil.LoadFile(path);
            val = new JSONObject(str);
            if (JSONObject.IsObject(val))
            {
                val = val[field];
            }
            else
            {
                File.Delete(path);
            }
        }
        if (JSONObject.IsValid(val)) return true;
        return false;
    }
 
    /// <summary>
    /// Looks the key up by enum name in the cache; with s_config_json null before Init, the indexer
    /// throws.
    /// </summary>
    public static JSONObject GetField(ConfigType type)
    {
        var key = GetConfigKey(type);
        var val = s_config_json[key];
        return val;
    }

    /// <summary>
    /// 修改某个设置属性字段
    /// </summary>
    /// <param name="type">枚举类</param>
    /// <param name="val">属性值(JSONObject)</param>
    public static void ModifyField(ConfigType type,JSONObject val)
    {
        ModifyField(GetConfigKey(type), val);
    }

    /// <summary>
    /// Sets the key in the cache and then saves the whole object, so each change is persisted
    /// immediately; raw string keys outside ConfigType are accepted too.
    /// </summary>
    public static void ModifyField(string type, JSONObject val)
    {
        var path = GetConfigFullPath();
        s_config_json.SetField(type, val);
        CFileUtil.SaveFile(path, s_config_json.ToString());
    }

    public static void DeleteFile()
    {
        var path = GetConfigFullPath();
        CFileUtil.DeleteFile(path);
        // Clears the cache as well, so fields cannot be read or modified until Init runs again.
        s_config_json = null;
    }

    private static string GetConfigKey(ConfigType type)
    {
        // The key is the enum member's name, so ConfigType.SoundOn is stored under "SoundOn".
        return type.ToString();
    }

    /// <summary>
    /// 获取文件路径
    /// </summary>
    private static string GetConfigFullPath()
    {
        var path = LYUtil.GetPersistentDataPath();
        return path + "/aoe_config.json";
    }

}
