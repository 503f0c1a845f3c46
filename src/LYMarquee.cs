/*
 * Shows a set of UI items one at a time, sliding each across this object's RenderContainer area
 * with a linear DOTween move and then going on to the next. Items are first queued into a pending
 * list by AddItems, either from script or through UseEditorItems. UpdateView then hands the
 * transforms shown before back to the pool, moves the pending list into the live list, fetches one
 * pooled transform per item, fills it through the item's callback and starts the cycle. Each
 * item's direction and duration come from a per-child parameter such as "h:3" or "v:2", keyed by
 * the child names of m_objects_panel_trans. Each tween's completion calls BeginDisplay again, so
 * the cycle runs for m_loop passes, or forever when m_loop is -1.
 */
using SymeRa.Xml2Prefab;
using LuaInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
public class LYMarquee : MonoBehaviour
{
    /// <summary>
    /// Panel whose children are the item templates; child i is paired with the i-th entry of the
    /// parameter string, and the pool is initialised from this panel.
    /// </summary>
    public Transform m_objects_panel_trans;
    private LYItemPool m_item_pool;
    /// <summary>
    /// Number of full passes over the items to play; -1 repeats without end.
    /// </summary>
    private int m_loop;
    /// <summary>
    /// Delay in seconds before each item's tween starts.
    /// </summary>
    private float m_interval;
    /// <summary>
    /// Kept index-aligned with m_item_info_list, so m_current_index addresses both lists.
    /// </summary>
    private List<Transform> m_trans_list = new List<Transform>();
    /// <summary>
    /// Live items being shown; m_item_temp_info_list holds the items queued by AddItems until the
    /// next UpdateView.
    /// </summary>
    private List<ItemInfo> m_item_info_list = new List<ItemInfo>();
    private List<ItemInfo> m_item_temp_info_list = new List<ItemInfo>();
    private Transform m_current_item;
    private ItemInfo m_current_item_info;
    /// <summary>
    /// Path of the current item, filled by CalculatePosition; originalPosition is put back after
    /// each tween so the next measurement starts from the same rest position.
    /// </summary>
    private Vector3 startPositon = Vector3.zero;
    private Vector3 endPosition = Vector3.zero;
    private Vector3 originalPosition = Vector3.zero;
    private int m_current_loop;
    private int m_current_index;

    public enum MarqueeDirection
    {
        Horizontal,
        Vertical,
    }

    private class ItemInfo
    {
        public int m_idx;
        public string m_name;
        public float m_duration;
        public MarqueeDirection m_direction;
        public object m_data;
        public Transform m_trans;
        /// <summary>
        /// Receives the item's transform, its data and its index in the pending list.
        /// </summary>
        public Action<Transform, object, int> m_set_value_func;
    }

    #region editor data
    [SerializeField]
    private string m_editor_data;
    [SerializeField]
    private string m_editor_item_str_list;
    /// <summary>
    /// Maps a child template name to its parameter string; filled on the first AddItems or rebuilt
    /// by UseEditorItems.
    /// </summary>
    Dictionary<string, string> m_item_param_dict = new Dictionary<string, string>();
    [SerializeField]
    private string m_editor_item_param;
    #endregion

    /// <summary>
    /// Appends one ItemInfo per element of data_list, all using the template called name and the
    /// same callback. Each item defaults to horizontal and 10 seconds, and a parameter found for
    /// the name overrides both: "v:2" gives Vertical and 2 seconds, and any direction token other
    /// than "h" counts as vertical. m_idx is the position in the pending list, so without
    /// need_clear the indices continue after the items of earlier calls. The duration is read with
    /// int.Parse, so a value such as "2.5" throws a FormatException.
    /// </summary>
    public void AddItems(string name, object[] data_list, Action<Transform, object, int> callback, bool need_clear)
    {
        //param: h:3, v:2
        if (m_item_param_dict.Count <= 0)
        {
            // Built only once; Dictionary.Add throws on two children with the same name, and
            // GetChild throws when there are more entries than children.
            string[] param_list = m_editor_item_param.Split(',');
            for (int i = 0; i < param_list.Length; i++)
            {
                m_item_param_dict.Add(m_objects_panel_trans.GetChild(i).name, param_list[i]);
            }
        }
        if (need_clear)
        {
            m_item_temp_info_list.Clear();
        }
        for (int i = 0; i < data_list.Length; i++)
        {
            ItemInfo item_info = new ItemInfo();
            item_info.m_name = name;
            item_info.m_idx = m_item_temp_info_list.Count;
            item_info.m_data = data_list[i];
            item_info.m_direction = MarqueeDirection.Horizontal;
            item_info.m_duration = 10;
            item_info.m_set_value_func = callback;
            if (m_item_param_dict != null && m_item_param_dict.ContainsKey(name))
            {
                var param = m_item_param_dict[name];
                var tmp_param = param.Split(':');
                var tmp_dir = tmp_param[0];
                var tmp_duration = int.Parse(tmp_param[1]);
                if (tmp_dir.Equals("h"))
                {
                    item_info.m_direction = MarqueeDirection.Horizontal;
                }
                else
                {
                    item_info.m_direction = MarqueeDirection.Vertical;
                }
                item_info.m_duration = tmp_duration;
            }
            m_item_temp_info_list.Add(item_info);
        }
    }

    /// <summary>
    /// Sets interval and loop, swaps the pending items in and starts playback from the first item.
    /// </summary>
    public void UpdateView(float interval = 1, int loop = -1)
    {
        m_interval = interval;
        m_loop = loop;
        if (m_item_pool == null)
        {
            m_item_pool = new LYItemPool();
            m_item_pool.Init(m_objects_panel_trans);
        }
        for (int i = 0, max = m_item_info_list.Count; i < max; i++)
        {
            m_current_item.DOKill();
            m_item_pool.AddItem(m_item_info_list[i].m_trans);
        }
        m_item_info_list.Clear();
        m_trans_list.Clear();
        // The pending list is consumed here, so a second UpdateView with no AddItems in between
        // ends with no items and plays nothing.
        m_item_info_list.AddRange(m_item_temp_info_list);
        m_item_temp_info_list.Clear();
        for (int i = 0, max = m_item_info_list.Count; i < max; i++)
        {
            ItemInfo tmp_info = m_item_info_list[i];
            tmp_info.m_trans = m_item_pool.GetItem(tmp_info.m_name);
            m_trans_list.Add(tmp_info.m_trans);

            // Each item is filled right after its transform is fetched, before playback measures
            // it.
            SetItemValue(tmp_info);
        }
        m_item_pool.SetOtherDeactive();
        m_current_index = 0;
        m_current_loop = 0;
        // m_current_loop is 0 at this point, so playback starts only when m_loop is -1 or
        // positive; a loop count of 0 shows nothing.
        if (m_item_info_list.Count > 0 && (m_loop == -1 || m_current_loop < m_loop))
        {
            BeginDisplay();
        }
    }

    /// <summary>
    /// Runs the item's callback first, if one was given, and then rebuilds and refreshes the render
    /// tree of the filled transform.
    /// </summary>
    private void SetItemValue(ItemInfo item)
    {
        if (item.m_set_value_func != null)
        {
            item.m_set_value_func(item.m_trans, item.m_data, item.m_idx);
        }
        RenderTree tree = RenderUtil.GenerateRenderTree(item.m_trans);
        RenderUtil.SetRenderTreeDirty(tree);
        RenderUtil.UpdateUI(tree, false);
    }

    /// <summary>
    /// Makes the item at m_current_index the only active one, computes its path and starts its
    /// tween; this is also the re-entry point from each tween's completion.
    /// </summary>
    private void BeginDisplay()
    {
        m_current_item = m_trans_list[m_current_index];
        m_current_item_info = m_item_info_list[m_current_index];
        SetActiveIndex(m_current_index);
        CalculatePosition();
        MoveTransform();
    }

    /// <summary>
    /// The travel area is this object's RenderContainer size. The item's extent is the larger of
    /// its first child UILabel's width and its own width. When the label is wider, the duration
    /// becomes 10 times the ratio: a 300-wide label in a 150-wide item gives 20 seconds, replacing
    /// the configured value. For horizontal movement, with an area 400 wide and an extent of 300,
    /// the item goes from its rest x + 350 to its rest x − 350, entering from the right. Vertical
    /// movement uses only the item's height and runs from above to below.
    /// </summary>
    private void CalculatePosition()
    {
        var comp = GetComponent<RenderContainer>();
        float self_width = comp.m_size.x;
        float self_height = comp.m_size.y;
        var item_comp = m_current_item.GetComponent<RenderContainer>();
        float real_width = 0;
        // Every item needs a UILabel below it and a RenderContainer on both that label and the
        // item.
        var tmp_label = m_current_item.GetComponentInChildren<UILabel>();
        if (tmp_label.GetComponent<RenderContainer>().m_size.x > item_comp.m_size.x)
        {
            m_current_item_info.m_duration = 10 * (tmp_label.GetComponent<RenderContainer>().m_size.x / item_comp.m_size.x);
        }
        if (tmp_label.GetComponent<RenderContainer>().m_size.x > real_width)
        {
            real_width = tmp_label.GetComponent<RenderContainer>().m_size.x;
        }
        if (item_comp.m_size.x > real_width)
        {
            real_width = item_comp.m_size.x;
        }
        float real_height = item_comp.m_size.y;
        if (m_current_item_info.m_direction == MarqueeDirection.Horizontal)
        {
            startPositon = new Vector3(m_current_item.localPosition.x + self_width / 2 + real_width / 2, m_current_item.localPosition.y, m_current_item.localPosition.z);
            endPosition = new Vector3(m_current_item.localPosition.x - self_width / 2 - real_width / 2, m_current_item.localPosition.y, m_current_item.localPosition.z);
        }
        else
        {
            startPositon = new Vector3(m_current_item.localPosition.x, m_current_item.localPosition.y + self_height / 2 + real_height / 2, m_current_item.localPosition.z);
            endPosition = new Vector3(m_current_item.localPosition.x, m_current_item.localPosition.y - self_height / 2 - real_height / 2, m_current_item.localPosition.z);
        }
        // Recorded before the move so that completion can put the item back.
        originalPosition = m_current_item.localPosition;
    }

    /// <summary>
    /// Jumps the item to the start point, then tweens it to the end over m_duration seconds after
    /// the m_interval delay.
    /// </summary>
    private void MoveTransform()
    {
        m_current_item.localPosition = startPositon;
        m_current_item.DOLocalMove(endPosition, m_current_item_info.m_duration, false).SetEase(Ease.Linear).SetDelay(m_interval).OnComplete(() =>
        {
            m_current_item.localPosition = originalPosition;
            if (m_loop == -1)
            {
                // infinite loop, advance to the next item and wrap to the first
                m_current_index++;
                if (m_current_index >= m_trans_list.Count)
                {
                    m_current_index = 0;
                }
                BeginDisplay();
            }
            else
            {
                // limited loops, count a loop each time the last item has been shown
                if (m_current_index == m_trans_list.Count - 1)
                {
                    // With 3 items and m_loop 2, the order is 0,1,2, then the loop count becomes 1
                    // and it runs 0,1,2 again; the loop count becomes 2 and playback stops with
                    // the index back at 0.
                    m_current_loop++;
                    m_current_index = 0;
                }
                else
                {
                    m_current_index++;
                }
                if (m_current_loop < m_loop)
                {
                    BeginDisplay();
                }
            }
        });
    }

    /// <summary>
    /// Turns on only the transform at index and turns off every other one; an index out of range
    /// logs an error and changes nothing.
    /// </summary>
    public void SetActiveIndex(int index)
    {
        if (index >= 0 && index < m_trans_list.Count)
        {
            for (int i = 0; i < m_trans_list.Count; i++)
            {
                m_trans_list[i].gameObject.SetActive(i == index);
            }
        }
        else
        {
            Debug.LogError("select index error");
        }
    }

    #region editor function
    [NoToLua]
    public void SetEditorItems(float interval, int loop, string items, string item_param)
    {
        m_editor_data = interval + "," + loop;
        // When no items are given, each child is listed once by its 1-based number, so three
        // children give "1:1,2:1,3:1".
        if (string.IsNullOrEmpty(items))
        {
            List<string> tmp_list = new List<string>();
            for (int i = 0; i < m_objects_panel_trans.childCount; i++)
            {
                tmp_list.Add(string.Empty + (i + 1) + ":1");
            }
            items = string.Join(",", tmp_list.ToArray());
        }
        m_editor_item_str_list = items;
        m_editor_item_param = item_param;
    }

    [NoToLua]
    public void UseEditorItems()
    {
        m_item_param_dict.Clear();
        string[] param_list = m_editor_item_param.Split(',');
        for (int i = 0; i < param_list.Length; i++)
        {
            m_item_param_dict.Add(m_objects_panel_trans.GetChild(i).name, param_list[i]);
        }

        m_item_info_list.Clear();
        string[] str_list = m_editor_item_str_list.Split(',');
        foreach (var item in str_list)
        {
            var tmp_array = item.Split(':');
            // Entries name children by 1-based number.
            var child_idx = int.Parse(tmp_array[0]) - 1;
            var tmp_count = int.Parse(tmp_array[1]);
            AddItems(m_objects_panel_trans.GetChild(child_idx).name, new object[tmp_count], null, false);
        }

        // Defaults that stay in place when m_editor_data holds fewer than two fields; any field
        // after the second is ignored.
        m_interval = 2f;
        m_loop = -1;
        #region
        string[] tmp_list = m_editor_data.Split(',');
        for (int i = 0; i < tmp_list.Length; i++)
        {
            if (i == 0)
            {
                m_interval = float.Parse(tmp_list[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            if (i == 1)
            {
                m_loop = int.Parse(tmp_list[i]);
            }
        }

        #endregion
    }
    #endregion

}
