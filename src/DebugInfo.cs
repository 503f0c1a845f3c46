/*
 * Debug overlay that, outside release builds, writes on screen in red the names of UIDrawCall
 * objects found only in the inactive list, each distinct name once per GUI pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugInfo : MonoBehaviour
{
    Dictionary<string, bool> active_hash = new Dictionary<string, bool>();
    Dictionary<string, bool> inactive_hash = new Dictionary<string, bool>();

    void Awake()
    {

        // Removes only this component, not its GameObject.
        if (Const.IS_RELEASE == true)
        {
            DestroyImmediate(this);
        }
    }

    void OnGUI()
    {
        int width = Screen.width - 105;
        int height = Screen.height * 3 / 20;
        GUI.color = UnityEngine.Color.red;

        BetterList<UIDrawCall> active_list = UIDrawCall.activeList;
        active_hash.Clear();
        // The active names are collected first so that the second loop can skip any inactive draw
        // call sharing a name with an active one.
        for (int i = 0; i < active_list.size; ++i)
        {
            if (!active_hash.ContainsKey(active_list[i].cachedTransform.name))
            {
                active_hash.Add(active_list[i].cachedTransform.name, true);
            }
        }

        BetterList<UIDrawCall> inactive_list = UIDrawCall.inactiveList;
        inactive_hash.Clear();

        for (int i = 0; i < inactive_list.size; ++i)
        {
            if (!active_hash.ContainsKey(inactive_list[i].cachedTransform.name) && !inactive_hash.ContainsKey(inactive_list[i].cachedTransform.name))
            {
                // Rows are placed by index in the inactive list, so skipped entries leave gaps; at
                // a screen height of 800, height is 120 and index 2 lands at y = 255.
                GUI.Label(new Rect(100, height + 45 + i * 45, 100, 40), inactive_list[i].cachedTransform.name);
                inactive_hash.Add(inactive_list[i].cachedTransform.name, true);
            }
        }
    }
}
