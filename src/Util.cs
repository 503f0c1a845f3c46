using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Shared helpers: device and path facts, and lookups and settings over a Transform hierarchy.
/// </summary>
public static class Util
{

    // device //

    public static string GetPersistentDataPath()
    {
        return Application.persistentDataPath + "/";
    }

    public static string GetStreamingAssetsPath()
    {
        return Application.streamingAssetsPath + "/";
    }

    // Also runs from UDPSender's field initialiser, so it reads the engine only.
    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetOS()
    {
        return SystemInfo.operatingSystem;
    }

    public static string GetDevice()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetPlatform()
    {
        return Application.platform.ToString();
    }

    public static string GetAdvertiseId()
    {
        return ExportFunction.AdvertiseId();
    }

    public static float GetiOSVersion()
    {
        return ExportFunction.GetOSVersion();
    }

    // transform //

    /// <summary>
    /// A path under root (Transform.Find), else the first descendant of that name, nearest level
    /// first; null when absent.
    /// </summary>
    public static Transform GetTrans(Transform root, string name)
    {
        if (root == null || string.IsNullOrEmpty(name))
            return null;
        Transform ret = root.Find(name);
        if (ret != null)
            return ret;
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform cur = queue.Dequeue();
            for (int i = 0, count = cur.childCount; i < count; ++i)
            {
                Transform child = cur.GetChild(i);
                if (child.name == name)
                    return child;
                queue.Enqueue(child);
            }
        }
        return null;
    }

    /// <summary>
    /// Stores name -> Transform for every name found under root; missing names are left out.
    /// </summary>
    public static void GetAllTrans(Transform root, string[] names, ref Hashtable hash)
    {
        if (root == null || names == null)
            return;
        for (int i = 0; i < names.Length; ++i)
        {
            Transform trans = GetTrans(root, names[i]);
            if (trans != null)
                hash[names[i]] = trans;
        }
    }

    /// <summary>
    /// Every descendant of root whose name contains part, depth first.
    /// </summary>
    public static List<Transform> GetAllTransContains(Transform root, string part)
    {
        List<Transform> list = new List<Transform>();
        if (root != null)
            AddTransContains(root, part, list);
        return list;
    }

    static void AddTransContains(Transform parent, string part, List<Transform> list)
    {
        for (int i = 0, count = parent.childCount; i < count; ++i)
        {
            Transform child = parent.GetChild(i);
            if (child.name.Contains(part))
                list.Add(child);
            AddTransContains(child, part, list);
        }
    }

    public static T GetOneWidget<T>(Transform trans)
    {
        if (trans == null)
            return default(T);
        return trans.GetComponent<T>();
    }

    /// <summary>
    /// Adds the T components of trans and all its children, inactive ones included.
    /// </summary>
    public static void GetAllWidget<T>(Transform trans, ref List<T> list)
    {
        if (trans == null)
            return;
        list.AddRange(trans.GetComponentsInChildren<T>(true));
    }

    public static void SetActive(Transform trans, bool active)
    {
        if (trans != null)
            trans.gameObject.SetActive(active);
    }

    public static void SetActive(GameObject obj, bool active)
    {
        if (obj != null)
            obj.SetActive(active);
    }

    public static void SetLayer(GameObject obj, int layer)
    {
        if (obj != null)
            NGUITools.SetLayer(obj, layer);
    }

    /// <summary>
    /// Sets the order on every renderer and UIPanel below trans; a renderer with a
    /// ResetSortingOrder keeps its m_sortorder above that order.
    /// </summary>
    public static void AdjustSortingOrder(Transform trans, int order)
    {
        if (trans == null)
            return;
        Renderer[] renderers = trans.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            ResetSortingOrder reset = renderers[i].GetComponent<ResetSortingOrder>();
            renderers[i].sortingOrder = order + (reset != null ? reset.m_sortorder : 0);
        }
        UIPanel[] panels = trans.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < panels.Length; ++i)
        {
            panels[i].sortingOrder = order;
        }
    }

    /// <summary>
    /// Particles do not follow the scale of their parents: size and speed are scaled by the
    /// world scale of trans (the UI root shrinks it), so an effect keeps its look under the UI.
    /// </summary>
    public static void AdaptParticles(Transform trans)
    {
        if (trans == null)
            return;
        float scale = trans.lossyScale.x;
        ParticleSystem[] systems = trans.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < systems.Length; ++i)
        {
            systems[i].startSize *= scale;
            systems[i].startSpeed *= scale;
        }
    }

    /// <summary>
    /// Gives every renderer below trans the render queue; a sorting order of -1 leaves the
    /// renderers' sorting order as it is.
    /// </summary>
    public static void AdjustRenderQueue(Transform trans, int render_queue, int sorting_order)
    {
        if (trans == null)
            return;
        Renderer[] renderers = trans.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].material.renderQueue = render_queue;
            if (sorting_order != -1)
                renderers[i].sortingOrder = sorting_order;
        }
    }

    // text //

    /// <summary>
    /// 1234567 gives "1,234,567".
    /// </summary>
    public static string LongValueToCommaString(long value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits str into runs of digits and runs of other characters, in order: "abc_12" gives
    /// "abc_", "12"; a name ending in a number has it as the last entry.
    /// </summary>
    public static void SkipAndGetNumStr(string str, ref List<string> strs)
    {
        int start = 0;
        for (int i = 1; i <= str.Length; ++i)
        {
            if (i == str.Length || char.IsDigit(str[i]) != char.IsDigit(str[i - 1]))
            {
                strs.Add(str.Substring(start, i - start));
                start = i;
            }
        }
    }
}
