/*
 * Shows a list of pooled child prefabs under m_objects_panel_trans. AddItems queues entries, and
 * UpdateView returns the previous objects to the pool, takes one object per queued entry by prefab
 * name, orders them by moving each to the end of the sibling list, and fills them through the
 * caller's callback. Unused pooled objects are hidden, the panel's render tree is rebuilt, and the
 * measured size is written to this object's RenderContainer, which is marked dirty when the size
 * changed. The editor methods build queued entries from a "child:count" string.
 */
using System;
using System.Collections.Generic;
using SymeRa;
using UnityEngine;

public class LYList : MonoBehaviour
{
    [LuaInterface.NoToLua]
    public Transform m_objects_panel_trans;
    LYItemPool m_item_pool;
    public bool m_auto_width;
    [SerializeField]
    private string m_editor_item_str_list;
    private List<Item> m_item_list = new List<Item>();

    private List<Item> m_item_temp_list = new List<Item>();


    /// <summary>
    /// m_idx counts across calls, so entries queued by several AddItems calls before one UpdateView
    /// are numbered 0, 1, 2 and on.
    /// </summary>
    public void AddItems(string name, System.Object[] data_list, Action<Transform, System.Object, int> callback)
    {
        for (int i = 0, imax = data_list.Length; i < imax; i++)
        {
            Item item = new Item();
            item.Init();
            item.m_name = name;
            item.m_data = data_list[i];
            item.m_set_value_func = callback;
            item.m_idx = m_item_temp_list.Count;
            m_item_temp_list.Add(item);
        }
    }

    public void UpdateView()
    {
        // The pool is created on first use with the panel itself as its root, so templates and
        // shown items share one parent.
        if(m_item_pool==null)
        {
            m_item_pool = new LYItemPool();
            m_item_pool.Init(m_objects_panel_trans);
        }
        for (int i = 0; i < m_item_list.Count; i++)
        {
            m_item_pool.AddItem(m_item_list[i].m_trans, false);
        }
        m_item_list.Clear();
        m_item_list.AddRange(m_item_temp_list);
        m_item_temp_list.Clear();
        for (int i = 0,imax = m_item_list.Count; i < imax; i++)
        {
            Item item = m_item_list[i];
            item.m_trans = m_item_pool.GetItem(item.m_name);
            // Moving each item to the end in queue order leaves the siblings in the order the
            // items were queued.
            item.m_trans.SetAsLastSibling();  // 快速移动到列表尾
            if (item.m_set_value_func != null)
            {
                item.m_set_value_func(item.m_trans, item.m_data, item.m_idx);
            }           
        }
        m_item_pool.SetOtherDeactive();
        var list_render = SymeRa.Xml2Prefab.RenderUtil.GenerateRenderTree(m_objects_panel_trans);
        SymeRa.Xml2Prefab.RenderUtil.SetRenderTreeDirty(list_render);
        SymeRa.Xml2Prefab.RenderUtil.UpdateUI(list_render);

        // An empty list reports a zero size to its RenderContainer.
        if (m_item_list.Count == 0)
        {
            list_render.m_node.m_size = Vector2.zero;
        }

        var list_render_m = transform.GetComponent<RenderContainer>();
        list_render_m.m_is_dirty = list_render_m.m_size != list_render.m_node.m_size;

        list_render_m.m_size = list_render.m_node.m_size;

        var objPanelRect = NGUIMath.CalculateRelativeWidgetBounds(m_objects_panel_trans);
        // With m_auto_width the container takes the panel's widget bounds instead, and the panel
        // shifts by half the difference: a measured width of 400 against bounds of 300 moves it 50
        // to the right.
        if (m_auto_width && !(Vector2.Equals(list_render_m.m_size, objPanelRect.size)))
        {
            list_render_m.m_size = objPanelRect.size;
            m_objects_panel_trans.transform.localPosition = new Vector3((list_render.m_node.m_size.x - objPanelRect.size.x) / 2, 0, 0);
        }
    }



    [LuaInterface.NoToLua]
    public void SetEditorItems(string items)
    {
        // With no string, every child of the panel gets one preview item: three children give
        // "1:1,2:1,3:1".
        if (string.IsNullOrEmpty(items))
        {
            List<string> strs = new List<string>();
            for (int i = 0; i < m_objects_panel_trans.childCount; i++)
            {
                strs.Add(string.Empty + (i + 1) + ":1");
            }
            items = string.Join(",", strs.ToArray());
        }
        m_editor_item_str_list = items;
        
    }

    [LuaInterface.NoToLua]
    public void UseEditorItems(Action<Transform, System.Object, int> call_back)
    {
        m_item_temp_list.Clear();
        // Each entry is "child:count" with a 1-based child index; "2:3" queues three items named
        // after the second child, each with null data.
        string[] item_strs = m_editor_item_str_list.Split(',');
        foreach (var item_str in item_strs)
        {
            string[] cnts = item_str.Split(':');
            int idx = int.Parse(cnts[0]) - 1;
            int count = int.Parse(cnts[1]);
            AddItems(m_objects_panel_trans.GetChild(idx).name,new object[count],call_back);
        }
    }

    /// <summary>
    /// One queued entry holds its pool key, data, queue index and fill callback; m_trans is set
    /// when UpdateView takes an object from the pool.
    /// </summary>
    private class Item
    {
        public int m_idx;
        public Transform m_trans;
        public string m_name;
        public System.Object m_data;
        public Action<Transform, System.Object, int> m_set_value_func;

        public void Init()
        {
            m_idx = 0;
            m_trans = null;
            m_data = null;
            m_set_value_func = null;
        }
    }
}
