/*
 * Keeps one root Transform per plugin scene, keyed by "<plugin>_scene" in s_scene_hash, and tracks
 * the current scene name separately. Scene roots are created on demand from
 * prefab/scene/<plugin>/<plugin>_scene, start inactive, and are announced with an action_init
 * broadcast. UnInit broadcasts action_uninit for each root and destroys it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SceneManager : Manager {

    static public string s_root_name = "prefab/UI_root";
    static public string s_scene_path = "prefab/scene/";
    static public string SCENE_END = "_scene";

    static public Hashtable s_scene_hash;
    private static string m_cur_scene = "FreeMap";

    static public void Init() {
        s_scene_hash = new Hashtable();
        m_cur_scene = "FreeMap";
    }

    static public void UnInit() {

        foreach (DictionaryEntry i in s_scene_hash) {
            Transform trans = (Transform)i.Value;

            MsgManager.Broadcast(MsgHelper.Action(((string)i.Key).Replace(SCENE_END, string.Empty), "action_uninit"), null);

            if (trans != null) {
                GameObject.DestroyImmediate(trans.gameObject);
            }
        }
        s_scene_hash.Clear();
    }

    /// <summary>
    /// With force false, a scene that is not loaded yields null, because the Hashtable indexer
    /// returns null for a missing key. The init broadcast carries the new root under "trans".
    /// </summary>
    public static Transform GetPluginTrans(string plugin_name, bool force) {
        Transform result = null;
        string scene_name = plugin_name + SCENE_END;
        if (!s_scene_hash.Contains(scene_name)) {
            if (force) {
                GameObject obj = ResourceManager.LoadInstantiate(s_scene_path + plugin_name + "/" + scene_name);
                if (obj == null) {
                    Debuger.LogError("[GetPluginTrans]: Scene not exist! : " + plugin_name);
                    return null;
                }
                result = obj.transform;
                result.localScale = Vector3.one;
                result.localPosition = Vector3.zero;
                Util.SetActive(result, false);

                s_scene_hash.Add(scene_name, result);

                Hashtable param = new Hashtable();
                param.Add("trans", result);

                MsgManager.Broadcast(MsgHelper.Action(scene_name.Replace(SCENE_END, string.Empty), "action_init"), param);
            }
        }

        result = (Transform)s_scene_hash[scene_name];
        return result;
    }

    public static void SetCurScene(string scene) {
        m_cur_scene = scene;
    }

    /// <summary>
    /// Maps the stored name to 1 to 4, and any other name to 0. The name comes from SetCurScene,
    /// not from which root is active.
    /// </summary>
    public static int GetCurSceneType() {
        if (m_cur_scene == "FreeMap")
            return 1;

        if (m_cur_scene == "WorldMap")
            return 2;

        if (m_cur_scene == "ServerMap")
            return 3;

        if (m_cur_scene == "DragonScene")
            return 4;
        
        return 0;
    }

    /// <summary>
    /// Returns the first active root in Hashtable order, which is unordered, so with several active
    /// roots the result is not fixed.
    /// </summary>
    public static string GetCurScene() {
        foreach (DictionaryEntry i in s_scene_hash) {
            Transform trans = (Transform)i.Value;
            if (trans != null && trans.gameObject.activeSelf) {
                return ((string)i.Key).Replace(SCENE_END, string.Empty);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Walks up from trans to the nearest node, itself included, whose name ends with "_scene"; for
    /// example, "shop_scene/panel/btn" gives "shop". Returns empty when no node on the way matches.
    /// </summary>
    public static string GetSecneName(Transform trans) {
        string name = trans.name;
        while (!name.EndsWith(SCENE_END)) {
            trans = trans.parent;
            if (trans == null)
                break;
            name = trans.name;
        }

        if (trans != null && name.EndsWith(SCENE_END)) {
            return name.Replace(SCENE_END, string.Empty);
        } else {
            return string.Empty;
        }
    }

    public static List<Transform> GetAllScene() {
        List<Transform> li = new List<Transform>();
        foreach (DictionaryEntry i in s_scene_hash) {
            Transform trans = (Transform)i.Value;
            if (trans != null) {
                li.Add(trans);
            }
        }
        return li;
    }
}
