/*
 * Lays out a row of buttons under "grid_root" whose widths follow a list of percentages, labels
 * each button with its value and marks one as selected through its LYTabGroup. SetData, from
 * script, or UseEditorData, from the serialized editor fields, sets the count, the chances and the
 * selected index. UpdateView then gets the widths from GetWithAccordingToChanceList and places the
 * buttons edge to edge from the left edge of this object's RenderContainer.
 */
using SymeRa.Xml2Prefab;
using LuaInterface;
using System.Collections.Generic;
using UnityEngine;

public class LYPercent : MonoBehaviour
{
    public int m_select_index;
    public int m_count;
    /// <summary>
    /// Percentages, one per button; widths treat 100 as the full variable share.
    /// </summary>
    public List<float> m_chance_list = new List<float>();

    #region editor data
    [SerializeField]
    private int m_editor_count;
    [SerializeField]
    private string m_editor_chance_list;
    [SerializeField]
    private int m_editor_select_index;
    #endregion

    /// <summary>
    /// Each chance goes through ToString and float.Parse in the current culture; a null list leaves
    /// no chances, so the next UpdateView logs an error and returns.
    /// </summary>
    public void SetData(int count, object[] chance_list, int selecct_index)
    {
        m_chance_list.Clear();
        if (chance_list != null)
        {
            foreach (var item in chance_list)
            {
                m_chance_list.Add(float.Parse(item.ToString()));
            }
        }
        m_select_index = selecct_index;
        m_count = count;
    }

    public void UpdateView()
    {
        if (m_chance_list.Count <= 0)
        {
            Debug.LogError("param error");
            return;
        }
        var comp = GetComponent<RenderContainer>();
        float w = comp.m_size.x;
        List<int> tmp_wlist = GetWithAccordingToChanceList();
        // Buttons are found by name as "[i]equip_quality_btn" and must exist for each i below
        // m_count.
        Transform tmp_root = transform.FindChild("grid_root");
        for (int i = 0; i < tmp_wlist.Count; i++)
        {
            var tmp_btn = tmp_root.FindChild("[" + i + "]equip_quality_btn");
            LYUI.SetActive(true, tmp_btn);
            // The first button's centre sits half its width in from the left edge, so with a total
            // width of 600 and a first width of 120 it lands at x −240. Each later button sits at
            // the previous x plus half of both widths, so the buttons touch.
            if (i == 0)
            {
                tmp_btn.localPosition = new Vector3(-1 * (w / 2) + tmp_wlist[i] / 2, 0, 0);
            }
            else
            {
                var tmp_pre_btn = tmp_root.FindChild("[" + (i - 1) + "]equip_quality_btn");
                Vector3 pos_vec3 = new Vector3(tmp_pre_btn.localPosition.x + tmp_wlist[i] / 2 + tmp_wlist[i - 1] / 2, 0, 0);
                tmp_btn.localPosition = pos_vec3;
            }
            // Every sprite under the button, and the label, takes the computed width.
            UIBasicSprite[] tmp_sp_array = tmp_btn.GetComponentsInChildren<UIBasicSprite>();
            foreach (var item in tmp_sp_array)
            {
                item.width = tmp_wlist[i];
            }
            UILabel tmp_ulabel = tmp_btn.FindChild("desc").GetComponent<UILabel>();
            // With no positive chance m_count may exceed the chances; the missing ones read 0.
            tmp_ulabel.text = i < m_chance_list.Count ? m_chance_list[i].ToString() : "0";
            tmp_ulabel.width = tmp_wlist[i];
            LYTabGroup tmp_ltabgroup = tmp_btn.GetComponent<LYTabGroup>();
            if (i == m_select_index)
            {
                tmp_ltabgroup.Active("selected_tab_status");
            }
            else
            {
                tmp_ltabgroup.Active("unselect_tab_status");
            }
        }
    }

    /// <summary>
    /// With no positive chance, the width is split evenly and truncated: 600 over 4 buttons gives
    /// 150 each. Otherwise 60% of the width is shared equally and 40% is shared by percent: with a
    /// width of 500, 5 buttons and a chance of 20, the base is round(60) = 60, plus 500 × 0.4 × 20
    /// × 0.01 = 40, for 100. The second path reads a chance for every i below m_count.
    /// </summary>
    private List<int> GetWithAccordingToChanceList()
    {
        var comp = GetComponent<RenderContainer>();
        float w = comp.m_size.x;
        List<int> tmp_wlist = new List<int>();
        bool have_chance = false;
        foreach (var item in m_chance_list)
        {
            // The loop stops at the first positive chance, so have_chance ends true exactly when
            // any chance is above zero; an empty list leaves it false.
            have_chance = item > 0;
            if (have_chance)
            {
                break;
            }
        }
        for (int i = 0; i < m_count; i++)
        {
            if (!have_chance)
            {
                int tmp_width = (int)(w / m_count);
                tmp_wlist.Add(tmp_width);
            }
            else
            {
                int tmp_w1 = Mathf.RoundToInt(w * 0.6f / m_count);
                tmp_wlist.Add(Mathf.RoundToInt(tmp_w1 + w * 0.4f * m_chance_list[i] * 0.01f));
            }
        }
        return tmp_wlist;
    }

    #region editor function
    [NoToLua]
    public void SetEditorData(int count, string chance_list, int select_index)
    {
        m_editor_chance_list = chance_list;
        m_editor_count = count;
        m_editor_select_index = select_index;
    }

    [NoToLua]
    public void UseEditorData()
    {
        m_chance_list.Clear();
        if (!string.IsNullOrEmpty(m_editor_chance_list))
        {
            var tmp_array = m_editor_chance_list.Split(',');
            for (int i = 0; i < tmp_array.Length; i++)
            {
                m_chance_list.Add(float.Parse(tmp_array[i], System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        m_count = m_editor_count;
        m_select_index = m_editor_select_index;
    }
    #endregion
}
