/*
 * Loads Unity assets by path, either from a downloaded asset bundle in the "ui" package or from
 * Resources, and caches them per path. Load turns the path into a bundle key by replacing "/" with
 * "%". When the key is known but the bundle is not yet downloaded, Load hands a retry to
 * DynamicLoadPrefabHelp, which calls Load again once the download is done. UnLoad and UnInit use
 * the caches to release bundles and Resources assets in different ways. Init must run first, as it
 * creates the caches and attaches DynamicLoadPrefabHelp to the manager object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ResourceManager : Manager {
    static Hashtable s_asset_hash;
    static Hashtable s_loaded_object;
    static Hashtable s_param;
    static string m_pkg_name = "ui";
    static string m_atlas_path = "Atlas/";
    static Dictionary<string, UIAtlas> s_altas_object;
    public static void Init() {
        s_asset_hash = new Hashtable();
        s_loaded_object = new Hashtable();
        s_param = new Hashtable();
        s_altas_object = new Dictionary<string, UIAtlas>();

        IconCtrl.Init();
        PrefabCtrl.Init();

        Manager.GetManagerObj().AddComponent<DynamicLoadPrefabHelp>();
    }

    /// <summary>
    /// Resources-loaded assets are unloaded only when CheckCanUnload allows it, and never when they
    /// are GameObjects. Every cached bundle is unloaded with true, which also destroys the objects
    /// loaded from it.
    /// </summary>
    public static void UnInit() {
        s_param.Clear();

        foreach (DictionaryEntry kv in s_loaded_object) {
            if (kv.Value == null)
                continue;

            if (kv.Value.GetType() == typeof(GameObject))
                continue;

            if (CheckCanUnload((UnityEngine.Object)kv.Value))
                Resources.UnloadAsset((UnityEngine.Object)kv.Value);
        }
        s_loaded_object.Clear();

        foreach (DictionaryEntry kv in s_asset_hash) {
            ((AssetBundle)kv.Value).Unload(true);
        }
        s_asset_hash.Clear();

        IconCtrl.UnInit();
    }

    /// <summary>
    /// Example: path "prefab/a/b" becomes bundle "prefab%a%b.assetbundle", and the asset loaded
    /// from it is named by the part of the bundle's name after its last "%". The callback receives
    /// the result, null included. The exception is a pending download: then Load returns null at
    /// once and the callback runs only after the retry.
    /// </summary>
    public static UnityEngine.Object Load(string path, Callback<UnityEngine.Object> func_callback = null) {
        UnityEngine.Object obj = null;

        if (s_loaded_object.ContainsKey(path)) {
            obj = (UnityEngine.Object)s_loaded_object[path];
        } else {
            s_param.Clear();

            string down_load_path = path.Replace("/", "%");

            bool hasKey = AssetUpdateManager.HasAssetKey(down_load_path);

            if (hasKey) {
                if (AssetUpdateManager.IsAssetDownloaded(m_pkg_name, down_load_path + ".assetbundle", true)) {
                    try {
                        AssetBundle ab = LoadAssetBundleFormLocal(m_pkg_name, down_load_path + ".assetbundle");

                        s_asset_hash.Add(path, ab);
                        obj = ab.LoadAsset(ab.name.Substring(ab.name.LastIndexOf("%") + 1));
                        s_loaded_object.Add(path, obj);
                    } catch (Exception) {
                        // The failed bundle leaves the cache, so the load after the new download starts afresh.
                        if (s_asset_hash[path] != null)
                            ((AssetBundle)s_asset_hash[path]).Unload(true);
                        s_asset_hash.Remove(path);
                        AssetUpdateManager.AssetReDownload(m_pkg_name, down_load_path + ".assetbundle");
                        obj = null;

                    }
                } else {
                    // Registering the same path again replaces the earlier retry, so only the
                    // latest callback runs.
                    DynamicLoadPrefabHelp.DownLoadPrefabPath(path, () => { Load(path, func_callback); });
                    return null;
                }
            } else {
                obj = Resources.Load(path);
                // Only found assets are cached, so a missing path is looked up again on every
                // call.
                if (obj != null) {
                    s_loaded_object.Add(path, obj);
                }
            }
        }

        if (func_callback != null) {
            func_callback(obj);
        }
        return obj;
    }

    /// <summary>
    /// Swaps each sprite atlas whose name ends in "_ref" for the atlas at Atlas/ plus that name
    /// without "_ref"; for example, "icons_ref" becomes "Atlas/icons". Atlases are cached by path,
    /// so each one is loaded from Resources once.
    /// </summary>
    public static void ProcessAssetAltas(UnityEngine.Object obj) {
        UISprite[] sprs = ((GameObject)obj).GetComponentsInChildren<UISprite>(true);
        for (int i = 0, len = sprs.Length; i < len; ++i) {
            UISprite spr = sprs[i];
            if (spr.atlas == null)
                continue;

            if (!spr.atlas.name.EndsWith("_ref"))
                continue;

            string atlasPath = m_atlas_path + spr.atlas.name;
            string replacePath = atlasPath.Replace("_ref", string.Empty);

            UIAtlas atlas = null;
            if (!s_altas_object.ContainsKey(replacePath)) {
                atlas = Resources.Load<GameObject>(replacePath).GetComponentInChildren<UIAtlas>();
                s_altas_object.Add(replacePath, atlas);
            } else {
                atlas = s_altas_object[replacePath];
            }

            if (atlas != null) {
                spr.atlas = atlas;
            }
        }
    }

    /// <summary>
    /// Returns a copy named exactly like the prefab. It returns null when the path is absent or its
    /// bundle is still downloading.
    /// </summary>
    public static GameObject LoadInstantiate(string path) {
        GameObject go = (GameObject)Load(path);
        if (go != null) {
            GameObject newGo = GameObject.Instantiate(go) as GameObject;
            newGo.name = go.name;
            return newGo;
        } else {
            return null;
        }
    }

    public static AssetBundle LoadAssetBundleFormLocal(string pkg_name, string asset_name) {
        Load load = new Load(pkg_name, asset_name);
        return load.assetBundle;
    }

    /// <summary>
    /// For a path backed by a bundle, the whole bundle is unloaded and both records are dropped.
    /// For a Resources path, the asset is released and forgotten only when CheckCanUnload allows
    /// it; otherwise the record stays.
    /// </summary>
    public static void UnLoad(string path) {
        if (s_asset_hash.ContainsKey(path)) {
            AssetBundle ab = (AssetBundle)s_asset_hash[path];
            ab.Unload(true);
            s_asset_hash.Remove(path);

            if (s_loaded_object.ContainsKey(path)) {
                // obj 是从ab中加载的，unload ab的时候，obj会被MissingRef,这里不用销毁对象，只清除记录
                s_loaded_object.Remove(path);
            }
        } else if (s_loaded_object.ContainsKey(path)) {
            UnityEngine.Object obj = (UnityEngine.Object)s_loaded_object[path];
            if (CheckCanUnload(obj)) {
                Resources.UnloadAsset(obj);
                s_loaded_object.Remove(path);
            }
        }
    }

    /// <summary>
    /// Texture types are matched through BaseType, so only types that derive directly from Texture
    /// count; every other listed type must match exactly.
    /// </summary>
    static bool CheckCanUnload(UnityEngine.Object obj) {
        if (obj.GetType().BaseType == typeof(Texture)
            || obj.GetType() == typeof(AudioClip)
            || obj.GetType() == typeof(TextAsset)
            || obj.GetType() == typeof(Sprite)
            || obj.GetType() == typeof(AnimationClip)) {
            return true;
        } else {
            return false;
        }
    }

    //用这个接口请注意，如果没有丢该路径，默认图标不显示
    public static bool LoadIcon(Transform obj, string icon_name, string default_icon = "", bool is_default = false) {
        if (icon_name == null)
            icon_name = string.Empty;
        return IconCtrl.LoadIcon(obj, icon_name, is_default) || (default_icon != string.Empty && IconCtrl.LoadIcon(obj, default_icon, true));
    }

    public static void PlayMusic() {

    }

    /// <summary>
    /// Replaces any child named after the last path segment. If Load returns null, a second Load
    /// with a callback retries this method once the asset arrives. For a bundle still downloading,
    /// that second Load replaces the retry the first Load registered. Returns true in every case.
    /// </summary>
    public static bool LoadAnimation(Transform parent, string anim_path, Callback func_callback = null) {
        var strs = anim_path.Split('/');
        var name = strs[strs.Length - 1];
        Transform anim_trans = Util.GetTrans(parent, name);
        if (anim_trans != null) {
            UnityEngine.Object.DestroyImmediate(anim_trans.gameObject);
        }

        UnityEngine.Object obj = Load(anim_path);
        if (obj != null) {
            GameObject gob = obj as GameObject;
            GameObject newgob = GameObject.Instantiate(gob) as GameObject;
            newgob.name = name;

            newgob.transform.parent = parent;
            newgob.transform.localPosition = Vector3.zero;
            newgob.transform.localScale = Vector3.one;

            NGUITools.SetLayer(newgob, parent.gameObject.layer);

            Util.AdaptParticles(newgob.transform);
            Util.AdjustRenderQueue(newgob.transform, 4000, -1);

            if (func_callback != null)
                func_callback();
        } else {
            Load(anim_path, (UnityEngine.Object o) => {
                if (o != null)
                    LoadAnimation(parent, anim_path, func_callback);
            });
        }
        return true;
    }
}
