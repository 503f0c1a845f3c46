/*
 * Puts textures on UITexture components, preferring icons from asset bundles in the
 * dyn_resource_icon package and otherwise loading them from Resources under texture/. Loaded
 * textures are cached in s_texture_pool (70 entries). s_tran_list maps each texture name to the
 * transforms showing it, and the pool's removal hooks use it to keep textures still shown by
 * active objects. Those transform lists are recycled through s_free_list. When a bundle is not yet
 * downloaded, LoadIcon attaches DynamicLoadIcon, which calls LoadIcon again once the bundle
 * arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IconCtrl : MonoBehaviour
{
    public static string TEXTURE_PATH = "texture/";
    private static int s_icon_pool_size = 70;                   // 对象池大小
    /**********对象池队列**********/
    private static List<BetterList<Transform>> s_free_list = new List<BetterList<Transform>>();
    /**********对象池队列**********/
    private static Hashtable s_tran_list = new Hashtable();     // 记录相应贴图关联到版创建的所有prefab, 换图修改图集节约FPS
    private static ObjectPool<string, Texture> s_texture_pool;  // 贴图图集对象池
    public static string s_dyn_prefix = "dyn_";

    private static Texture texture = null;                      // 纹理临时存储
    private static Hashtable s_param = new Hashtable();

    /**
    * @brief 	初始化
    */
    public static void Init()
    {
        UnInit();
    }

    /**
     * @brief 	释放
     */
    public static void UnInit()
    {
        // 清空队列里的texture的引用, 不销毁队列重新申请, 缓存对象池里的资源相当于一次性申请
        foreach (DictionaryEntry it in s_tran_list)
            DelBetterList((BetterList<Transform>)it.Value);

        // The lists themselves were returned to s_free_list just above, so only the keys are
        // dropped here.
        s_tran_list.Clear();

        // 释放资源
        if (s_texture_pool != null)
        {
            // Unloads every cached texture before clearing the pool, so later loads go back to the
            // bundle or Resources.
            foreach (KeyValuePair<string, Texture> it in s_texture_pool.GetObjectHash())
            {
                Resources.UnloadAsset(it.Value);
            }
            s_texture_pool.Clear();
        }
    }
	
	/** 加载贴图 */

    public static bool LoadIcon(Transform obj, string sp_name, bool is_default = false)
    {
        // The pool is created on first use with the two removal hooks below, so LoadIcon works
        // even before Init.
        if (s_texture_pool == null)
        {
            s_texture_pool = new ObjectPool<string, Texture>(s_icon_pool_size);
            s_texture_pool.HandleRemove = RemoveIconTexture;
            s_texture_pool.CanRemove = CanRemoveIconTexture;
        }
        if (obj == null)
        {
            Debuger.LogError("[Load Icon obj null]: " + sp_name);
            return false;
        }

        BetterList<Transform> value = null;
        texture = null;
        UITexture uiTexture = obj.gameObject.GetComponent<UITexture>();
        if (uiTexture == null)
            uiTexture = obj.gameObject.AddComponent<UITexture>();
        
        // 动态图集加载

        bool has_exsit = true;
        DynamicLoadIcon dynamic_load_icon = obj.GetComponent<DynamicLoadIcon>();
        // Dynamic icons are cached under a dyn_ prefix, e.g. sp_name 1234 is looked up as
        // dyn_1234, which keeps them apart from a static texture of the same name.
        if (!s_texture_pool.GetObject(GetDynTextureName(sp_name), ref texture))
        {
            s_param.Clear();
            s_param.Add("sp_name", sp_name);
            bool is_exsit = AssetUpdateManager.HasAssetKey(sp_name);

            // Only names known to the asset update manager take the bundle path. has_exsit stays
            // true for them even when nothing loads, so the Resources fallback below is skipped.
            if (is_exsit)
            {
                if (AssetUpdateManager.IsAssetDownloaded("dyn_resource_icon", sp_name + ".assetbundle", true, 10))
                {
                    // 资源已被下载
                    AssetBundle assetBundle = ResourceManager.LoadAssetBundleFormLocal("dyn_resource_icon", sp_name + ".assetbundle");  // 这的路径 必须跟采集的格式统一, 采集要处理
                    if (dynamic_load_icon != null && !is_default) dynamic_load_icon.StopSetIcon();
                    if (assetBundle == null)
                    {
                        BuglyAgent.ReportException("Asset Error", "IconCtl:" + sp_name + " is null", string.Empty);
                        AssetUpdateManager.AssetReDownload("dyn_resource_icon", sp_name + ".assetbundle");
                    }
                    else
                    {
                        texture = assetBundle.LoadAsset<Texture>(sp_name);
                        if (texture == null)
                        {
                            string str = "[LoadIcon]assetbundle error:" + sp_name;
                            Debug.LogError(str);
                            UDPSender.sendMessageOnlyDeviceid(str);
                        }
                        else
                        {
                            // Renaming to the dyn_ name makes the later tracking and pooling under
                            // texture.name match the key looked up above.
                            texture.name = GetDynTextureName(sp_name);
                        }
                        // Unload(false) frees the bundle but keeps the loaded texture alive.
                        assetBundle.Unload(false);
                    }
                }
                else
                {
                    // While the bundle is still downloading, texture stays null, so this call
                    // returns false and the attached DynamicLoadIcon retries.
                    if (dynamic_load_icon == null)
                        dynamic_load_icon = obj.gameObject.AddComponent<DynamicLoadIcon>();
                    // 资源下载
                    dynamic_load_icon.SetIcon(sp_name);
                }
            }
            else
            {
                has_exsit = false;
                if (dynamic_load_icon != null && !is_default) dynamic_load_icon.StopSetIcon();
            }
        }
        
        // 加载静态图集
        if (!has_exsit && !s_texture_pool.GetObject(sp_name, ref texture))
        {
            // Static icons are pooled under their plain name; a miss loads texture/ plus the name
            // from Resources.
            texture = LoadTexture(sp_name);
        }

        if (!has_exsit && texture == null)
        {
            Debuger.Log("[LoadIcon not exist]: " + sp_name);
        }

        if (texture == null)
        {
            return false;
        }
        
        // 不是默认的, 停止设置图标, 后面会重设
        sp_name = texture.name;
        // From here sp_name is the texture's own name, which is the key for s_tran_list and the
        // pool. A default load (is_default) leaves any pending DynamicLoadIcon polling, so the
        // real icon can still replace it.
        if (dynamic_load_icon != null && !is_default) dynamic_load_icon.StopSetIcon();
        
        if (uiTexture == null)
            uiTexture = obj.gameObject.AddComponent<UITexture>();
        else if (uiTexture.mainTexture != null && s_tran_list.ContainsKey(uiTexture.mainTexture.name))
        {
            // If a different tracked texture is already shown, the object leaves that texture's
            // list and an emptied list is recycled. If it is the same texture, the object is
            // re-registered and the call returns without reassigning it.
            if (uiTexture.mainTexture.name != sp_name)
            {
                value = (BetterList<Transform>)s_tran_list[uiTexture.mainTexture.name];
                if (value.Contains(obj))
                {
                    value.Remove(obj);
                    if (value.size == 0)
                    {
                        s_tran_list.Remove(uiTexture.mainTexture.name);
                        DelBetterList(value);
                    }
                }
            }
            else
            {
                value = (BetterList<Transform>)s_tran_list[sp_name];
                if (!value.Contains(obj))
                    value.Add(obj);
                s_texture_pool.GetObject(sp_name, ref texture);
                return true;
            }
        }
        
        uiTexture.mainTexture = null;

        // Records the object under the new texture name, taking a recycled list when the name is
        // new.
        value = (BetterList<Transform>)s_tran_list[sp_name];
        if (value != null)
        {
            if (!value.Contains(obj))
                value.Add(obj);
        }
        else
        {
            value = GetBetterList();
            value.Add(obj);
            s_tran_list.Add(sp_name, value);
        }

        if (!s_texture_pool.GetObject(sp_name, ref texture))
            s_texture_pool.AddObject(sp_name, texture);
        
        // A UISprite on the object hands its depth, size and color to the UITexture and is
        // destroyed, so the texture takes its place.
        UISprite usp = Util.GetOneWidget<UISprite>(obj);
        if (usp != null)
        {
            uiTexture.depth = usp.depth;
            uiTexture.width = usp.width;
            uiTexture.height = usp.height;
            uiTexture.color = usp.color;

            DestroyImmediate(usp);
        }
        
        uiTexture.mainTexture = texture;
        if (is_default && dynamic_load_icon == null)
            uiTexture.type = UIBasicSprite.Type.Simple;

        return true;
    }

    public static string GetDynTextureName(string sp_name)
    {
        return s_dyn_prefix + sp_name;
    }

    public static void SetTexture(System.Object tex)
    {
        texture = (Texture)tex;
    }

    public static Texture LoadTexture(string sp_name)
    {
        var res = Resources.Load(TEXTURE_PATH + sp_name, typeof(Texture));
        return (Texture)res;
    }

    /// <summary>
    /// Keeps a texture while any tracked object showing it is active, and prunes the list as it
    /// walks. Destroyed entries are dropped, while inactive ones lose their mainTexture and are
    /// dropped. E.g. [destroyed, active, inactive] ends as [active] and returns false. Decrementing
    /// i after RemoveAt re-checks the entry that shifted into slot i. The two listed keys are never
    /// removable.
    /// </summary>
    private static bool CanRemoveIconTexture(string cur_key, Texture obj)
    {
        if (obj == null)
        {
            Debuger.LogError("error, remove obj is null");
            return false;
        }

        if (cur_key == "1001-31" || cur_key == "1001-32")
        {
            return false;
        }

        BetterList<Transform> v = (BetterList<Transform>)s_tran_list[obj.name];
        bool is_remove = true;

        if (v != null)
        {
            for (int i = 0; i < v.size; ++i)
            {
                if (v[i] == null)
                {
                    v.RemoveAt(i);
                    --i;
                }
                else if (v[i].gameObject.activeSelf)
                {
                    is_remove = false;
                }
                else
                {
                    UITexture t = v[i].GetComponent<UITexture>();
                    if (t != null)
                        t.mainTexture = null;

                    v.RemoveAt(i);
                    --i;
                }
            }
        }

        return is_remove;
    }
    
    /// <summary>
    /// A texture still in use goes back into the pool under the same key. Otherwise its tracking
    /// list is recycled and the asset is unloaded.
    /// </summary>
    private static void RemoveIconTexture(string cur_key, Texture obj)
    {
        if (obj == null)
            return;

        bool can_remove = CanRemoveIconTexture(cur_key, obj);
        
        if(can_remove)
        {
            BetterList<Transform> value = (BetterList<Transform>)s_tran_list[obj.name];
            if (value != null)
            {
                s_tran_list.Remove(obj.name);
                DelBetterList(value);
            }

            Resources.UnloadAsset(obj);
        }
        else
        {
            s_texture_pool.AddObject(cur_key, obj);
        }
    }

    /// <summary>
    /// Reuses the first free list if there is one; these lists come back empty because
    /// DelBetterList clears them.
    /// </summary>
    private static BetterList<Transform> GetBetterList()
    {
        BetterList<Transform> v = null;
        if (s_free_list.Count > 0)
        {
            v = s_free_list[0];
            s_free_list.RemoveAt(0);
        }
        else
        {
            v = new BetterList<Transform>();
        }
        
        return v;
    }

    private static void DelBetterList(BetterList<Transform> list)
    {
        list.Clear();
        s_free_list.Add(list);
    }

}
