using UnityEngine;

/// <summary>
/// Row layout of the dynamic mode: rows are stacked downward from the parent's origin, each as
/// tall as the widget bounds of the template named by its entry in m_tran_name_list.
/// </summary>
public partial class DynamicObjList
{
    /// <summary>
    /// Local position (row centre) and bounds of row idx. Rows are measured once, in order, and kept
    /// in m_tran_pos_list (y of each row, which GetIndexByLocalPos matches) and m_tran_bound_list
    /// until SetLayerMaxIdx clears them.
    /// </summary>
    void CalcTranPos(int idx, ref Vector3 pos, ref Bounds bound)
    {
        for (int i = m_tran_pos_list.Count; i <= idx; i++)
        {
            Transform template = m_item_pool.item_template_map[RemoveParamList(m_tran_name_list[i])];
            Bounds cur_bound = NGUIMath.CalculateRelativeWidgetBounds(template, true);
            float top = 0;
            if (i > 0)
            {
                top = m_tran_pos_list[i - 1] - m_tran_bound_list[i - 1].size.y / 2;
            }
            m_tran_pos_list.Add(top - cur_bound.size.y / 2);
            m_tran_bound_list.Add(cur_bound);
        }
        pos = new Vector3(0, m_tran_pos_list[idx], 0);
        bound = m_tran_bound_list[idx];
    }
}
