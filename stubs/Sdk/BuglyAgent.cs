// Stand-in for the Bugly crash-report plugin's BuglyAgent: logs each call through Debug.Log and sends
// nothing. Compiled into the game (Game.csproj) because it names the game's LogSeverity.
using System;
using UnityEngine;

public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable) { Debug.Log("[Bugly] ConfigDebugMode " + enable); }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Debug.Log("[Bugly] ConfigDefault channel:" + channel + " version:" + version + " user:" + user + " delay:" + delay);
    }

    public static void ConfigAutoReportLogLevel(LogSeverity level) { Debug.Log("[Bugly] ConfigAutoReportLogLevel " + level); }

    public static void InitWithAppId(string app_id) { Debug.Log("[Bugly] InitWithAppId " + app_id); }

    /// <summary>
    /// No handler is hooked here, so uncaught exceptions go unreported; the plugin's call registers
    /// Unity's log and exception callbacks for reporting.
    /// </summary>
    public static void EnableExceptionHandler() { Debug.Log("[Bugly] EnableExceptionHandler"); }

    public static void PrintLog(LogSeverity level, string format, params object[] args)
    {
        Debug.Log("[Bugly] " + level + " " + (args != null && args.Length > 0 ? string.Format(format, args) : format));
    }

    public static void ReportException(Exception e, string message)
    {
        Debug.Log("[Bugly] ReportException " + message + ": " + e);
    }

    public static void ReportException(string name, string message, string stack_trace)
    {
        Debug.Log("[Bugly] ReportException " + name + ": " + message + "\n" + stack_trace);
    }
}
