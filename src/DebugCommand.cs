/// <summary>
/// Answers whether a command name is enabled in the JSON table loaded from Resources at
/// "Config/DebugCommand". A key is enabled when its value is 1.
/// </summary>
public class DebugCommand
{
    /// <summary>
    /// Stays null until a load succeeds, so a failed load is tried again on the next call.
    /// </summary>
    private static System.Collections.Generic.HashSet<string> m_local_table_set = null;

    private static void LoadConfig()
    {
        UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Config/DebugCommand");
        JSONObject jsonObject = new JSONObject(textAsset.text);
        if (!JSONObject.IsValid(jsonObject) || !jsonObject.IsTable())
        {
            UnityEngine.Debug.LogError("DebugCommand.json Error!");
        }
        else
        {
            m_local_table_set = new System.Collections.Generic.HashSet<string>();
            foreach (string key in jsonObject.keys)
            {
                // Only the value 1 enables a key; 0 or any other value leaves it out.
                if (jsonObject[key].l == 1L)
                {
                    m_local_table_set.Add(key);
                }
            }
        }
    }

    /// <summary>
    /// The config is loaded on the first call; while it cannot be read, no command counts.
    /// </summary>
    public static bool IsDebugCommand(string command)
    {
        if (m_local_table_set == null)
        {
            LoadConfig();
        }
        return m_local_table_set != null && m_local_table_set.Contains(command);
    }
}
