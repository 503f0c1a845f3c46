/*
 * Supplies localized login text from JSON config files under Resources. The language name derives
 * from the LanguageId config value. Loading tips come from a per-language file. Account and error
 * labels come from shared files whose data array is indexed by that language id and then by the
 * label id as a string. The account and error TextAssets are loaded once and cached in static
 * fields, but their JSON is parsed again on each lookup.
 */
using UnityEngine;

public class LoginModel :MonoBehaviour
{
    //运营需求静态缓存
    static TextAsset m_account_text = null;
    static TextAsset m_error_text = null;
    //end

    public static JSONObject GetLoginLoadingJson()
    {
        // Resources.Load returns null for a missing language file; the English file is read then.
        TextAsset text = (TextAsset)Resources.Load("Config/loading_" + GetCurLanguageString());
        // The current language's file is tried first, e.g. FRENCH reads Config/loading_french.
        JSONObject json = text == null ? null : new JSONObject(text.text);
        if(json == null)
        {
            text = (TextAsset)Resources.Load("Config/loading_english"); 
            json = new JSONObject(text.text);
        }
        return json;
    }
    public static string GetCurLanguageString()
    {
        int language = ConfigUtil.GetIntField(ConfigType.LanguageId);
        return GetCurLanguageString(language);
    }
    /// <summary>
    /// Turns a LANGUAGE_TYPE value into the lowercase name used in resource and document names;
    /// unknown values give english, e.g. RUSSIAN gives russian.
    /// </summary>
    public static string GetCurLanguageString(int language)
    {
        string lang = "english";
        switch(language)
        {
            case (int)LANGUAGE_TYPE.ENGLISH:
                lang = "english";
                break;
            case (int)LANGUAGE_TYPE.GERMAN:
                lang = "german";
                break;
            case (int)LANGUAGE_TYPE.FRENCH:
                lang = "french";
                break;
            case (int)LANGUAGE_TYPE.SPAIN:
                lang = "spain";
                break;
            case (int)LANGUAGE_TYPE.RUSSIAN:
                lang = "russian";
                break;
            case (int)LANGUAGE_TYPE.CHINESE:
                lang = "chinese";
                break;
            default:
                lang = "english";
                break;
        }
        return lang;
    }
    /// <summary>
    /// Example: with LanguageId set to GERMAN this returns document_german.bytes.txt.
    /// </summary>
    public static string GetCurDocName()
    {
        //主文档
        string docName = "document_english.bytes.txt";
        docName = "document_" + GetCurLanguageString() + ".bytes.txt";
        return docName;
    }

    /// <summary>
    /// Same pattern with a sub_ prefix, e.g. sub_document_french.bytes.txt for FRENCH.
    /// </summary>
    public static string GetCurSubDocName()
    {
        //副本文档
        string docName = "sub_document_english.bytes.txt";
        docName = "sub_document_" + GetCurLanguageString() + ".bytes.txt";
        return docName;
    }

    /// <summary>
    /// 通过系统语言获取游戏语言类型
    /// </summary>
    /// <param name="lang">系统语言</param>
    /// <returns>游戏语言.</returns>
    public static int GetLangId(SystemLanguage lang)
    {
        // Only German, French, Spanish and Russian system languages get their own id; every other
        // system language yields ENGLISH.
        LANGUAGE_TYPE id = LANGUAGE_TYPE.ENGLISH;
        switch (lang)
        {
            case SystemLanguage.German:
                id = LANGUAGE_TYPE.GERMAN;
                break;
            case SystemLanguage.French:
                id = LANGUAGE_TYPE.FRENCH;
                break;
            case SystemLanguage.Spanish:
                id = LANGUAGE_TYPE.SPAIN;
                break;
            case SystemLanguage.Russian:
                id = LANGUAGE_TYPE.RUSSIAN;
                break;
            default:
                id = LANGUAGE_TYPE.ENGLISH;
                break;
        }
        return (int)id;
    }
    public static JSONObject GetLoginAccountJson()
    {
        if (m_account_text == null)//不能频繁调用json解析，可能会导致引擎加载出错
        {
            m_account_text = (TextAsset)Resources.Load("Config/doc_account");
        }
      
        
        // Parsed afresh on each call from the cached text; the TextAsset is loaded only while the
        // cache is null.
        JSONObject json = new JSONObject(m_account_text.text);
        if (json == null)
        {
            Debug.LogError("account_english ERROR!");
            return null;
        }
        return json;
    }

    public static JSONObject GetAccountErrJson()
    {
        if (m_error_text == null)//不能频繁调用json解析，可能会导致引擎加载出错
        {
            m_error_text = (TextAsset)Resources.Load("Config/doc_loading_err");
        }


        JSONObject json = new JSONObject(m_error_text.text);
        if (json == null)
        {
            Debug.LogError("account_err_english ERROR!");
            return null;
        }
        return json;
    }

    /// <summary>
    /// Reads data[language id][id as string].info, e.g. id 3 with language id 2 reads
    /// data[2]["3"]["info"]. It returns an empty string when the file has no data field or the
    /// label is absent.
    /// </summary>
    public static string GetLoginAccountLabel(int id)
    {
        JSONObject json = GetLoginAccountJson();
        int curLanguage = ConfigUtil.GetIntField(ConfigType.LanguageId);
        if (JSONObject.IsValid(json) && json.HasField("data"))
        {
            JSONObject data = json["data"];
            if (data[curLanguage][id.ToString()] != null)
            {
                return data[curLanguage][id.ToString()]["info"].str;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same lookup on the error file, but a missing label yields a fixed English network error
    /// message instead of an empty string.
    /// </summary>
    public static string GetAccountErrLabel(int id)
    {
        JSONObject json = GetAccountErrJson();
        int curLanguage = ConfigUtil.GetIntField(ConfigType.LanguageId);
        if (JSONObject.IsValid(json) && json.HasField("data"))
        {
            JSONObject data = json["data"];
            if (data[curLanguage][id.ToString()] != null)
            {
                return data[curLanguage][id.ToString()]["info"].str;
            }         
        }
        return "Network Error!\nPlease try later";
    }

    /// <summary>
    /// Returns the text of a random entry of the loading file's data array, or null when the file
    /// has no data field.
    /// </summary>
    public static string GetRandomLoginLoadingDesc()
    {
        JSONObject json = GetLoginLoadingJson();
        if(JSONObject.IsValid(json) && json.HasField("data"))
        {
            JSONObject data = json["data"];
            int count = data.list_count;
            // The int overload of Random.Range excludes the maximum, so any entry can be chosen.
            int rand = UnityEngine.Random.Range(0, count);

            return data[rand].str;
        }
        return null;
    }
}
