/*
 * Instantiates prefabs by path under a parent. They come from asset bundles in the asset_bundle
 * package when the path, with slashes turned into '%', is a known asset key, and from Resources
 * otherwise. Loaded prefab assets are cached in m_gameObject_pool (60 entries). m_tran_hash lists
 * every instance made from each path, so the pool's removal hooks can refuse while one is active
 * and can destroy them all on removal. Init must run first, because LoadPrefab and DownloadPrefab
 * call the pool created there.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class PrefabCtrl
{
    private static int m_object_pool_size = 60;
    public static string m_pkg_name = "asset_bundle";

    private static Hashtable m_tran_hash = new Hashtable();     // 记录相应GameObject名创建的对象, 对象池机制导致同一个路径的可能多份资源, 删除时有影响, 删除时记录一下GameObject, 方便特定删除时使用
    private static ObjectPool<string, Object> m_gameObject_pool;

    private static Hashtable s_param = new Hashtable();
    /// <summary>
    /// Holds the callbacks waiting on each path; an entry outlives a DownloadPrefab call only while
    /// its asynchronous load is pending.
    /// </summary>
    private static Dictionary<string, List<Callback<GameObject>>> s_call_back_dict = new Dictionary<string, List<Callback<GameObject>>>();
    /// <summary>
    /// Lists the paths Resources.Load failed to find; DownloadPrefab later ignores them without
    /// calling back.
    /// </summary>
    private static List<string> s_not_exist_list = new List<string>();

    public static void Init()
    {
        m_gameObject_pool = new ObjectPool<string, Object>(m_object_pool_size);
        m_gameObject_pool.HandleRemove = RemovePrefab;
        m_gameObject_pool.CanRemove = CanRemovePrefab;
    }

    public static void UnInit()
    {

    }

    /// <summary>
    /// Returns true only when an instance was made and handed to callback. It returns false for a
    /// null parent, a missing asset or a bundle still downloading; in the last case
    /// DynamicLoadPrefab calls this again with the same callback.
    /// </summary>
    public static bool LoadPrefab(Transform trans_parent, string path, Callback<GameObject> callback)
    {
        if(trans_parent == null)
        {
            return false;
        }
        Object game_object = null;
        // 对象池检查，如果对象池中没有这个对象，再去实际加载它

        if (!m_gameObject_pool.GetObject(path, ref game_object))
        {
            // 资源更新方式加载prefab
            s_param.Clear();
            string pkg_path = path.Replace("/", "%");
            string event_name = "ResourceManager:LoadAssetBundle";

            bool is_exsit = AssetUpdateManager.HasAssetKey(pkg_path);
            LuaReturn lret = new LuaReturn();
            lret.m_is_cut = false;
            if (is_exsit)
            {
                if (AssetUpdateManager.IsAssetDownloaded(m_pkg_name, pkg_path + ".assetbundle", true, 10))
                {
                    // 资源已被下载
                    s_param.Add("asset_bundle_path", pkg_path);
                    // A handler of this event can supply the bundle by cutting the broadcast
                    // (m_is_cut); otherwise the bundle is read from local storage.
                    lret = MsgManager.BroadcastWithReturn(event_name, s_param);

                    if(lret.m_is_cut)
                    {
                        if (lret.m_ret != null)
                        {
                            AssetBundle assetBundle = (AssetBundle)lret.m_ret;
                            // The asset name is the text after the last '%' in the bundle's name,
                            // e.g. a%b%c gives c. Unload(false) keeps the loaded asset.
                            game_object = assetBundle.LoadAsset(assetBundle.name.Substring(assetBundle.name.LastIndexOf("%") + 1));
                            assetBundle.Unload(false);
                        }
                        else
                        {
                            Debuger.LogError("[Dynamic Resources Load Empty]: " + path);

                        }
                        
                    }
                    else
                    {
                        AssetBundle assetBundle = ResourceManager.LoadAssetBundleFormLocal(m_pkg_name, pkg_path + ".assetbundle");
                        game_object = assetBundle.LoadAsset(assetBundle.name.Substring(assetBundle.name.LastIndexOf("%") + 1));
                        assetBundle.Unload(false);
                    }
                }
                else
                {
                    // 资源下载
                    DynamicLoadPrefab dlp = trans_parent.gameObject.AddComponent<DynamicLoadPrefab>();
                    // Each such call adds another DynamicLoadPrefab, which is why StopLoadPrefab
                    // removes them in a loop.
                    dlp.SetPrefab(path, callback);
                }
            }
            // 资源更新方式加载prefab
            if (!is_exsit)
                game_object = Resources.Load(path);
        }

        if (game_object == null)
            return false;

        // Every instance, whether pooled or fresh, is recorded under its path so that removal can
        // find all copies.
        GameObject go = (GameObject)Object.Instantiate(game_object);

        BetterList<GameObject> list = null;
        if (m_tran_hash.Contains(path))
        {
            list = (BetterList<GameObject>)m_tran_hash[path];
        }
        else
        {
            list = new BetterList<GameObject>();
            m_tran_hash.Add(path, list);
        }
        list.Add(go);

        // The asset is pooled once per path, so later calls hit the pool and skip loading.
        if (!m_gameObject_pool.ContainsKey(path))
            m_gameObject_pool.AddObject(path, game_object);


        go.transform.parent = trans_parent;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // Named after the last path segment, e.g. ui/panel/shop gives shop.
        go.name = Path.GetFileName(path);

        Util.SetLayer(go, trans_parent.gameObject.layer);

        Util.SetActive(go, true);


        if (callback != null)
            callback(go);

        return true;
    }

    /// <summary>
    /// Delivers the prefab asset itself, not an instance, to the callback, and neither pools nor
    /// tracks it. Calls for a path that is already waiting only add their callback (once) and
    /// return.
    /// </summary>
    public static void DownloadPrefab(string path, Callback<GameObject> callback)
    {
        if (s_not_exist_list.Contains(path))
        {
            return;
        }
        if(s_call_back_dict.ContainsKey(path))
        {
            if(!s_call_back_dict[path].Contains(callback))
            {
                s_call_back_dict[path].Add(callback);
            }
            return;
        }
        s_call_back_dict.Add(path, new List<Callback<GameObject>>());
        s_call_back_dict[path].Add(callback);
        Object game_object = null;

        if (!m_gameObject_pool.GetObject(path, ref game_object))
        {
            // 资源更新方式加载prefab
            s_param.Clear();
            string pkg_path = path.Replace("/", "%");
            string event_name = "ResourceManager:LoadAssetBundle";

            bool is_exsit = AssetUpdateManager.HasAssetKey(pkg_path);
            LuaReturn lret = new LuaReturn();
            lret.m_is_cut = false;
            if (is_exsit)
            {
                if (AssetUpdateManager.IsAssetDownloaded(m_pkg_name, pkg_path + ".assetbundle", true, 10))
                {
                    // 资源已被下载
                    s_param.Add("asset_bundle_path", pkg_path);
                    lret = MsgManager.BroadcastWithReturn(event_name, s_param);

                    if (lret.m_is_cut)
                    {
                        if (lret.m_ret != null)
                        {
                            AssetBundle assetBundle = (AssetBundle)lret.m_ret;
                            game_object = assetBundle.LoadAsset(assetBundle.name.Substring(assetBundle.name.LastIndexOf("%") + 1));
                            assetBundle.Unload(false);
                        }
                        else
                        {
                            Debuger.LogError("[Dynamic Resources Load Empty]: " + path);
                        }

                    }
                    else
                    {
                        AssetBundle assetBundle = ResourceManager.LoadAssetBundleFormLocal(m_pkg_name, pkg_path + ".assetbundle");
                        game_object = assetBundle.LoadAsset(assetBundle.name.Substring(assetBundle.name.LastIndexOf("%") + 1));
                        assetBundle.Unload(false);
                    }
                }
                else
                {
                    // 资源下载
                    ResourceManager.Load(path, (Object arg1)=> {
                        game_object = arg1;
                        foreach(var item in s_call_back_dict[path])
                        {
                            item((GameObject)game_object);
                        }
                        s_call_back_dict.Remove(path);
                    });
                    // Returning here keeps the path's callback list alive for the lambda above,
                    // which calls every callback gathered in the meantime and then removes the
                    // entry.
                    return;
                }
            }
            // 资源更新方式加载prefab
            if (!is_exsit)
            {
                game_object = Resources.Load(path);
                // Remembering a miss makes later DownloadPrefab calls for this path return at
                // once.
                if(game_object == null && !s_not_exist_list.Contains(path))
                {
                    s_not_exist_list.Add(path);
                }
            }
        }

        // If nothing loaded, the waiting callbacks are dropped without being called.
        if (game_object != null)
        {
            foreach (var item in s_call_back_dict[path])
            {
                item((GameObject)game_object);
            }
        }
        s_call_back_dict.Remove(path);
    }

    /// <summary>
    /// Destroys every tracked instance of the path and forgets the list; the pooled asset itself is
    /// not unloaded here.
    /// </summary>
    private static void RemovePrefab(string path, Object obj)
    {
        if (!m_tran_hash.Contains(path))
        {
            Debuger.LogError("[RemovePrefab error. Not exist list.]: " + path);
            return;
        }

        BetterList<GameObject> list = (BetterList<GameObject>)m_tran_hash[path];
        for (int i = 0; i < list.size; ++i)
        {
            if (list[i] != null)
            {
                GameObject.Destroy(list[i]);
                list[i] = null;
            }
        }

        m_tran_hash.Remove(path);
    }

    

    /// <summary>
    /// Allows removal when the path has no list or none of its instances is active; destroyed
    /// entries compare equal to null and are skipped. E.g. [destroyed, inactive] gives true, and
    /// any active instance gives false.
    /// </summary>
    private static bool CanRemovePrefab(string path, Object obj)
    {
        if (!m_tran_hash.Contains(path))
            return true;

        BetterList<GameObject> list = (BetterList<GameObject>)m_tran_hash[path];
        for (int i = 0; i < list.size; ++i)
        {
            if (list[i] != null && list[i].activeSelf)
            {
                return false;
            }
        }

        return true;
    }

    // 停止加载
    public static void StopLoadPrefab(Transform parent_root)
    {
        if(parent_root != null)
        {
            DynamicLoadPrefab dlp = parent_root.GetComponent<DynamicLoadPrefab>();
            // DestroyImmediate removes each loader at once, so the next GetComponent finds the
            // next pending one until none are left.
            while (dlp != null)
            {
                dlp.StopSetPrefab();
                GameObject.DestroyImmediate(dlp);
                dlp = parent_root.GetComponent<DynamicLoadPrefab>();
            }
        }
    }
}
