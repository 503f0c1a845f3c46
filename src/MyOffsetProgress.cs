/*
 * Drives a UISlider divided into equal segments, one for each threshold value. InitProgress places
 * a marker labelled with its threshold on each segment and sets the slider from the current value;
 * SetSliderValue updates the slider later. A value becomes a fill rate by finding its segment and
 * interpolating within it. That rate is then corrected for the foreground's left border and
 * clamped to the range 0 to 1. The foreground widget is also shifted inside the offset margin, by
 * an amount that shrinks as the rate nears 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyOffsetProgress : MonoBehaviour 
{
    private bool m_has_init;
    public float offset = 0;     //以slider长度为基准的进度条偏移

    private UISlider m_slider;
    private ObjInstantian m_progress_obj_list = new ObjInstantian();
    private List<int> m_values = new List<int>();
    /// <summary>
    /// The foreground's left border as a share of the slider width. It is set in InitProgress and
    /// read by CalculateProgressValueRate.
    /// </summary>
    private float m_border_offset = 0;

    private void Init()
    {
        m_slider = transform.GetComponent<UISlider>();
        
        m_progress_obj_list.Init(transform, 0, 0, 1, false);
    }

    public void InitProgress(List<int> values, long cur_value)
    {
        if (!m_has_init)
        {
            Init();
            m_has_init = true;
        }
        if (values == null || values.Count == 0)
        {
            Debug.LogError("MyOffsetProgress Values error!");
            return;
        }
        m_values = values;

        // Earlier markers are returned first, so repeated calls do not stack them.
        m_progress_obj_list.ReturnAllItem();

        var slider_all_length = m_slider.foregroundWidget.width;
        // offset is taken off both ends. With width 400 and offset 0.1, the segments span 320, so
        // four values give 80 each.
        var progress_all_length = slider_all_length * (1.0f - 2.0f * offset);
        var progress_item_length = progress_all_length / m_values.Count;

        var progress_left_x = 0f;
        Vector3 local_pos =  Vector3.zero;
        local_pos = m_slider.foregroundWidget.transform.localPosition;
        progress_left_x = local_pos.x - progress_all_length / 2.0f;

        // values[0]不会是0，忽略这种情况
        progress_left_x = m_values[0] == 0 ? progress_left_x : (progress_left_x + progress_item_length);
        var borderx = m_slider.foregroundWidget.border.x;
        m_border_offset = borderx / slider_all_length;
        Transform clone_transform = null;
       
        var cur_item_x = 0f;
        for (int i = 0; i < m_values.Count; i++)
        {
            clone_transform = m_progress_obj_list.AddItem();
            cur_item_x = progress_left_x + (progress_item_length * i);
            local_pos = new Vector3(cur_item_x, 0, 0);
            clone_transform.localPosition = local_pos;
            UiUtil.SetLabel(Util.GetTrans(clone_transform, "label_desc"), "(" + m_values[i].ToString("n0") + ")");

            // The last marker hides its split sprite, since no segment follows it.
            if (i == m_values.Count - 1)
            {
                Util.SetActive(Util.GetTrans(clone_transform, "split_sp"), false);
            }
        }

        var val_rate = CalculateProgressValueRate(cur_value);
        // Any positive value shows at least a 1% fill.
        if (cur_value > 0 && val_rate < 0.01f)
        {
            val_rate = 0.01f;
        }
        m_slider.sliderValue = val_rate;

        AdjustProgressForegroundPos(val_rate);
    }

    public void SetSliderValue(int value)
    {
        if (!m_has_init)
        {
            Debuger.LogError("You must InitProgress before using!");
            return;
        }

        var val = CalculateProgressValueRate(value);
        m_slider.sliderValue = val;
        AdjustProgressForegroundPos(val);
    }

    /// <summary>
    /// With values 100, 200, 300, 400 and cur_value 150, i is 1 and the rate is (1 + 0.5) / 4 =
    /// 0.375, minus the border share times 2/3. A value at or above the last threshold keeps rate 1
    /// with no border deduction.
    /// </summary>
    float CalculateProgressValueRate(long cur_value)
    {
        if (cur_value <= 0)
        {
            return 0f;
        }
        var rate = 1f;
        for (int i = 0; i < m_values.Count; i++)
        {
            if (cur_value < m_values[i])
            {
                var pre_val = i > 0 ? m_values[i - 1] : 0;
                rate = (i + ((cur_value - pre_val) * 1.0f / (m_values[i] - pre_val)) * 1.0f) / m_values.Count;

                // The border share is subtracted in full for i = 0 and shrinks linearly to none
                // at the last index.
                rate -= m_border_offset * (1 - (i) * 1f / (m_values.Count - 1));
                break;
            }
        }
        
        rate = rate > 1 ? 1 : rate;
        rate = rate < 0 ? 0 : rate;
        
        return rate;
    }

    void AdjustProgressForegroundPos(float rate)
    {
        // At rate 0 the foreground sits offset_x to the right of the background. At rate 1 it sits
        // exactly on the background's position.
        var offset_x = m_slider.backgroundWidget.width * offset;
        Vector3 local_pos = m_slider.backgroundWidget.transform.localPosition;
        local_pos.x += offset_x * (1 - rate);
        m_slider.foregroundWidget.transform.localPosition = local_pos;
    }
    
}
