/*
 * Joins a plugin and an action into one "plugin:action" key; a null or empty action is logged and
 * becomes empty.
 */
using UnityEngine;

public class MsgHelper
{
    public static string Action(string plugin, string action)
    {
        if(string.IsNullOrEmpty(action))
        {
            Debuger.LogError("MsgHelper.Event action null.");
            action = string.Empty;
        }
        return (plugin + ":" + action);
    }
}
