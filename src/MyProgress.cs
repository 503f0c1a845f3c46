/*
 * Draws a progress bar with several markers on an NGUI slider. InitProgress puts 0 in front of the
 * given thresholds and places one labeled marker per value at even spacing across the slider's
 * foreground. It then sets both the slider and a detached thumb to the fraction that
 * CalculateProgressValueRate returns for cur_value. Marker objects come from a pool that is set up
 * on the first call and emptied and refilled on each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyProgress : MonoBehaviour
{
    private bool m_has_init = false;
    private Transform m_tran_thumb = null;
    private static string thumb_item_path = "prefab/ui/ui_use_item/progress_thumb";
    private ObjInstantian m_progress_obj_list = new ObjInstantian();
    private void Init()
    {
        m_progress_obj_list.Init(transform, (GameObject)ResourceManager.Load(thumb_item_path), 0, 0, 1);
    }
    public void InitProgress(List<int> values, int cur_value)
    {
        if(!m_has_init)
        {
            Init();
            m_has_init = true;
        }
        // A null or empty list logs and returns with nothing drawn, but only after the pool has
        // been set up.
        if (null == values || values.Count == 0)
        {
            Debug.LogError("Values error!");
            return;
        }
        // Prepends 0 as the first marker to a copy, so the caller's list is left as it was.
        values = new List<int>(values);
        values.Insert(0, 0);
        var slider = GetComponent<UISlider>();
        UiUtil.SetLabel(Util.GetTrans(transform, "exp_value"), cur_value.ToString());
        m_progress_obj_list.ReturnAllItem();

        // Markers are spaced by index, not by value. With a foreground 300 wide and values [0,
        // 100, 200], length_per is 150, so markers sit at start_x, start_x+150 and start_x+300.
        var length_per = slider.foregroundWidget.width / (values.Count-1);
        var start_x = slider.foregroundWidget.transform.localPosition.x;
        for (int i = 0; i < values.Count; ++i)
        {
            var tran = m_progress_obj_list.AddItem();
            var x = start_x + length_per*i;
            var pos = new Vector3(x, 0, 0);
            tran.localPosition = pos;
            UiUtil.SetLabel(Util.GetTrans(tran, "label"), values[i].ToString());
        }
        // The slider's thumb is taken into m_tran_thumb and cleared from the slider only once.
        // Later calls reuse the stored transform and place it themselves from the computed rate.
        if(null == m_tran_thumb)
        {
            m_tran_thumb = slider.thumb;
            slider.thumb = null;
        }
        var slider_val = CalculateProgressValueRate(values, cur_value);

        m_tran_thumb.localPosition = new Vector3(start_x + slider.foregroundWidget.width * slider_val, m_tran_thumb.localPosition.y);
        slider.sliderValue = CalculateProgressValueRate(values, cur_value);
    }

    /// <summary>
    /// Each gap between neighboring values gets an equal share of the bar, and the result is
    /// interpolated linearly inside that gap. For [0, 100, 200] and cur_value 150, the first larger
    /// value is at i = 2, giving (1 + 50/100) / 2 = 0.75. A cur_value at or above the last value
    /// matches no gap and returns 1.
    /// </summary>
    private float CalculateProgressValueRate(List<int> values, int cur_value)
    {
        float val = 1.0f;
        for (int i = 0; i < values.Count; ++i)
        {
            if (cur_value < values[i])
            {
                val = (1f * (i - 1 + 1f * (cur_value - values[i - 1]) / (values[i] - values[i-1]))) / (values.Count -1);
                break;
            }
        }

        return val > 1f ? 1f : val;
    }
}
