/*
 * Lays out a table from pooled prefabs. Callers queue items with AddItems, then UpdateView returns
 * the previous rows and cells to the pool. For each row it takes a row, a background row, cell
 * slots and divider lines, parents each item into its column slot and fills it through the
 * caller's callback. Column widths come from m_col_style and m_row_width: the first column gets
 * its own share and the rest split the remainder equally. Each row is then sized to its cell
 * content and given a header, highlight, dark or normal background. Pending items stay in
 * m_item_temp_list until UpdateView moves them into m_item_list.
 */
using System.Collections.Generic;
using UnityEngine;
using SymeRa;
using System;
using SymeRa.Xml2Prefab;

public class LYGrid : MonoBehaviour
{

    //  网格的构成：摘要网格 grid_doc_name       --包含：(网格队列vlist) object_grid_list  --包含(网格行grid_row_item_name ) grid_list_item   --包含(行内部（背景行row_line_item）row_line_item
    // 			                                                      --   (列)cell_*内容             ----(单元格) cell_item
    //                                                  (列)cell_line分割线   ------(单元格) cell_line

    private const string grid_row_item_name = "grid_list_item";
    /// <summary>
    /// These are the pool keys for the row and background-row prefabs. UseEditorItems skips pool
    /// children with these names, along with cell_item and cell_line.
    /// </summary>
    private const string grid_row_line_name = "row_line_item";

    public enum ADAPTER_TYPE
    {
        DEFAULT = 0,
        CUSTOM
    }

    /// <summary>
    /// One queued entry holds the pool key of its prefab, the caller's data, the position it was
    /// queued at, and the callbacks that fill the prefab and fit it to its column width. m_trans is
    /// set only when UpdateItemsView takes an object from the pool.
    /// </summary>
    private class Item
    {
        public int m_idx;
        public Transform m_trans;
        public string m_name;
        public System.Object m_data;
        public Action<Transform, System.Object, int> m_set_value_func;
        public Action<Transform,int> m_adapter_func;
        public ADAPTER_TYPE m_adapter = ADAPTER_TYPE.DEFAULT;

        public void Init()
        {
            m_idx = 0;
            m_trans = null;
            m_data = null;
            m_set_value_func = null;
            m_adapter_func = null;
            m_adapter = ADAPTER_TYPE.DEFAULT;
        }
    }

    /// <summary>
    /// Holds the items shown by the last UpdateView; m_item_temp_list collects items from AddItems
    /// until the next UpdateView swaps them in.
    /// </summary>
    private List<Item> m_item_list = new List<Item>();
    private List<Item> m_item_temp_list = new List<Item>();

    /// <summary>
    /// Parent of the row and background-row objects; ReCollectItem empties it on every refresh.
    /// </summary>
    public Transform m_objects_panel_trans;
    public Transform m_grid_root_trans;
    /// <summary>
    /// Parent of the pool; every returned object is moved back under it.
    /// </summary>
    public Transform m_grid_pool_root;

    public int m_col_num;

    public bool m_interlace;

    public int m_cell_tb_padding;
    public int m_row_min_height;

    public int m_row_width;

    int m_highlight_row_idx;
    /// <summary>
    /// A ratio "a:b" that gives the first column a/b of m_row_width. int.Parse throws if either
    /// side is not an integer.
    /// </summary>
    public string m_col_style;

    /// <summary>
    /// Starts at 0, so the first UpdateView with a nonzero column count runs InitGrid; later calls
    /// do so only when the count changes.
    /// </summary>
    private int m_last_col_num = 0;


    private int m_first_col_width;
    private int m_other_col_width;

    LYItemPool m_grid_pool = new LYItemPool();

    /// <summary>
    /// Makes sure m_grid_pool.Init runs once, even when the column count changes again.
    /// </summary>
    bool m_cell_content_pool_init = false;
    /// <summary>
    /// Editor preview values stored by SetEditorItems: the 1-based highlighted row and the row
    /// count.
    /// </summary>
    [SerializeField]private int m_editor_rhl;
    [SerializeField]private int m_editor_row_num;

    /// <summary>
    /// Queues one Item per element of data_list without touching the view. m_idx is the running
    /// count of queued items, so two calls with 3 and 2 elements give indices 0 to 4. Without
    /// adapter_callback, ProcessCellDefaultStyle fits the cell's labels to the column width.
    /// </summary>
    public void AddItems(string name, System.Object[] data_list, System.Action<Transform, System.Object, int> callback,System.Action<Transform,int> adapter_callback)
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
            if (adapter_callback != null)
            {
                item.m_adapter_func = adapter_callback;
            }
            else
            {
                item.m_adapter_func = ProcessCellDefaultStyle;
            }
        }
    }

    /// <summary>
    /// highlight_row_idx is compared with 0-based row indices, where row 0 gets the header style; a
    /// value that matches no row highlights nothing.
    /// </summary>
    public void UpdateView(int col_num, int highlight_row_idx)
    {
        m_highlight_row_idx = highlight_row_idx;
        if (col_num != m_last_col_num)                                                                                          // 列数必须是最先知道的
        {
            InitGrid(col_num);
            m_last_col_num = col_num;
        }

        // Old rows go back to the pool before the new items are laid out, so the pool can hand the
        // same objects out again.
        ReCollectItem();
        m_item_list.Clear();
        m_item_list.AddRange(m_item_temp_list);
        m_item_temp_list.Clear();
        UpdateItemsView();
        // The render tree is rebuilt from the grid root and its measured height is copied to this
        // object's RenderContainer. The parent's container is marked dirty only when that height
        // changed. Both this object and its parent must carry a RenderContainer.
        var render_tree = RenderUtil.GenerateRenderTree(m_grid_root_trans);
        RenderUtil.SetRenderTreeDirty(render_tree);
        RenderUtil.UpdateUI(render_tree);
        var grid_render = transform.GetComponent<RenderContainer>();
        var grid_doc_render = transform.parent.GetComponent<RenderContainer>();
        grid_doc_render.m_is_dirty = grid_render.m_size.y != render_tree.m_node.m_size.y;
        grid_render.m_size.y = render_tree.m_node.m_size.y;

        //  任何内容都刷新之后回收剩余的物体  （ 注意回收需是最后才回收，否则渲染的时候会找不到物体、并且highlight需要移除）
        m_grid_pool.SetOtherDeactive();
    }

    /// <summary>
    /// Sets the column count and recomputes the column widths; the pool is initialised on the first
    /// call only.
    /// </summary>
    private void InitGrid(int col_num)
    {
        m_col_num = col_num;
        if (!m_cell_content_pool_init)
        {
            m_grid_pool.Init(m_grid_pool_root); //关闭状态，
            m_cell_content_pool_init = true;
        }

        CalColsWidthByColstyle();
    }

    /// <summary>
    /// Places items row by row: item i goes to row i / m_col_num and column i % m_col_num, so with
    /// 3 columns item 7 lands in row 2, column 1. A new row, background row and set of cell slots
    /// are taken from the pool whenever the column index is 0.
    /// </summary>
    private void UpdateItemsView()
    {
        List<Transform> row_tran_list = new List<Transform>();
        for (int i = 0, imax = m_item_list.Count; i < imax; i++)
        {
            int row_idx = i / m_col_num;
            int col_idx = i % m_col_num;

            if (col_idx == 0)
            {
                Transform row_prefab = m_grid_pool.GetItem(grid_row_item_name);
                row_prefab.name += LYUtil.AddParam(row_idx);

                Transform row_line_prefab = m_grid_pool.GetItem(grid_row_line_name);
                row_line_prefab.name += LYUtil.AddParam(row_idx);

                CreateCellLines(row_prefab);

                row_tran_list.Add(row_prefab);

                row_prefab.parent = m_objects_panel_trans;
                row_prefab.localScale = Vector3.one;
                row_prefab.transform.localPosition = Vector3.zero;
                //======背景行
                row_line_prefab.parent = m_objects_panel_trans;
                row_line_prefab.localScale = Vector3.one;
                row_line_prefab.transform.localPosition = Vector3.zero;
            }

            Item item = m_item_list[i];
            item.m_trans = m_grid_pool.GetItem(item.m_name);
            // The slot name must match the one CreateCellLines gives each cell_item, built from
            // the 1-based column number with LYUtil.AddParam.
            item.m_trans.parent = row_tran_list[row_idx].Find("cell_content/cell_item_content/" + LYUtil.AddParam(col_idx + 1) + "cell_item");                        // 统一名字
            item.m_trans.localPosition = Vector3.zero;
            item.m_trans.localScale = Vector3.one;
            // The value callback gets the pooled object, the item's data and its queue index.
            if (item.m_set_value_func != null)
            {
                item.m_set_value_func(item.m_trans, item.m_data, item.m_idx);
            }
            //=======设置某行中的间距（注意；填充聚集一定尺寸后，算完布局之后执行此代码）========begin
            if (item.m_adapter_func != null)
            {
                // Width fitting runs after the value callback, so labels already hold their text
                // when their width is set. Column 0 gets the first column's width, and every other
                // column gets the shared width.
                if (col_idx == 0)
                {
                    item.m_adapter_func(item.m_trans, m_first_col_width);
                }
                else
                {
                    item.m_adapter_func(item.m_trans, m_other_col_width);
                }
            }
            //=======设置某行中的间距（注意；填充聚集一定尺寸后，算完布局之后执行此代码）========end
        }

        // Row styling waits until all items are placed, because each row's height is measured from
        // its filled cell content.
        for (int i = 0, imax = row_tran_list.Count; i < imax; i++)
        {
            Transform row_tran = row_tran_list[i];
            ProcessRowStyle(row_tran, i);
        }
    }

    /// <summary>
    /// Sizes the divider lines and the four backgrounds to one row height, and the backgrounds also
    /// to m_row_width, then picks which background shows. The row prefab must contain row_bg_status
    /// with its four backgrounds and cell_content/cell_line_content.
    /// </summary>
    private void ProcessRowStyle(Transform row_tran, int cur_row_idx)
    {
        var row_bg = row_tran.Find("row_bg_status");
        var dark_bg = row_tran.Find("row_bg_status/dark_bg");
        var highlight_bg = row_tran.Find("row_bg_status/highlight_bg");
        var normal_bg = row_tran.Find("row_bg_status/normal_bg");
        var header_bg = row_tran.Find("row_bg_status/header_bg");

        var cell_line_content = row_tran.Find("cell_content/cell_line_content");

        //=============各个成员设置尺寸 begin
        // 如果cell_content 高度为0 则设置为row_max_height
        var cell_height = Mathf.RoundToInt(NGUIMath.CalculateRelativeWidgetBounds(row_tran.Find("cell_content/cell_item_content")).size.y);
        // Content height plus top and bottom padding, raised to m_row_min_height: content 30,
        // padding 5 and minimum 50 give max(40, 50) = 50.
        int final_cell_height = Math.Max(cell_height + m_cell_tb_padding * 2, m_row_min_height);

        var childs = cell_line_content.GetComponentsInChildren<UISprite>();
        for (int i = 0, imax = childs.Length; i < imax; i++)
        {
            var item = childs[i];
            item.height = final_cell_height;
        }


        var dark_bg_render = dark_bg.GetComponent<UISprite>();
        if (dark_bg_render != null)
        {
            dark_bg_render.height = final_cell_height;
            dark_bg_render.width = m_row_width;
        }

        var highlight_render = highlight_bg.GetComponent<UISprite>();
        if (highlight_render != null)
        {
            highlight_render.height = final_cell_height;
            highlight_render.width = m_row_width;
        }


        var normal_bg_render = normal_bg.GetComponent<UIWidget>();
        if (normal_bg_render != null)
        {
            normal_bg_render.height = final_cell_height;
            normal_bg_render.width = m_row_width;
        }

        var header_bg_render = header_bg.GetComponent<UIWidget>();
        if (header_bg_render != null)
        {
            header_bg_render.height = final_cell_height;
            header_bg_render.width = m_row_width;
        }
        //=============各个成员设置尺寸 end

        //===============设置行状态
        var tabgroup = row_bg.GetComponent<LYTabGroup>();
        if (tabgroup != null)
        {
            // The highlight wins over every other state, including row 0. Otherwise row 0 takes
            // the header background, and from row 1 on even rows are dark and odd rows normal, so
            // rows 1, 2 and 3 show normal, dark, normal.
            if (cur_row_idx == m_highlight_row_idx)
            {
                tabgroup.Active("highlight_bg");
            }
            else
            {
                //header 处理                                               为0表示头
                if (cur_row_idx == 0)
                {
                    tabgroup.Active("header_bg");
                }
                else
                {
                    if (cur_row_idx % 2 == 0)
                    {
                        tabgroup.Active("dark_bg");
                    }
                    else
                    {
                        tabgroup.Active("normal_bg");
                    }
                }

            }

        }
    }

    /// <summary>
    /// Default adapter: labels take 90% of the column width and grow in height to fit their text,
    /// so a column 200 wide gives labels 180 wide.
    /// </summary>
    void ProcessCellDefaultStyle(Transform cell_root, int cell_width)
    {
        var labels = cell_root.GetComponentsInChildren<UILabel>();
        foreach (var label in labels)
        {
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width = (int)(cell_width*0.9f);
        }
    }

    /// <summary>
    /// Returns the x offset from the row's centre of a cell's centre, or, with is_cell_line, of the
    /// divider on its right edge. With m_row_width 600 and all columns 200, cells 1, 2 and 3 centre
    /// at -200, 0 and 200, and dividers 1 and 2 sit at -100 and 100.
    /// </summary>
    private int GetCellPositoin(int cell_idx, bool is_cell_line)        //cell_idx  => 1-based
    {
        int final_pos = 0;
        if (!is_cell_line)
        {
            if (cell_idx == 1)
            {
                // -m_row_width / 2 is integer division, so an odd width loses its half unit before
                // the float arithmetic.
                final_pos = (int)(-m_row_width / 2 + m_first_col_width * 0.5f);
            }
            else 
            {
                final_pos = (int)(-m_row_width / 2 + m_first_col_width + (cell_idx - 1.5f) * m_other_col_width);
            }
        }
        else
        {
            if (cell_idx == 1)
            {
                final_pos = -m_row_width / 2 + m_first_col_width;
            }
            else
            {
                final_pos = -m_row_width / 2 + m_first_col_width + (cell_idx - 1) * m_other_col_width;
            }
        }
        return final_pos;
    }


    /// <summary>
    /// With m_col_style "1:3", m_row_width 600 and 3 columns, the first column is 200 and the other
    /// two get (600 - 200) / 2 = 200 each. A single column keeps only its first share and sets the
    /// other width to 0.
    /// </summary>
    private void CalColsWidthByColstyle()
    {
        string[] styles = m_col_style.Split(':');
        float f = 1.0f * int.Parse(styles[0]) / int.Parse(styles[1]);
        m_first_col_width = (int)(m_row_width * f);
        m_other_col_width = m_col_num != 1 ? (m_row_width - m_first_col_width) / (m_col_num - 1) : 0;
    }

    /// <summary>
    /// Returns every row to the pool, along with its cell slots, their contents and the divider
    /// lines. ReturnChild moves each child under m_grid_pool_root, so the next one shifts to index
    /// 0; that is why GetChild(0) is read each time, against counts taken before each loop starts.
    /// A child without these subtrees is returned on its own.
    /// </summary>
    private void ReCollectItem()
    {
        for (int i = 0,imax = m_objects_panel_trans.childCount; i < imax; i++)
        {
            var row_tran = m_objects_panel_trans.GetChild(0);
            var cell_line_content = row_tran.Find("cell_content/cell_line_content");
            var cell_item_content = row_tran.Find("cell_content/cell_item_content");

            if (cell_line_content != null)
            {
                for (int j = 0, jmax = cell_line_content.childCount; j < jmax; j++)
                {
                    var item = cell_line_content.GetChild(0);
                    ReturnChild(item);
                }
            }

            if (cell_item_content != null)
            {
                for (int j = 0, jmax = cell_item_content.childCount; j < jmax; j++)
                {
                    var col = cell_item_content.GetChild(0);
                    for (int k = 0, kmax = col.childCount; k < kmax; k++)
                    {
                        var item = col.GetChild(0);
                        ReturnChild(item);
                    }

                    ReturnChild(col);
                }
            }

            ReturnChild(row_tran);
        }

    }
    /// <summary>
    /// Moves the object under the pool root, hides it and gives it back to the pool, where GetItem
    /// can hand it out again.
    /// </summary>
    private void ReturnChild(Transform tran) 
    {
        tran.parent = m_grid_pool_root;
        LYUI.SetActive(false,tran);
        m_grid_pool.AddItem(tran,false);
    }

    //创建聚集
    void CreateCellLines(Transform row_tran)
    {
        var cell_line_content = row_tran.Find("cell_content/cell_line_content");
        var cell_item_content = row_tran.Find("cell_content/cell_item_content");

        for (int i = 1; i <= m_col_num; i++)
        {
            var cell_item = m_grid_pool.GetItem("cell_item");
            cell_item.parent = cell_item_content;
            cell_item.localScale = Vector3.one;

            cell_item.transform.localPosition = new Vector3(GetCellPositoin(i,false), 0, 0);
            cell_item.name = LYUtil.AddParam(i) + "cell_item";
            

            if (m_col_num != i)
            {
                Transform cell_line = m_grid_pool.GetItem("cell_line");

                cell_line.parent = cell_line_content;
                cell_line.localScale = Vector3.one;
                cell_line.transform.localPosition = new Vector3(GetCellPositoin(i, true), 0, 0);
                cell_line.name = LYUtil.AddParam(i) + "cell_line";
            }
        }
    }

    //----------------编辑器接口

    /// <summary>
    /// 列数  行索引 行数量
    /// </summary>
    /// <param name="col_num"></param>
    /// <param name="highlight_row_idx"></param>
    /// <param name="row_num"></param>
    [LuaInterface.NoToLua]
    public void SetEditorItems(int col_num,int highlight_row_idx,int row_num)
    {
        // Only stores the preview values; UseEditorItems applies them and passes m_col_num on to
        // UpdateView.
        m_col_num = col_num;
        m_editor_rhl = highlight_row_idx;
        m_editor_row_num = row_num;
    }

    [LuaInterface.NoToLua]
    public void UseEditorItems()
    {
        m_item_temp_list.Clear();
        // Editor preview: goes round the pool root's children, skipping the grid's own structural
        // prefabs, and adds one empty item per usable child until columns times rows are placed.
        // With no usable child nothing is added.
        int count = m_col_num*m_editor_row_num;
        int child_count = m_grid_pool_root.childCount;
        int child_real_idx = 0;
        for (int idx = 0; idx < count; )
        {
            if (child_real_idx >= child_count && idx == 0)
            {
                break;
            }
            // Wraps back to the first child after the last, so the preview repeats the usable
            // prefabs in order.
            child_real_idx = (child_real_idx < child_count ? (child_real_idx) :0);
            string child_item_name = m_grid_pool_root.GetChild(child_real_idx).name;
            if (child_item_name != "cell_line" && child_item_name != "cell_item" && child_item_name != grid_row_item_name && child_item_name != grid_row_line_name)
            {
                AddItems(m_grid_pool_root.GetChild(child_real_idx).name, new object[1],null,null);
                idx += 1;
            }
            child_real_idx += 1;
        }     
        // The stored highlight row is 1-based, so a stored 1 highlights row 0.
        UpdateView(m_col_num,m_editor_rhl-1);
    }
}
