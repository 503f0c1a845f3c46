using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Controller component on the root of a UI or scene plugin (Plugin.GetController returns it before
/// any ViewBase). A "Plugin:action_x" message that no Lua handler took reaches the plugin's
/// controller, which runs its method action_x(Hashtable), as a coroutine when it returns one.
/// </summary>
public class BaseController : MonoBehaviour
{
    /// <summary>
    /// The action being run; set again before each step of a coroutine action.
    /// </summary>
    protected string m_action;

    /// <summary>
    /// Called by MsgManager.Broadcast. The controller is fetched as MsgManager.ForceGetController
    /// says for the key (unregistered keys force it, which builds the window if needed).
    /// </summary>
    public static void HandleAction(string key, Hashtable param)
    {
        int split = key.IndexOf(':');
        Plugin plugin = split > 0 ? PluginManager.GetPlugin(key.Substring(0, split)) : null;
        if (plugin == null)
        {
            return;
        }
        BaseController controller = plugin.GetController(MsgManager.ForceGetController(key)) as BaseController;
        if (controller != null)
        {
            controller.RunAction(key.Substring(split + 1), param);
        }
    }

    public void RunAction(string action, Hashtable param)
    {
        MethodInfo mtd = GetType().GetMethod(action, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                             null, new System.Type[] { typeof(Hashtable) }, null);
        if (mtd == null)
        {
            return;
        }
        m_action = action;
        IEnumerator routine = mtd.Invoke(this, new object[] { param }) as IEnumerator;
        if (routine != null)
        {
            // A coroutine runs only on an active object, so a pooled (hidden) window is shown first.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            StartCoroutine(Run(action, routine));
        }
    }

    IEnumerator Run(string action, IEnumerator routine)
    {
        while (true)
        {
            m_action = action;
            if (!routine.MoveNext())
            {
                yield break;
            }
            yield return routine.Current;
        }
    }
}
