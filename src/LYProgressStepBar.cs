/*
 * Draws a slider split into equal segments, one per threshold in m_value_list, with a labelled
 * step marker at the right end of each segment. It sets the fill so that each segment fills
 * linearly between its own thresholds. UpdateView initialises the pool and slider on first use,
 * rebuilds the markers only then or when a new list is given, and always sets the slider value.
 */
using UnityEngine;
using SymeRa;
using System.Collections.Generic;
public class LYProgressStepBar : MonoBehaviour 
{
    private LYItemPool m_item_pool;
    private UISlider m_slider;
    private List<long> m_value_list;
    public LYProgressStepBar()
    {
        // Default thresholds, so a first UpdateView with a null list still has steps to draw.
        List<long> value_list = new List<long>();
        value_list.Add(1);
        value_list.Add(2);
        value_list.Add(3);
        m_value_list = value_list;
    }
    /// <summary>
    /// A null value_list keeps the current thresholds and only moves the slider.
    /// </summary>
    public void UpdateView(long slider_value, long[] value_list)
    {
        bool reset_step = false;
        if (m_item_pool == null)
        {
            Init();
            reset_step = true;
        }
        
        if (value_list != null)
        {
            m_value_list.Clear();
            reset_step = true;
            for (int i = 0; i < value_list.Length; i++)
            {
                m_value_list.Add(value_list[i]);
            }
        }
        if (reset_step)
        {
            SetValueList();
        }
        SetSliderValue(slider_value);
    }

    private void Init()
    {
        m_item_pool = new LYItemPool();
        Transform tmp_trans = transform.Find("step_root");
        m_item_pool.Init(tmp_trans);
        m_slider = transform.GetComponent<UISlider>();
    }

    /// <summary>
    /// Every current child of step_root goes to the pool, then one "step_item" is fetched per
    /// threshold. With a foreground 300 wide and 3 thresholds, len is 100 and start_x is −50, so
    /// the markers sit at −50, 50 and 150, the right ends of the segments; integer division drops
    /// any remainder.
    /// </summary>
    private void SetValueList()
    {
        Transform tmp_trans = transform.Find("step_root");
        for (int i = 0, max = tmp_trans.childCount; i < max; i++)
        {
            m_item_pool.AddItem(tmp_trans.GetChild(i));
        }
        int len = m_slider.foregroundWidget.width / m_value_list.Count;
        int start_x = -(m_slider.foregroundWidget.width / 2) + len;
        for (int i = 0, max = m_value_list.Count; i < max; i++)
        {
            Transform item_trans = m_item_pool.GetItem("step_item");
            item_trans.localPosition = new Vector3(start_x + len * i, 0, 0);
            LYUI.SetText(new string[] { "(" + Util.LongValueToCommaString(m_value_list[i]) + ")" }, item_trans, "label_desc");
            // The last marker hides its split sprite; every other marker places it at local x 5.
            if (i == m_value_list.Count - 1)
            {
                LYUI.SetActive(false, item_trans, "split_sp");
            }
            else
            {
                var item_sp_split_sp = item_trans.FindChild("split_sp");
                if (item_sp_split_sp != null)
                {
                    item_sp_split_sp.localPosition = new Vector3(5, 0, 0);
                }
                
            }
        }
        m_item_pool.SetOtherDeactive();
    }

    /// <summary>
    /// Finds the first threshold above cur_value and adds the fraction inside that segment to the
    /// segments already passed. With thresholds 100, 200, 400 and a value of 300: i = 2, pre = 200,
    /// and (100/200)/3 + 2/3 ≈ 0.833. A value at or past the last threshold keeps 1, and the result
    /// is clamped to the 0–1 range.
    /// </summary>
    private void SetSliderValue(long cur_value)
    {
        float ret = 1;
        for (int i = 0, max = m_value_list.Count; i < max; i++)
        {
            if (cur_value < m_value_list[i])
            {
                long pre_value = i <= 0 ? 0 : m_value_list[i - 1];
                ret = ((float)(cur_value - pre_value) / (float)(m_value_list[i] - pre_value)) / m_value_list.Count + (float)i / (float)m_value_list.Count;
                break;
            }
        }
        m_slider.sliderValue = Mathf.Clamp01(ret);
    }
}
