using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Game logs by kind (LOG_TYPE). DEBUG lines go to Debuger; CB lines are crash-report breadcrumbs,
/// printed through Bugly and kept in the local log; LocalLog lines are appended to a log file in
/// the persistent data folder. The component lives on the scene object "LogManager", made on first
/// use; GameMain destroys it on reload and the next log makes a new one.
/// </summary>
public class LogManager : MonoBehaviour
{
    public const string LOCAL_LOG_NAME = "local_log.txt";

    static LogManager s_instance = null;
    static object s_lock = new object();
    static List<string> s_local_log_list = new List<string>();

    string m_local_log_path = string.Empty;

    public static void DebugLog(string log)
    {
        Debuger.Log(Format(LOG_TYPE.DEBUG, log));
    }

    /// <summary>
    /// A breadcrumb printed through Bugly and kept in the local log.
    /// </summary>
    public static void CBLog(string log)
    {
        CBLog(log, true, true);
    }

    public static void CBLog(string log, bool is_bugly, bool is_local)
    {
        string line = Format(LOG_TYPE.CB, log);
        Debuger.Log(line);
        if (is_bugly)
        {
            BuglyAgent.PrintLog(LogSeverity.LogInfo, "{0}", line);
        }
        if (is_local)
        {
            AddLocalLog(line);
        }
    }

    public static void LocalLog(string log)
    {
        AddLocalLog(log);
    }

    static string Format(LOG_TYPE type, string log)
    {
        return "[" + type + "]" + log;
    }

    static void AddLocalLog(string line)
    {
        lock (s_lock)
        {
            s_local_log_list.Add(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + line);
        }
        if (s_instance == null)
        {
            GameObject go = new GameObject("LogManager");
            s_instance = go.AddComponent<LogManager>();
        }
    }

    void Awake()
    {
        m_local_log_path = Application.persistentDataPath + "/" + LOCAL_LOG_NAME;
    }

    /// <summary>
    /// Lines gathered during the frame are written in one append.
    /// </summary>
    void Update()
    {
        WriteLocalLog();
    }

    void OnDestroy()
    {
        WriteLocalLog();
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    void WriteLocalLog()
    {
        StringBuilder builder = new StringBuilder();
        lock (s_lock)
        {
            for (int i = 0; i < s_local_log_list.Count; i++)
            {
                builder.AppendLine(s_local_log_list[i]);
            }
            s_local_log_list.Clear();
        }
        if (builder.Length == 0)
        {
            return;
        }
        try
        {
            File.AppendAllText(m_local_log_path, builder.ToString());
        }
        catch (System.Exception e)
        {
            Debuger.LogError("[LogManager]write local log failed:" + e.Message);
        }
    }
}
