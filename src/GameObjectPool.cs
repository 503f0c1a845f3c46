/*
 * Keeps one ObjInstantian per object name under a shared root, so objects can be handed out and
 * taken back by name. Init must run before Add, because Add passes the root to each new pool. Get
 * and Return look up by name, so a returned transform must carry the name it was registered under.
 * Clear empties every pool and drops the root, so Init is needed again before the next Add.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool {
    Transform m_empty_root;
    //效果中层对象实例化池
    Dictionary<string, ObjInstantian> m_ins_pool = new Dictionary<string, ObjInstantian>();

    public void Init(Transform empty_root) {
        m_empty_root = empty_root;
    }

    //记录非释放时间的gameobject，避免重用时候命中多次resources.load
    public void Add(GameObject obj) {
        // The first object registered under a name wins; later objects with the same name are
        // ignored.
        if(!m_ins_pool.ContainsKey(obj.name)){
            ObjInstantian i_pool = new ObjInstantian();
            i_pool.Init(m_empty_root, obj, 0, 0, 1);
            m_ins_pool.Add(obj.name, i_pool);
        }
    }

    public Transform Get(string name) {
        if (m_ins_pool.ContainsKey(name)) {
            // An unregistered name returns null.
            return m_ins_pool[name].AddItem();
        }
        return null;
    }

    public void Return(Transform trans) {
        // Transforms whose name is not registered are ignored and keep their position.
        if (m_ins_pool.ContainsKey(trans.name)) {
            m_ins_pool[trans.name].ReturnItem(trans, true);
            trans.localPosition = Vector3.zero;
        }
    }

    public void Destory(string asset_name) {
        if (m_ins_pool.ContainsKey(asset_name)) {
            m_ins_pool[asset_name].Clear();
            m_ins_pool.Remove(asset_name);
        }
    }

    public bool Check(string name) {
        return m_ins_pool.ContainsKey(name);
    }

    public void Clear() {
        foreach (KeyValuePair<string, ObjInstantian> kv in m_ins_pool) {
            kv.Value.Clear();
        }
        m_empty_root = null;
        m_ins_pool.Clear();
    }
}
