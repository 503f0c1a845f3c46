using UnityEngine;
using System;

public class ResMgr
{
    /// <summary>
    /// Loads the prefab through ResourceManager (a downloaded bundle or Resources; a bundle still
    /// downloading calls back later), puts an instance under parent named like the path's last
    /// segment (the pools look it up by that name), then calls on_loaded(user_arg, instance).
    /// </summary>
    public static void LoadPrefab(string path, Action<object, Transform> on_loaded, object user_arg, GameObject parent)
    {
        ResourceManager.Load(path, delegate(UnityEngine.Object obj)
        {
            GameObject prefab = obj as GameObject;
            if (prefab == null)
            {
                Debuger.LogError("[ResMgr]prefab not found:" + path);
                return;
            }
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
            go.name = path.Substring(path.LastIndexOf('/') + 1);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            if (on_loaded != null)
            {
                on_loaded(user_arg, go.transform);
            }
        });
    }
}
