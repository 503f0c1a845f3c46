using UnityEngine;

/// <summary>
/// The game's logger over UnityEngine.Debug. Each level can be closed (GameMain sets the flags from
/// Const.LOG_CLOSE); a closed level logs nothing. Safe on any thread, as UnityEngine.Debug is.
/// </summary>
public static class Debuger
{
    public static bool s_log_close = false;
    public static bool s_logwarning_close = false;
    public static bool s_logerror_close = false;

    public static void Log(string msg)
    {
        if (!s_log_close) Debug.Log(msg);
    }

    public static void LogWarning(string msg)
    {
        if (!s_logwarning_close) Debug.LogWarning(msg);
    }

    public static void LogError(string msg)
    {
        if (!s_logerror_close) Debug.LogError(msg);
    }
}
