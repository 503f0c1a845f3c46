/*
 * Caches objects by key with a size limit and evicts by recency. m_key_list orders keys from least
 * recently added or read at index 0 to most recent at the end, and m_obj_hash holds the values.
 * GetObject and AddObject move a key to the end. When AddObject pushes the count past the limit,
 * it evicts either the oldest key or, if CanRemove is set, the oldest keys it accepts, and reports
 * each eviction through HandleRemove.
 */
using System.Collections.Generic;

//固定size对象池 存入后会探查队列 [-1]最久远没被更新[0]最新更新

//自定义delgate
public class ObjectPool<K, T>
{
    public delegate void HandleFunc(K key, T cur_object);
    public delegate bool MatchFunc(K key, T cur_object);
    public delegate void HandleAddFunc();

    public HandleFunc HandleRemove;
    public MatchFunc CanRemove;
    public HandleAddFunc HandlePreAddCallback;

    private int m_pool_size;
    private Dictionary<K, T> m_obj_hash = new Dictionary<K, T>();
    /// <summary>
    /// Must hold exactly the keys of m_obj_hash; every method that changes one changes the other.
    /// </summary>
    private BetterList<K> m_key_list = new BetterList<K>();


    public ObjectPool(int size)
    {
        m_pool_size = size;
    }

    public void SetMaxPoolSize(int size)
    {
        // A smaller size is not enforced here; eviction happens on the next AddObject.
        m_pool_size = size;
    }

    public int GetUsedSize()
    {
        return m_key_list.size;
    }

    public bool ContainsKey(K key)
    {
        return m_obj_hash.ContainsKey(key);
    }

    public void Clear()
    {
        m_obj_hash.Clear();
        m_key_list.Clear();
    }

    public T this[K key]
    {
        // A missing key yields default(T); a hit also counts as a use and moves the key to the
        // newest end.
        get
        {
            T ret = default(T);
            GetObject(key, ref ret);            
            return ret;
        }
    }

    /// <summary>
    /// 获取一个
    /// </summary>
    public bool GetObject(K cur_key, ref T ret)
    {
        if (m_obj_hash.ContainsKey(cur_key))
        {
            ret = m_obj_hash[cur_key];

            // Linear scan, so each read costs time proportional to the pool size.
            for (int i = 0; i < m_key_list.size; ++i)
            {
                if (m_key_list[i].Equals(cur_key))
                {
                    //先移除再加入
                    m_key_list.RemoveAt(i);
                    m_key_list.Add(cur_key);
                    break;
                }
            }

            return true;
        }
        return false;
    }


    /// <summary>
    /// 如果要支持Ui的销毁 增加条件Action BeforeAddCallback 再加入对象之前调用
    /// </summary>
    /// <param name="cur_key"></param>
    /// <param name="cur_object"></param>
    public void AddObject(K cur_key, T cur_object)
    {
        //先插入
        if (HandlePreAddCallback != null)
        {
            // Runs before any insertion or eviction, even when the key is already present.
            HandlePreAddCallback();
        }

        // Re-adding a key replaces its value without calling HandleRemove and moves it to the
        // newest end.
        if (m_obj_hash.ContainsKey(cur_key))
        {
            for (int i = 0; i < m_key_list.size; ++i)
            {
                if (m_key_list[i].Equals(cur_key))
                {
                    m_key_list.RemoveAt(i);
                    break;
                }
            }
            m_obj_hash.Remove(cur_key);
        }

        m_key_list.Add(cur_key);
        m_obj_hash.Add(cur_key, cur_object);

        // At most one entry is evicted per add without CanRemove. Example: size 2 holding [a, b];
        // adding c gives [a, b, c], so a is removed and passed to HandleRemove.
        if (m_key_list.size > m_pool_size)
        {
            //没有条件则直接移除队列最久时候被更新的
            if (CanRemove == null)
            {
                K del_key = m_key_list[0];
                T del_obj = m_obj_hash[del_key];
                m_key_list.RemoveAt(0);
                m_obj_hash.Remove(del_key);
                if (HandleRemove != null)
                {
                    HandleRemove(del_key, del_obj);
                }
            }
            else  //满足条件为止  条件一致则会出现重复加入与移除
            {
                ForceCheckDel(cur_key);
            }
        }
    }

    /// <summary>
    /// 强制进行条件性删除。将当前key排除
    /// </summary>
    /// <param name="cur_key"></param>
    public void ForceCheckDel(K cur_key)
    {
        // Requires CanRemove to be set. Scans from oldest, removing accepted keys other than
        // cur_key until the count is within the limit; if too few are accepted, the pool stays
        // over its size.
        for (int i = 0; i < m_key_list.size; ++i)
        {
            //排除当前加入的key
            if (CanRemove(m_key_list[i], m_obj_hash[m_key_list[i]]))
            {
                if (!m_key_list[i].Equals(cur_key))
                {
                    K del_key = m_key_list[i];
                    T del_obj = m_obj_hash[del_key];
                    m_key_list.RemoveAt(i);
                    m_obj_hash.Remove(del_key);
                    if (HandleRemove != null)
                    {
                        HandleRemove(del_key, del_obj);
                    }
                    i--;
                }
            }

            if (m_key_list.size <= m_pool_size)
            {
                break;
            }
        }
    }

    /// <summary>
    /// 删除一个
    /// </summary>
    public void DeleteObject(K cur_key)
    {
        if (m_obj_hash.ContainsKey(cur_key))
        {
            for (int i = 0; i < m_key_list.size; ++i)
            {
                if (m_key_list[i].Equals(cur_key))
                {
                    m_key_list.RemoveAt(i);
                    break;
                }
            }

            T del_obj = m_obj_hash[cur_key];
            m_obj_hash.Remove(cur_key);

            if (HandleRemove != null)
            {
                HandleRemove(cur_key, del_obj);
            }
        }
    }

    /// <summary>
    /// 返回素有的数据
    /// </summary>
    public Dictionary<K, T> GetObjectHash()
    {
        // Returns the live dictionary, so changes made through it bypass m_key_list.
        return m_obj_hash;
    }


    /// <summary>
    /// 返回素有的数据
    /// </summary>
    public int GetObjectSize()
    {
        return m_key_list.size;
    }
}
