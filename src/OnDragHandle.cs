/*
 * Turns a drag on this object into a broadcast message. It collects the dragged transform, the
 * drag delta and the FormParam keys and values of every Form ancestor into a Hashtable. It walks
 * up the parents to the first one whose name ends with the window or scene suffix, then broadcasts
 * "action_drag_" plus this object's name under that name with the suffix removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnDragHandle : MonoBehaviour
{
    void OnDrag(Vector2 delta)
    {
        HandleDrag(delta);
    }

    void HandleDrag(Vector2 delta)
    {
        Hashtable ht = new Hashtable();

        ht.Add("button", transform);
        ht.Add("delta", delta);

        GameObject uiwindow = null;
        Transform t = transform;

        string window_name = string.Empty;

        while (t != null)
        {

            // The Form check runs before the suffix check, so the window object's own parameters
            // are included too.
            if (t.GetComponent<Form>() != null)
            {
                List<FormParam> listWidget = new List<FormParam>();
                Util.GetAllWidget<FormParam>(t, ref listWidget);
                for (int i = 0; i < listWidget.Count; ++i)
                {
                    // A key found again further up replaces the earlier value after logging. This
                    // applies to "button" and "delta" as well.
                    if (ht.Contains(listWidget[i].ParamKey()))
                    {
                        Debuger.LogError("[FormParam exist].");
                        ht.Remove(listWidget[i].ParamKey());
                    }
                    Debuger.LogWarning(listWidget[i].ParamKey() + ", " + listWidget[i].ParamValue());
                    ht.Add(listWidget[i].ParamKey(), listWidget[i].ParamValue());
                }
            }

            if (t.name.EndsWith(WindowManager.WINDOW_END))
            {
                uiwindow = t.gameObject;
                window_name = uiwindow.name.Replace(WindowManager.WINDOW_END, string.Empty);
                break;
            }
            else if (t.name.EndsWith(SceneManager.SCENE_END))
            {
                uiwindow = t.gameObject;
                window_name = uiwindow.name.Replace(SceneManager.SCENE_END, string.Empty);
                break;
            }

            t = t.parent;
        }

        // With no window or scene ancestor, the drag is only logged and nothing is broadcast.
        if (uiwindow == null)
        {
            Debuger.LogError("uiwindow not exist!");
            return;
        }

        string action = MsgHelper.Action(window_name, "action_drag_" + transform.name);
        MsgManager.Broadcast(action, ht);
    }
}
