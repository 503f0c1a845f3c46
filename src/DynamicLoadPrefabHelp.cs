/*
 * Keeps prefab paths that are waiting for their asset bundle download, each with a callback. Every
 * fifth frame, once BinDatabase.LoginOver is set, it runs and removes each entry whose bundle in
 * the "ui" package has finished downloading. Registering a path again replaces its callback, so
 * only the latest one runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicLoadPrefabHelp : MonoBehaviour {

    static string m_pkg_name = "ui";
    static Dictionary<string, Callback> down_load_prefab_dic = new Dictionary<string, Callback>();
    static Hashtable m_param = new Hashtable();
    public static void DownLoadPrefabPath(string prefab_path, Callback func_callback = null) {
        if (down_load_prefab_dic.ContainsKey(prefab_path)) {
            down_load_prefab_dic.Remove(prefab_path);
        }
        down_load_prefab_dic.Add(prefab_path, func_callback);
    }

    void Update() {
        if (Time.frameCount % 5 == 0 && BinDatabase.LoginOver) {

            // Loops over a copy of the keys because entries are removed here, and a callback may
            // call Load, which can register paths during the loop.
            foreach (var prefab_path in new List<string>(down_load_prefab_dic.Keys)) {

                string down_load_path = prefab_path.Replace("/", "%");

                if (AssetUpdateManager.IsAssetDownloaded(m_pkg_name, down_load_path + ".assetbundle", false)) {
                    Callback func_callback = down_load_prefab_dic[prefab_path];
                    down_load_prefab_dic.Remove(prefab_path);
                    if (func_callback != null)
                        func_callback();
                }
            }
        }
    }


}
