using System;
using UnityEngine;

public class LYSvrMapUtil
{
    private static LYItemPool s_prefab_pool = new LYItemPool();

    public static void InitPrefabRoot(Transform root)
    {
        s_prefab_pool.Init(root);
    }

    public static void SetPrefab(Transform root_trans, string path, string prefab_name)
    {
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
                    Action<object, Transform> a = delegate(object arg1, Transform obj_trans)
                    {
                        Transform parent = (Transform)arg1;
                        s_prefab_pool.AddItem(obj_trans, true);
                        Transform tran = s_prefab_pool.GetItem(obj_trans.name);
                        tran.parent = parent;
                        tran.localPosition = Vector3.zero;
                    };
                    ResMgr.LoadPrefab(path + prefab_name, a, root_trans, s_prefab_pool.GetParent().gameObject);
                }
            }
        }
    }
}
