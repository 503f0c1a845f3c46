/// <summary>
/// Reads DebugDynamicAsset.json by a path resolved against the process's working directory. It
/// keeps the keys set to 1 under the "contains" and "start" objects as two name lists. IsDebugAsset
/// reports false for every name.
/// </summary>
public class DebugDynamicAsset
{
    private static System.Collections.Generic.List<string> m_contains_list;

    private static System.Collections.Generic.List<string> m_start_list;

    private static void LoadConfig()
    {
        string text = System.IO.File.ReadAllText("Assets/Resources/Config/DebugDynamicAsset.json");
        JSONObject jsonObject = new JSONObject(text);
        // Both fields must be present; otherwise an error is logged and the lists keep their
        // earlier values.
        if (!JSONObject.IsValid(jsonObject) || !jsonObject.HasField("contains") || !jsonObject.HasField("start"))
        {
            UnityEngine.Debug.LogError("DebugDynamicAsset.json Error!");
        }
        else
        {
            m_contains_list = new System.Collections.Generic.List<string>();
            m_start_list = new System.Collections.Generic.List<string>();
            JSONObject containsObj = jsonObject["contains"];
            foreach (string key in containsObj.keys)
            {
                // A key counts only when its value is 1.
                if (containsObj[key].l == 1L)
                {
                    m_contains_list.Add(key);
                }
            }
            JSONObject startObj = jsonObject["start"];
            foreach (string key in startObj.keys)
            {
                if (startObj[key].l == 1L)
                {
                    m_start_list.Add(key);
                }
            }
        }
    }

    public static bool IsDebugAsset(string asset_name)
    {
        return false;
    }
}
