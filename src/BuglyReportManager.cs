using System;
using System.Collections.Generic;

/// <summary>
/// Collects caught exceptions and hands each to Bugly once per session: file and download errors
/// repeat for every file, so the same exception (type, message and stack) is reported only the
/// first time. Called from the asset save thread too, hence the lock.
/// </summary>
public class BuglyReportManager
{
    static HashSet<string> s_reported_set = new HashSet<string>();
    static object s_lock = new object();

    public static void Init()
    {
        lock (s_lock)
        {
            s_reported_set.Clear();
        }
    }

    public static void AddException(Exception e)
    {
        lock (s_lock)
        {
            if (!s_reported_set.Add(e.ToString()))
            {
                return;
            }
        }
        Debuger.LogError("[BuglyReport]" + e.Message);
        BuglyAgent.ReportException(e, "BuglyReportManager");
    }
}
