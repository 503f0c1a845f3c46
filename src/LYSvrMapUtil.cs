/*
 * Swaps prefabs under server-map roots the same way LYMapUtil does, but with its own pool and
 * pending-load table, a caller-given path and no loaded callback. The root's first child is
 * treated as the current prefab: a matching name is kept and anything else goes back to the pool.
 * A new prefab comes from the pool when it has that name, otherwise from ResMgr.LoadPrefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LYSvrMapUtil
{
    private static LYItemPool s_prefab_pool = new LYItemPool();
    /// <summary>
    /// Per root, the prefab name whose load is still to be attached; a later SetPrefab on the root
    /// replaces or drops it, so an older load stays in the pool.
    /// </summary>
    private static Dictionary<Transform, string> s_loading_dict = new Dictionary<Transform, string>();

    public static void InitPrefabRoot(Transform root)
    {
        s_prefab_pool.Init(root);
    }

    public static void SetPrefab(Transform root_trans, string path, string prefab_name)
    {
        s_loading_dict.Remove(root_trans);
        bool is_need_new_obj = true;
        if (root_trans.childCount > 0)
        {
            Transform child = root_trans.GetChild(0);
            if (child.name == prefab_name)
            {
                is_need_new_obj = false;
            }
            else
            {
                s_prefab_pool.AddItem(child, true);
                child.parent = s_prefab_pool.GetParent();
                child.localPosition = Vector3.zero;
            }
        }
        // An empty name only clears the root.
        if (!string.IsNullOrEmpty(prefab_name))
        {
            if (is_need_new_obj)
            {
                if (s_prefab_pool.HasItem(prefab_name))
                {
                    Transform obj_trans = s_prefab_pool.GetItem(prefab_name);
                    obj_trans.parent = root_trans;
                    obj_trans.localPosition = Vector3.zero;
                }
                else
                {
                    Action<object, Transform> on_loaded = delegate(object arg1, Transform obj_trans)
                    {
                        Transform parent = (Transform)arg1;
                        // Each loaded object is pooled even when it arrives too late to attach, so
                        // a later request for that name reuses it.
                        s_prefab_pool.AddItem(obj_trans, true);
                        string loading_name;
                        if (!s_loading_dict.TryGetValue(parent, out loading_name) || loading_name != prefab_name)
                            return;
                        s_loading_dict.Remove(parent);
                        Transform tran = s_prefab_pool.GetItem(obj_trans.name);
                        tran.parent = parent;
                        tran.localPosition = Vector3.zero;
                    };
                    // Set before the load call so that an immediate callback still finds the
                    // pending name.
                    s_loading_dict[root_trans] = prefab_name;
                    ResMgr.LoadPrefab(path + prefab_name, on_loaded, root_trans, s_prefab_pool.GetParent().gameObject);
                }
            }
        }
    }
}
