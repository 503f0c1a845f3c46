/*
 * Converts JSONObject arrays and tables into typed lists and dictionaries, and converts such
 * collections back into JSONObject. Every TryParse overload creates a fresh collection and hands a
 * lambda to the private TryParse walker, which calls it once per element with the key (null for
 * arrays) and the child node; the collection is then assigned to the out parameter whether or not
 * parsing succeeded. The result is false when the input is neither array nor table, or, in
 * overloads that check keys or BaseData elements, when any element was rejected; rejected elements
 * are skipped, so the out collection can be partial.
 */
using System.Collections.Generic;


public class BaseDataUtil
{
    /// <summary>
    /// Receives the element key and node; the key is null when the source is an array.
    /// </summary>
    private delegate void Callback<T, U>(T arg1, U arg2);

    /// <summary>
    /// 转化某个数据类型
    /// </summary>
    public static bool TryParse<T>(JSONObject json, out T t) where T : BaseData, new()
    {
        // The instance is always created and assigned, so callers get a non-null object even when
        // its TryParse returns false.
        t = new T();
        return t.TryParse(json);
    }

    #region 转化list数据结构函数

    /// <summary>
    /// 转化int的list数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out List<int> list)
    {
        // A table is accepted too: its values are added in key order and the keys are dropped, so
        // {"a":1,"b":2} gives [1, 2].
        List<int> tmp_list = new List<int>();
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                // No per-element check here: the result depends only on whether the input was an
                // array or table, and whatever AsInt yields for a non-numeric node is added as is.
                tmp_list.Add(json_node.AsInt());
            }));
        list = tmp_list;
        return rst;
    }

    /// <summary>
    /// 转化long的list数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out List<long> list)
    {
        List<long> tmp_list = new List<long>();
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                tmp_list.Add(json_node.AsLong());
            }));
        list = tmp_list;
        return rst;
    }

    /// <summary>
    /// 转化string的list数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out List<string> list)
    {
        // Values go through AsString; a table input gives its values in key order with the keys
        // dropped.
        List<string> tmp_list = new List<string>();
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                tmp_list.Add(json_node.AsString());
            }));
        list = tmp_list;
        return rst;
    }


    /// <summary>
    /// 转化某个数据类型的list数据结构
    /// </summary>    
    public static bool TryParse<T>(JSONObject json, out List<T> list) where T : BaseData, new()
    {
        List<T> tmp_list = new List<T>();
        // Set false by the lambda when an element fails; the walker keeps going, so the remaining
        // elements are still parsed.
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                T data = new T();
                // A failed element is left out, so [a, bad, c] yields a two-item list and a false
                // return.
                if (data.TryParse(json_node))
                {
                    tmp_list.Add(data);
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_list;
        return rst && in_rst != false;
    }

    #endregion

    #region 转化dictionary数据结构函数

    /// <summary>
    /// 转化int-int的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<int, int> list)
    {
        // Keys come from a JSON object's field names; an array input gives null keys, which
        // int.TryParse rejects, so every element is skipped and false is returned.
        Dictionary<int, int> tmp_dic = new Dictionary<int, int>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                int id;
                // Keys are parsed numerically, so "1" and "01" both become 1 and the second
                // Dictionary.Add throws ArgumentException for the duplicate; a key such as "x" or
                // "3000000000" fails int.TryParse and only clears in_rst.
                if (int.TryParse(key, out id))
                {
                    tmp_dic.Add(id, json_node.AsInt());
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }

    /// <summary>
    /// 转化int-long的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<int, long> list)
    {
        // Values are read by AsLong, so numbers beyond the int range are kept; key rules match the
        // int-int overload.
        Dictionary<int, long> tmp_dic = new Dictionary<int, long>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                int id;
                if (int.TryParse(key, out id))
                {
                    tmp_dic.Add(id, json_node.AsLong());
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }

    /// <summary>
    /// 转化int-string的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<int, string> list)
    {
        Dictionary<int, string> tmp_dic = new Dictionary<int, string>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                int id;
                if (int.TryParse(key, out id))
                {
                    tmp_dic.Add(id, json_node.AsString());
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }

    /// <summary>
    /// 转化int-某个数据类型的dictionary数据结构
    /// </summary>
    public static bool TryParse<T>(JSONObject json, out Dictionary<int, T> list) where T : BaseData, new()
    {
        Dictionary<int, T> tmp_dic = new Dictionary<int, T>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                T data = new T();
                int id;
                // The key is checked first; when it fails, data.TryParse is not called because &&
                // short-circuits, and the unused instance is dropped.
                if (int.TryParse(key, out id) && data.TryParse(json_node))
                {
                    tmp_dic.Add(id, data);
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }


    /// <summary>
    /// 转化long-int的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<long, int> list)
    {
        Dictionary<long, int> tmp_dic = new Dictionary<long, int>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                long id;
                // long.TryParse accepts keys up to 9223372036854775807, so "3000000000", which the
                // int-keyed overloads reject, is kept here.
                if (long.TryParse(key, out id))
                {
                    tmp_dic.Add(id, json_node.AsInt());
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }

    /// <summary>
    /// 转化long-long的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<long, long> list)
    {
        Dictionary<long, long> tmp_dic = new Dictionary<long, long>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                long id;
                if (long.TryParse(key, out id))
                {
                    tmp_dic.Add(id, json_node.AsLong());
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }

    /// <summary>
    /// 转化long-string的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<long, string> list)
    {
        Dictionary<long, string> tmp_dic = new Dictionary<long, string>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                long id;
                if (long.TryParse(key, out id))
                {
                    tmp_dic.Add(id, json_node.AsString());
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }

    /// <summary>
    /// 转化long-某个数据类型的dictionary数据结构
    /// </summary>
    public static bool TryParse<T>(JSONObject json, out Dictionary<long, T> list) where T : BaseData, new()
    {
        Dictionary<long, T> tmp_dic = new Dictionary<long, T>();
        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                T data = new T();
                long id;
                if (long.TryParse(key, out id) && data.TryParse(json_node))
                {
                    tmp_dic.Add(id, data);
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;
        return rst && in_rst != false;
    }

    /// <summary>
    /// 转化string-int的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<string, int> list)
    {
        // Field names are used as keys unchanged; the input must be a table, since an array would
        // pass a null key to Dictionary.Add, which throws ArgumentNullException.
        Dictionary<string, int> tmp_dic = new Dictionary<string, int>();
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                // Nothing per element can fail, so the return only reports whether the input was
                // an array or table.
                tmp_dic.Add(key, json_node.AsInt());
            }));
        list = tmp_dic;
        return rst;
    }

    /// <summary>
    /// 转化string-long的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<string, long> list)
    {
        Dictionary<string, long> tmp_dic = new Dictionary<string, long>();
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                tmp_dic.Add(key, json_node.AsLong());
            }));
        list = tmp_dic;
        return rst;
    }


    /// <summary>
    /// 转化string-float的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<string, float> list)
    {
        Dictionary<string, float> tmp_dic = new Dictionary<string, float>();
        // Values are read by AsFloat; as with the other string-keyed overloads, an array input
        // throws on the null key.
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                tmp_dic.Add(key, json_node.AsFloat());
            }));
        list = tmp_dic;
        return rst;
    }

    /// <summary>
    /// 转化string-double的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<string, double> list)
    {
        Dictionary<string, double> tmp_dic = new Dictionary<string, double>();
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                tmp_dic.Add(key, json_node.AsDouble());
            }));
        list = tmp_dic;
        return rst;
    }


    /// <summary>
    /// 转化string-string的dictionary数据结构
    /// </summary>
    public static bool TryParse(JSONObject json, out Dictionary<string, string> list)
    {
        Dictionary<string, string> tmp_dic = new Dictionary<string, string>();
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                tmp_dic.Add(key, json_node.AsString());
            }));
        list = tmp_dic;
        return rst;
    }

    /// <summary>
    /// 转化string-某个数据类型的dictionary数据结构
    /// </summary>
    public static bool TryParse<T>(JSONObject json, out Dictionary<string, T> list) where T : BaseData, new()
    {
        // Unlike the numeric-key variants, only the element parse can fail here; an array input
        // still throws on the null key.
        Dictionary<string, T> tmp_dic = new Dictionary<string, T>();

        bool in_rst = true;
        bool rst = TryParse(json, (
            (string key, JSONObject json_node) =>
            {
                T data = new T();
                if (data.TryParse(json_node))
                {
                    tmp_dic.Add(key, data);
                }
                else
                {
                    in_rst = false;
                }
            }));
        list = tmp_dic;

        return rst && in_rst != false;
    }

    #endregion

    #region 由数据结构到json的转换函数

    /// <summary>
    /// 由list转换成json
    /// </summary>
    public static JSONObject ToJson(Dictionary<int, int> list)
    {
        // An OBJECT is returned even for a null dictionary, giving {}.
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        if (list != null)
        {
            foreach (KeyValuePair<int, int> tmp in list)
            {
                // Integer keys are written as their decimal text, since JSON field names are
                // strings; the int-int TryParse reads them back with int.TryParse.
                json.AddField(tmp.Key.ToString(), tmp.Value);
            }
        }
        return json;
    }

    /// <summary>
    /// 由list转换成json
    /// </summary>
    public static JSONObject ToJson(Dictionary<long, int> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        if (list != null)
        {
            foreach (KeyValuePair<long, int> tmp in list)
            {
                json.AddField(tmp.Key.ToString(), tmp.Value);
            }
        }

        return json;
    }

    /// <summary>
    /// Keys are used as field names directly.
    /// </summary>
    public static JSONObject ToJson(Dictionary<string, int> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        if (list != null)
        {
            foreach (KeyValuePair<string, int> tmp in list)
            {
                json.AddField(tmp.Key, tmp.Value);
            }
        }

        return json;
    }

    /// <summary>
    /// 由list转换成json
    /// </summary>
    public static JSONObject ToJson(Dictionary<int, long> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        if (list != null)
        {
            foreach (KeyValuePair<int, long> tmp in list)
            {
                json.AddField(tmp.Key.ToString(), tmp.Value);
            }
        }

        return json;
    }

    public static JSONObject ToJson(Dictionary<long, long> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        // This overload has no null check, so the dictionary must not be null: foreach over null
        // throws NullReferenceException.
        foreach (KeyValuePair<long, long> tmp in list)
        {
            json.AddField(tmp.Key.ToString(), tmp.Value);
        }

        return json;
    }
    public static JSONObject ToJson(Dictionary<string, long> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        // The dictionary must not be null here.
        foreach (KeyValuePair<string, long> tmp in list)
        {
            json.AddField(tmp.Key, tmp.Value);
        }

        return json;
    }


    /// <summary>
    /// 由list转换成json
    /// </summary>
    public static JSONObject ToJson(Dictionary<int, string> list)
    {
        // Null gives {}; string values are added as they stand under the decimal key.
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        if (list != null)
        {
            foreach (KeyValuePair<int, string> tmp in list)
            {
                json.AddField(tmp.Key.ToString(), tmp.Value);
            }
        }

        return json;
    }

    public static JSONObject ToJson(Dictionary<long, string> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        // The dictionary must not be null here.
        foreach (KeyValuePair<long, string> tmp in list)
        {
            json.AddField(tmp.Key.ToString(), tmp.Value);
        }

        return json;
    }

    public static JSONObject ToJson(Dictionary<string, string> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        // The dictionary must not be null here.
        foreach (KeyValuePair<string, string> tmp in list)
        {
            json.AddField(tmp.Key, tmp.Value);
        }

        return json;
    }

    /// <summary>
    /// 由list转换成json
    /// </summary>
    public static JSONObject ToJson<T>(Dictionary<int, T> list) where T : BaseData, new()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        if (list != null)
        {
            foreach (KeyValuePair<int, T> tmp in list)
            {
                // Each element is written as the text from its ToString, through the string
                // overload of AddField, under the key's decimal text.
                json.AddField(tmp.Key.ToString(), tmp.Value.ToString());
            }
        }

        return json;
    }

    public static JSONObject ToJson<T>(Dictionary<long, T> list) where T : BaseData, new()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        // The dictionary must not be null here.
        foreach (KeyValuePair<long, T> tmp in list)
        {
            json.AddField(tmp.Key.ToString(), tmp.Value.ToString());
        }

        return json;
    }

    public static JSONObject ToJson<T>(Dictionary<string, T> list) where T : BaseData, new()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        // The dictionary must not be null here.
        foreach (KeyValuePair<string, T> tmp in list)
        {
            json.AddField(tmp.Key, tmp.Value.ToString());
        }

        return json;
    }

    /// <summary>
    /// 由list转换成json
    /// </summary>
    public static JSONObject ToJson(List<int> list)
    {
        // An ARRAY is returned even for a null list, giving [].
        JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
        if (list != null)
        {
            foreach (int tmp in list)
            {
                // Elements keep list order, so TryParse(json, out List<int>) rebuilds the same
                // sequence.
                json.AddField(tmp);
            }
        }
        return json;
    }

    /// <summary>
    /// 由list转换成json
    /// </summary>
    public static JSONObject ToJson(List<long> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
        if (list != null)
        {
            foreach (long tmp in list)
            {
                json.AddField(tmp);
            }
        }
        return json;
    }

    public static JSONObject ToJson(List<string> list)
    {
        JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
        if (list != null)
        {
            foreach (string tmp in list)
            {
                json.AddField(tmp);
            }
        }
        return json;
    }


    public static JSONObject ToJson<T>(List<T> list) where T : BaseData
    {
        JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
        if (list != null)
        {
            foreach (T tmp in list)
            {
                // Each element is added as its ToString text; the list may be null but must not
                // contain null elements, since calling ToString on null throws
                // NullReferenceException.
                json.AddField(tmp.ToString());
            }
        }

        return json;
    }

    public static JSONObject ToJson<T>(T list) where T : BaseData
    {
        // Wraps the object's ToString text in a new JSONObject; a null argument throws.
        return new JSONObject(list.ToString());
    }

    #endregion

    #region 转化生成数据结构的函数

    /// <summary>
    /// Walks an array by index or a table by its key list, calling callback once per child in
    /// order; it returns true for any array or table, even an empty one, and false for null or a
    /// scalar node, in which case callback is never called.
    /// </summary>
    private static bool TryParse(JSONObject json, Callback<string, JSONObject> callback)
    {
        if (json != null)
        {
            //处理list结构
            if (json.IsArray())
            {
                // The element count is read once before the loop, so the callback must not add to
                // or remove from json.
                for (int i = 0, i_max = json.list_count; i < i_max; ++i)
                {
                    // Arrays have no field names, so the callback receives null as the key.
                    callback(null, json[i]);
                }
                return true;
            }

            //处理dictionary结构
            if (json.IsTable())
            {
                // Keys are visited in the order held in json.keys, and each value is looked up by
                // its own key.
                JSONObject.JsonBetterList<string> keys = json.keys;
                for (int i = 0, i_max = keys.Count; i < i_max; ++i)
                {
                    callback(keys[i], json[keys[i]]);
                }
                return true;
            }
        }
        return false;
    }

    #endregion
}
