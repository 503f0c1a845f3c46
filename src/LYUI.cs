using UnityEngine;
using System.Collections.Generic;
using SymeRa.Xml2Prefab;

/// <summary>
/// UI helpers of the LY controls: show/hide, layer, texts and tabs under a Transform, the block
/// spacing rules of the layout, and the game reload.
/// </summary>
public static class LYUI
{
    public const string BLOCK_SPACING_PATH = "Config/block_spacing";

    // Rules read once from Resources BLOCK_SPACING_PATH: [{"upId":..,"downId":..,"spacing":..}].
    static List<LYBlockSpacingInfo> s_block_spacing_list = null;

    /// <summary>
    /// Shows or hides trans, or its child at child_path; a missing one is left alone.
    /// </summary>
    public static void SetActive(bool active, Transform trans, string child_path = null)
    {
        if (trans != null && child_path != null)
            trans = trans.Find(child_path);
        Util.SetActive(trans, active);
    }

    public static bool GetActive(Transform trans)
    {
        return trans != null && trans.gameObject.activeSelf;
    }

    /// <summary>
    /// Puts trans and all its children on layer.
    /// </summary>
    public static void SetLayer(int layer, Transform trans)
    {
        if (trans != null)
            Util.SetLayer(trans.gameObject, layer);
    }

    /// <summary>
    /// Gives the labels of trans (or of its child at child_path) and their children the texts in
    /// order; extra texts or labels are left out.
    /// </summary>
    public static void SetText(string[] texts, Transform trans, string child_path = null)
    {
        if (trans != null && child_path != null)
            trans = trans.Find(child_path);
        if (trans == null || texts == null)
            return;
        UILabel[] labels = trans.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length && i < texts.Length; ++i)
        {
            labels[i].text = texts[i];
        }
    }

    /// <summary>
    /// Shows the child tab_name and hides its sibling "_tab_status" children, through the
    /// LYTabGroup of trans when it has one.
    /// </summary>
    public static void SetTab(Transform trans, string tab_name)
    {
        if (trans == null)
            return;
        LYTabGroup group = trans.GetComponent<LYTabGroup>();
        if (group != null && group.m_trans_list.Count > 0)
        {
            group.Active(tab_name);
            return;
        }
        for (int i = 0, count = trans.childCount; i < count; ++i)
        {
            Transform child = trans.GetChild(i);
            if (child.name == tab_name || child.name.EndsWith("_tab_status"))
                Util.SetActive(child, child.name == tab_name);
        }
    }

    public static void SetClickable(Transform trans, bool clickable)
    {
        UiUtil.SetClickable(trans, clickable);
    }

    public static Transform FindTrans(Transform root, string name)
    {
        return Util.GetTrans(root, name);
    }

    /// <summary>
    /// True, with spacing set, when a rule gives the gap between block up_id and block down_id
    /// below it; spacing is left alone otherwise.
    /// </summary>
    public static bool GetBlockSpacingInfo(string up_id, string down_id, ref float spacing)
    {
        if (s_block_spacing_list == null)
            LoadBlockSpacing();
        for (int i = 0, count = s_block_spacing_list.Count; i < count; ++i)
        {
            LYBlockSpacingInfo info = s_block_spacing_list[i];
            if (info.upId == up_id && info.downId == down_id)
            {
                spacing = info.spacing;
                return true;
            }
        }
        return false;
    }

    static void LoadBlockSpacing()
    {
        s_block_spacing_list = new List<LYBlockSpacingInfo>();
        TextAsset text_asset = Resources.Load(BLOCK_SPACING_PATH) as TextAsset;
        if (text_asset == null)
        {
            Debuger.LogWarning("[LYUI]no block spacing rules: " + BLOCK_SPACING_PATH);
            return;
        }
        JSONObject json = new JSONObject(text_asset.text);
        if (!json.IsArray())
        {
            Debuger.LogError("[LYUI]block spacing rules are not a list: " + BLOCK_SPACING_PATH);
            return;
        }
        for (int i = 0, count = json.list_count; i < count; ++i)
        {
            JSONObject item = json.list_at(i);
            LYBlockSpacingInfo info = new LYBlockSpacingInfo();
            info.upId = item["upId"] != null ? item["upId"].str : string.Empty;
            info.downId = item["downId"] != null ? item["downId"].str : string.Empty;
            info.spacing = item["spacing"] != null ? item["spacing"].AsFloat() : 0f;
            s_block_spacing_list.Add(info);
        }
    }

    /// <summary>
    /// Restarts the game as a "system:reload" message does (GameMain.Reload).
    /// </summary>
    public static void Reload()
    {
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
    }
}
