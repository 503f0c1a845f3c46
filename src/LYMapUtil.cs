/*
 * Drives world-map sprites and prefabs. Two name-keyed tables, one for the map and one for the
 * server view, record each child sprite's sprite and local position, and SetMapSprite or
 * SetServerSprite copy both onto a target. Block sample data is loaded from Resources and read
 * back one index at a time through the static bytes field. Prefabs under a root are swapped
 * through a shared LYItemPool, with s_loading_dict ensuring only the newest asynchronous load for
 * a root is attached. Remaining helpers lay out march footprints, set a grass shader scale and
 * start linear move tweens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LYMapUtil
{
    private struct SpriteData
    {
        public Sprite sprite;
        public Vector3 position;
    }
    /// <summary>
    /// Keyed by sprite name; filled by InitUnder and emptied by UnInit.
    /// </summary>
    private static Dictionary<string, SpriteData> s_under_sp_list = new Dictionary<string, SpriteData>();
    private static Dictionary<string, SpriteData> s_server_under_sp_list = new Dictionary<string, SpriteData>();
    /// <summary>
    /// 表示采样
    /// </summary>
    [LuaInterface.LuaByteBufferAttribute]
    public static byte[] bytes;
    /// <summary>
    /// Parallel lists: index i in the name list belongs to index i in the byte list.
    /// </summary>
    private static List<string> s_sample_name_list = new List<string>();
    private static List<byte[]> s_sample_bytes_list = new List<byte[]>();

    private static LYItemPool s_prefab_pool = new LYItemPool();
    /// <summary>
    /// Per root, the prefab name whose load is still to be attached; a later SetPrefab on the root
    /// replaces or drops it, so an older load stays in the pool.
    /// </summary>
    private static Dictionary<Transform, string> s_loading_dict = new Dictionary<Transform, string>();

    private const string s_prefab_path = "UI/Scene/WorldMap/";

    public static void InitMapUnder(Transform sp_parent)
    {
        InitUnder(sp_parent, s_under_sp_list);
    }

    public static void InitServerUnder(Transform sp_parent)
    {
        InitUnder(sp_parent, s_server_under_sp_list);
    }

    public static void UnInit()
    { 
        s_under_sp_list.Clear();
        s_server_under_sp_list.Clear();

        s_map_march_material = null;
    }

    private static void InitUnder(Transform sp_parent, Dictionary<string, SpriteData> under_sp_list)
    {
        // Includes inactive children. A child with no sprite is logged and skipped, and two
        // children with the same sprite name make Dictionary.Add throw.
        SpriteRenderer[] srs = sp_parent.GetComponentsInChildren<SpriteRenderer>(true);
        under_sp_list.Clear();
        for (int i = 0, imax = srs.Length; i < imax; ++i)
        {
            SpriteData sp_data = new SpriteData();
            sp_data.sprite = srs[i].sprite;
            sp_data.position = srs[i].transform.localPosition;
            if (srs[i].sprite != null)
            {
                under_sp_list.Add(srs[i].sprite.name, sp_data);
           }
            else
            {
                Debug.LogError("srs[i].transform:" + srs[i].transform.name);
            }
        }
    }

    public static void InitSamples()
    {
        // Appends without clearing, so a second call duplicates entries until ReleaseSampleBytes
        // runs.
        UnityEngine.Object[] samples = Resources.LoadAll("UI/Scene/WorldMap/BlockSample");
        for (int i = 0, imax = samples.Length; i < imax; ++i)
        {
            TextAsset ta = samples[i] as TextAsset;
            s_sample_name_list.Add(ta.name);
            s_sample_bytes_list.Add(ta.bytes);
        }
    }

    /// <summary>
    /// Captured from one SpriteRenderer and reapplied by SetMapMarchMaterial; UnInit resets it to
    /// null.
    /// </summary>
    private static Material s_map_march_material = null;
    public static void InitMapMarchMaterial(Transform trans)
    {
        s_map_march_material = trans.GetComponent<SpriteRenderer>().material;
    }

    // SpriteRenderer当改变Sprite数据源时，Material会被默认设置。导致混动不闪烁
    public static void SetMapMarchMaterial(Transform trans_root)
    {
        SpriteRenderer[] srs = trans_root.GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0, imax = srs.Length; i < imax; ++i)
        {
            srs[i].material = s_map_march_material;
        }
    }

    public static void SetMapSprite(Transform trans, string name)
    {
        SetSprite(trans, name, s_under_sp_list);
    }

    public static void SetServerSprite(Transform trans, string name)
    {
        SetSprite(trans, name, s_server_under_sp_list);
    }

    private static void SetSprite(Transform trans, string name, Dictionary<string, SpriteData> under_sp_list)
    {
        if (string.IsNullOrEmpty(name))
        {
            SpriteRenderer sr = trans.GetComponent<SpriteRenderer>();
			sr.sprite = null;
        }
        else if (under_sp_list.ContainsKey(name))
        {
            SpriteRenderer sr = trans.GetComponent<SpriteRenderer>();
            SpriteData sd = under_sp_list[name];
            sr.sprite = sd.sprite;
            trans.localPosition = sd.position;
        }
        else if (!name.StartsWith("0-00-10"))
        {
            Debug.LogError("SetSprite Error name:" + name);
        }
    }

    public static int GetSampleBytes(int idx)
    {
        // Hands the sample out through the bytes field and returns the number in its asset name,
        // so "BlockData12" gives 12; an index past the end gives -1 with bytes null.
        if (s_sample_bytes_list.Count > idx)
        {
            bytes = s_sample_bytes_list[idx];
            //bytes null will automatic set as length 0
            return int.Parse(s_sample_name_list[idx].Replace("BlockData",string.Empty));
        }
        bytes = null;
        return -1;
    }

    public static void ReleaseSampleBytes()
    {
        s_sample_bytes_list.Clear();
        s_sample_name_list.Clear();
    }

    public static void InitPrefabRoot(Transform root)
    {
        s_prefab_pool.Init(root);
    }

    public static void SetActionPrefab(Transform root_trans, string prefab_name, Action<Transform> loaded_func)
    {
        SetPrefab(root_trans, s_prefab_path +"PrefabAction/", prefab_name, loaded_func);
    }

    public static void SetWildPrefab(Transform root_trans, string prefab_name, Action<Transform> loaded_func)
    {
        SetPrefab(root_trans, s_prefab_path + "PrefabWild/", prefab_name, loaded_func);
    }

    private static void SetPrefab(Transform root_trans, string path, string prefab_name, Action<Transform> loaded_func)
    {
        // Cancels any load still pending for this root, so that load's result stays in the pool
        // instead of being attached.
        s_loading_dict.Remove(root_trans);
        bool is_need_new_obj = true;
        // Only the first child counts as the root's current prefab; a different one goes to the
        // front of the pool's list and under the pool parent.
        if (root_trans.childCount > 0)
        {
            Transform child = root_trans.GetChild(0);
            if (child.name == prefab_name)
            {
                is_need_new_obj = false;
                if (loaded_func != null)
                    loaded_func(child);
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
                    if (loaded_func != null)
                        loaded_func(obj_trans);
                }
                else
                {
                    Action<object, Transform> on_loaded = delegate(object arg1, Transform obj_trans)
                    {
                        Transform parent = (Transform)arg1;
                        // The loaded object always enters the pool first and is attached only if
                        // this root still waits for this same name. If it was the first of its
                        // name it became the template, so GetItem returns a clone of it.
                        s_prefab_pool.AddItem(obj_trans, true);
                        string loading_name;
                        if (!s_loading_dict.TryGetValue(parent, out loading_name) || loading_name != prefab_name)
                            return;
                        s_loading_dict.Remove(parent);
                        Transform tran = s_prefab_pool.GetItem(obj_trans.name);
                        tran.parent = parent;
                        tran.localPosition = Vector3.zero;
                        if (loaded_func != null)
                            loaded_func(tran);
                    };
                    // Recorded before the load call so that a callback arriving immediately still
                    // finds it; root_trans comes back as arg1 in on_loaded.
                    s_loading_dict[root_trans] = prefab_name;
                    ResMgr.LoadPrefab(path + prefab_name, on_loaded, root_trans, s_prefab_pool.GetParent().gameObject);
                }
            }
        }
    }

    public static void SetMoveFootprint(Transform trans, Vector3 source_pos, Vector3 target_pos, string sp_name, float rotation_angle, float distance, float speed, float fade_dis)
    {
        // Short path, under two fade lengths: one sprite centred between the points and scaled to
        // distance / sprite width, so distance 150 and width 50 give scale 3, which is also passed
        // as _Repeat.
        if (distance < 2 * fade_dis) //短距离移动
        {
            LYUI.SetTab(trans, "short_tab_status");
            Transform sp0 = trans.Find("short_tab_status/footprint_sp");
            SetMapSprite(sp0, sp_name);
            sp0.localPosition = (source_pos + target_pos) / 2;
            sp0.localEulerAngles = new Vector3(90f, rotation_angle, 0);

            // 尺寸=距离
            SpriteRenderer sp_r0 = sp0.GetComponent<SpriteRenderer>();
            float scale0 = distance / sp_r0.sprite.rect.width;
            sp0.localScale = new Vector3(scale0, 1, 1);
            sp_r0.material.SetFloat("_Repeat", scale0);
            sp_r0.material.SetFloat("_Speed", speed);
        }
        else //长距离移动
        {
            // Long path: two sprites, each fade_dis long and placed fade_dis/2 in from each end.
            // With distance 1000 and fade_dis 100 the Lerp factor is 0.05, putting them 50 units
            // from source and target, with different _FadeDir values.
            LYUI.SetTab(trans, "long_tab_status");
            Transform sp1 = trans.Find("long_tab_status/left_sp");
            SetMapSprite(sp1, sp_name);
            SpriteRenderer sp_r1 = sp1.GetComponent<SpriteRenderer>();
            sp1.localPosition = Vector3.Lerp(source_pos, target_pos, fade_dis / 2 / distance);
            sp1.localEulerAngles = new Vector3(90f, rotation_angle, 0);

            // 尺寸=距离
            float scale1 = fade_dis / sp_r1.sprite.rect.width;
            sp1.localScale = new Vector3(scale1, 1, 1);
            sp_r1.material.SetFloat("_Repeat", scale1);
            sp_r1.material.SetFloat("_Speed", speed);
            sp_r1.material.SetFloat("_FadeDir", 1);

            Transform sp2 = trans.Find("long_tab_status/right_sp");
            SetMapSprite(sp2, sp_name);
            SpriteRenderer sp_r2 = sp2.GetComponent<SpriteRenderer>();
            sp2.localPosition = Vector3.Lerp(target_pos, source_pos, fade_dis / 2 / distance);
            sp2.localEulerAngles = new Vector3(90f, rotation_angle, 0);

            // 尺寸=距离
            sp2.localScale = new Vector3(scale1, 1, 1);
            sp_r2.material.SetFloat("_Repeat", scale1);
            sp_r2.material.SetFloat("_Speed", speed);
            sp_r2.material.SetFloat("_FadeDir", 0);
        }
    }

    public static void SetLayerGrass(Transform trans)
    {
        UIRoot ur = trans.GetComponentInParent<UIRoot>();
        ur.UpdateScale(false);
        SpriteRenderer sr = trans.GetComponentInChildren<SpriteRenderer>();
        // Example: root scale 0.0025 and texture width 256 give 1 / 0.0025 / 256 = 1.5625.
        float scale = 1f / ur.transform.localScale.x / sr.sprite.texture.width;
        sr.material.SetFloat("_TexScale", scale);
    }

    public static void SetActionMove(Transform trans, Vector3 scouce_pos, Vector3 target_pos, bool change_pos, float time_left, float cost_time)
    {
        // With cost_time 10 and time_left 4, time_rate is 0.4. change_pos then places the object
        // 60% of the way along, and the tween covers the rest in 4 seconds at constant speed.
        float time_rate = time_left / cost_time;
        if (change_pos)
            trans.localPosition = Vector3.Lerp(scouce_pos, target_pos, 1 - time_rate);
        trans.DOLocalMove(target_pos, time_left).SetEase(Ease.Linear);
    }
}
